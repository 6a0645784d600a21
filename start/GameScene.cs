/*
 * Creates the root Canvas first and then builds the scene in a fixed order: core, menu, city,
 * editor, cave and match-3. The order matters because later parts look up what earlier ones made.
 * BuildEditor finds LocationManager by name, and BuildMatch3 finds GameOptions, GUI_main/CavePanel
 * and CommonElement/Count_Essence. BuildCore sets up the cameras, the managers, the GameOptions
 * components, the splash, the GUI_main panels, the loader and the hero.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code: every object the scripts find by name or are handed in the
/// inspector, with blank placeholder art. Each part of the game adds its objects in its own file.
/// </summary>
public static partial class GameScene
{
	public const string Name = "Game";
	public static Transform Canvas;

	public static void Build()
	{
		// Canvas is a root object with a RectTransform, and the other parts hang their UI under
		// it.
		Canvas = Kit.Ui("Canvas", null).transform;
		BuildCore();
		BuildMenu();
		BuildCity();
		BuildEditor();
		BuildCave();
		BuildMatch3();
	}

	static void BuildCore()
	{
		// Tagged MainCamera and enabled, so Camera.main returns this camera. It sits 10 units
		// behind the z = 0 plane.
		var mainCamera = Kit.Obj("Main Camera", null, true, new Vector3(0f, 0f, -10f));
		mainCamera.tag = "MainCamera";
		Kit.Add<Camera>(mainCamera);
		// Both the Camera and the CityCamera script start disabled, and the object is untagged, so
		// Camera.main never returns it.
		var cityCamera = Kit.Obj("CityCamera");
		Kit.Add<Camera>(cityCamera, c => c.enabled = false);
		Kit.Add<CityCamera>(cityCamera, c => { c.enabled = false; c.offsetCamera = new Vector3(0f, 20f, -20f); });
		Kit.Add<CityCameraOptions>(cityCamera, o => { o.MinX = 15f; o.MaxX = 85f; o.MinZ = -10f; o.MaxZ = 50f; });
		// The FX camera sits 100 units back and is untagged.
		var fx = Kit.Obj("FXCamera", null, true, new Vector3(0f, 0f, -100f));
		Kit.Add<Camera>(fx);
		Kit.Add<FXCamera>(fx);

		Kit.Add<Localization>("Localization");
		Kit.Add<ScreenManager>("ScreenManager");
		Kit.Add<SoundManager>("SoundManager", s =>
		{
			// There are 61 clips, named Sound0 through Sound60.
			s.arClips = new AudioClip[61];
			for (int i = 0; i < s.arClips.Length; i++) s.arClips[i] = Kit.Clip("Sound" + i);
			s.arMusicClips = new[] { Kit.Clip("Music0"), Kit.Clip("Music1"), Kit.Clip("Music2") };
		});
		var options = Kit.Obj("GameOptions");
		Kit.Add<PlayerOptions>(options);
		Kit.Add<CameraOptions>(options);
		Kit.Add<GuiOptions>(options);
		Kit.Add<TileOptions>(options);
		Kit.Add<Bonuses>(options);
		Kit.Add<PlayerManager>("PlayerManager");
		Kit.Add<LocationManager>("LocationManager");
		Kit.Add<LanveriaDebug>("LanveriaDebug");

		// The splash is its own root and is not under Canvas.
		var splashParent = Kit.Ui("Splash", null);
		var splash = Kit.Ui("SplashManager", splashParent.transform);
		Kit.Img("Background", splash.transform).color = Color.black;
		Kit.Img("Image", splash.transform);
		Kit.Add<SplashManager>(splash);

		var gui = Kit.Ui("GUI_main", Canvas);
		var cave = Kit.Ui("CavePanel", gui.transform);
		var par = Kit.Ui("par", cave.transform);
		var pick = Kit.Slide("PickSlider", par.transform, null);
		Kit.Label("lblPickCount", pick.transform);
		Kit.Label("tmStepCount", par.transform);
		Kit.Label("tmScore", par.transform);
		Kit.Slide("TilePointISlider", par.transform, null);
		Kit.Add<CavePanel>(cave, c =>
		{
			c.ZoomButton = Kit.Btn("ZoomButton", par.transform, c.PressBtnZoom).gameObject;
			c.tmLevel = Kit.Label("tmLevel", par.transform);
			// The cave's quest and quest-icon arrays start empty rather than null.
			c.arQuestСave = new QuetsСave[0];
			c.arIcoQuestСave = new Sprite[0];
		});
		var city = Kit.Ui("CityPanel", gui.transform);
		Kit.Add<GUI_main>(gui, g =>
		{
			g.CavePanelObj = cave;
			g.CityPanelObj = city;
			g.CursorTexture = new Texture2D(32, 32);
		});

		var loader = Kit.Obj("Loader");
		// The black window starts hidden.
		var black = Kit.Img("BlackWindow", loader.transform, false);
		black.color = Color.black;
		Kit.Add<Loader>(loader, l => l.instBlackWindow = black);
		Kit.Add<HeroController>("Hero");
	}
}
