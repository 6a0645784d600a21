/*
 * Builds the city scene in code: the buildings and props under CityParent, the animal templates,
 * the blacksmith, the water, the walking grid, the city heroine with her bird, the quest and
 * dialog managers, and the city panel with its windows. Each object is made first and then handed
 * to the components that refer to it, so Kit.Add's setup callbacks can assign finished references.
 * Buttons are bound to methods of components made just before them, which fixes the order of those
 * steps. The final feeder animators look up props that the first block created under
 * MainLocationObjects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The city: its buildings, animals, heroine and walking grid, the city panel with the quest slots,
/// the dialog and help windows, essence, trade and water, with the buttons wired as the scene did.
/// </summary>
public static partial class GameScene
{
	/// <summary>
	/// Makes count blank sprites named with a running index, so Sprites("Play", 2) gives Play0 and
	/// Play1; a count of zero gives an empty array.
	/// </summary>
	static Sprite[] Sprites(string name, int count)
	{
		var s = new Sprite[count];
		for (int i = 0; i < count; i++) s[i] = Kit.Blank(name + i);
		return s;
	}

	static void BuildCity()
	{
		var city = Kit.Obj("CityParent");
		var objects = Kit.Obj("MainLocationObjects", city.transform).transform;
		// The names are split on commas with nothing trimmed, so a space in the string becomes
		// part of an object's name, as in "BOat1_anim 1".
		foreach (var n in "House1_wrk4,Storage1,Well1,Vagon1,LightHouse2,Quest_stables1,Mine1,Quest_flowerbed5,Quest_flowerbed6,Quest_flowerbed11,Quest_flowerbed12,Quest_Columns1".Split(','))
			Kit.Spr(n, objects);
		foreach (var n in ("FirstAidTent,Fence,Pier_debry,BOat1_anim,BOat1_anim 1,BOat1_anim 2,Pier_build1,Pier_build2,Pier_small,Sign1,Fence_Group1,Flowerbed,"
			+ "MeetFeed_build 1,MeetFeed_build 2,MeetFeed_build 3,WaterFeed_build 1,WaterFeed_build 2,WaterFeed_build 3,Storage_build 4,Storage_build 5,"
			+ "BarrelFeed_build 1,BarrelFeed_build 2,BarrelFeed_build 3,BarrelFeed_build 4,BarrelFeed_build 5,BarrelFeed_build 6,"
			+ "WormPond_build 1,WormPond_build 2,WormPond_build 3,WormPond_build 4,Bee_quest1,Bee_quest2,Bee_quest3,Bee_quest4").Split(','))
			Kit.Obj(n, objects);
		var fields = Kit.Obj("Field_and_Fence", objects).transform;
		Kit.Obj("Field6", fields);
		Kit.Obj("Field7", fields);
		Kit.Obj("Element1_gates", Kit.Obj("Element", objects).transform);
		// BOat1.Init activates its own object before sailing, so a boat can start out inactive
		// here.
		Kit.Add<BOat1>(Kit.Obj("Boat", objects, false));
		Kit.Add<BOat1>(Kit.Obj("Boat2", objects, false), b => b.FinishTask = false);
		Kit.Add<CityParent>(city, c =>
		{
			c.MainLocationObjects = objects;
			c.arSprites = Sprites("Building", 21);
			c.Essence = Kit.Prefab("Essence");
		});

		// Animals rescued in the caves and the city's workers: templates the code clones by name.
		var animals = Kit.Obj("AnimalParent", city.transform);
		var templates = Kit.Obj("AnimalParentDisable", city.transform, false);
		// Fixed spots: the Tom Cats' cages the camera shows (group 22), where Worker4 sets out for the board (group 24).
		var spots = new Dictionary<string, Vector3> { { "Worker4", new Vector3(48f, 0.1f, 52f) }, { "TomCat1", new Vector3(45f, 0.1f, 48f) },
			{ "TomCat2", new Vector3(56f, 0.1f, 44f) }, { "TomCat3", new Vector3(50f, 0.1f, 39f) } };
		// Each name becomes a template with a Body and an Anim child under the inactive parent.
		// Names missing from spots get no fixed position, so "Tom_cat1" is placed at random while
		// "TomCat1" is not.
		foreach (var n in "Worker1,Worker2,Worker3,Worker4,TomCat1,TomCat2,TomCat3,BabyBird,Dragon2,Green_bee,RedDragon,Tom_cat1,Tom_cat2".Split(','))
		{
			var animal = Kit.Obj(n, templates.transform, true, spots.ContainsKey(n) ? spots[n] : (Vector3?)null);
			Kit.Add<Animator>(Kit.Obj("Anim", Kit.Obj("Body", animal.transform).transform));
			Kit.Add<MoveControler>(animal);
			Kit.Add<Worker>(animal, w =>
			{
				// Worker1 to Worker4 match this prefix; TomCat and Tom_cat names do not.
				w.isWorker = n.StartsWith("Worker");
				// Both flags take the same value: animals with a fixed spot neither run on their
				// own nor start at a random place.
				w.autoRun = w.randomStartposition = !spots.ContainsKey(n);
			});
		}
		Kit.Add<CityManager>(Kit.Obj("CityManager", city.transform), c =>
		{
			c.AnimalParent = animals;
			c.AnimalParentDisable = templates;
			c.FXExpl = Kit.Prefab("FXExpl");
		});

		var smith = Kit.Obj("BlackSmith", city.transform, true, new Vector3(54f, 0.1f, 59f));
		Kit.Add<BlackSmithMaterial>(smith, b =>
		{
			b.scr = smith.AddComponent<SkinnedMeshRenderer>();
			b.arM = new[] { new Material(), new Material() };
		});

		var water = Kit.Obj("Water", city.transform);
		Kit.Add<WaterBase>(water, w => w.sharedMaterial = new Material());
		Kit.Add<PlanarReflection>(water);
		Kit.Add<GerstnerDisplace>(water);
		Kit.Add<SpecularLighting>(water, s => s.specularLight = Kit.Obj("Sun", city.transform).transform);
		water.AddComponent<Renderer>().material.SetVector("_WaveAndDistance", new Vector4(12f, 0.07f, 9f, 1f));
		Kit.Add<WindWaveAnimator>(water);
		Kit.Add<WaterTile>(Kit.Obj("WaterTile", water.transform));

		// The walking grid: half-unit cells over the city, all free.
		const int width = 121, height = 111;
		// Cell i sits at column i % width and row i / width. For i = 125 that is column 4 and row
		// 1, so x = 20 + 4 × 0.5 = 22 and z = 10 + 1 × 0.5 = 10.5. The grid spans x 20 to 80 and z
		// 10 to 65.
		var points = new Point[width * height];
		for (int i = 0; i < points.Length; i++)
			points[i] = new Point(-1, new Vector3(20f + i % width * 0.5f, 0.1f, 10f + i / width * 0.5f));
		var path = Kit.Obj("PathOptions");
		Kit.Add<PathOptions>(path, p => p.p = points);
		// Width and Height must match the sizes used to fill points, since the cells are laid out
		// row by row with width cells per row.
		Kit.Add<PathManager>(path, p => { p.Width = width; p.Height = height; });

		var hero = Kit.Obj("CityGirlHero");
		Kit.Add<Animator>(Kit.Obj("Girl_hero_core", hero.transform));
		var bird = Kit.Obj("Bird", hero.transform, false);
		var route = Kit.Obj("Route", bird.transform).transform;
		// The bird's route is two points under Route, named "0" and "1", placed above and ahead of
		// the heroine.
		Kit.Obj("0", route, true, new Vector3(0f, 4f, 8f));
		Kit.Obj("1", route, true, new Vector3(6f, 6f, 16f));
		Kit.Obj("Bird1(anim1)", bird.transform, true, new Vector3(0f, 2f, 0f));
		Kit.Add<BirdControler>(bird);
		Kit.Add<MoveControler>(hero);
		var flyIco = Kit.Prefab("FlyIco");
		flyIco.AddComponent<SpriteRenderer>();
		flyIco.AddComponent<FlyIco>();
		Kit.Add<CityGirlHero>(hero, h =>
		{
			h.FX = new[] { Kit.Obj("FXFireBall", hero.transform, false), Kit.Obj("FXExplosion", hero.transform, false) };
			h.FlyIco = flyIco;
			h.FlyIcoSprites = Sprites("FlyIco", 10);
		});

		Kit.Add<HoldPositions>("HoldPositions", h =>
		{
			// Six positions on a grid of three columns at x 0.2, 0.5 and 0.8, each with a row at y
			// 0.2 and one at y 0.8.
			h.DialogWindowPosition = new[] { new Vector3(0.2f, 0.2f, 0f), new Vector3(0.2f, 0.8f, 0f), new Vector3(0.5f, 0.2f, 0f),
				new Vector3(0.5f, 0.8f, 0f), new Vector3(0.8f, 0.2f, 0f), new Vector3(0.8f, 0.8f, 0f) };
			h.DialogArrowOffset = new[] { new Vector3(0f, 3f, 0f) };
		});
		// The hammer a build task shows over the building, with the effect it leaves when done.
		var hummer = Kit.Prefab("AnimatedHummer");
		Kit.Obj("FX_FinishBuild", hummer.transform, false);
		Kit.Add<QuestManager>("QuestManager", q => q.AnimatedHummer = hummer);
		Kit.Add<IcoQuest>("IcoQuest", i => i.QuestSprites = Sprites("Quest", 4));
		var options = Kit.Obj("CityOptions");
		Kit.Add<CityOptions>(options);
		Kit.Add<QuestSlotOptions>(options);

		var gui = Canvas.Find("GUI_main");
		var main = gui.GetComponent<GUI_main>();
		var panel = gui.Find("CityPanel");
		var slot = Kit.Ui("QuestSlot", panel, false);
		// The slot component is created before the button below, because that button is bound to
		// this instance's PressQuestButton.
		var questSlot = Kit.Add<QuestSlot>(slot, q =>
		{
			q.image = Kit.Img("image", slot.transform);
			q.arSpr = new[] { Kit.Blank("Gold"), Kit.Blank("Essence") };
			q.IcoRes = Kit.Img("IcoRes", slot.transform);
			q.tmCount = Kit.Label("tmCount", slot.transform);
		});
		Kit.Add<WindowRun>(slot);
		// The EventTrigger goes on the same object as the button, so hovering over it reaches the
		// slot's OnEnter and OnExit.
		var pointer = Kit.Add<UnityEngine.EventSystems.EventTrigger>(Kit.Btn("Button_Q_Slot", slot.transform, questSlot.PressQuestButton).gameObject);
		pointer.pointerEnter.AddListener(questSlot.OnEnter);
		pointer.pointerExit.AddListener(questSlot.OnExit);
		Kit.Ui("SlotParent", panel);
		Kit.Label("tmDescription", Kit.Ui("DescriptionCloud", panel, false).transform);
		var play = Kit.Btn("ButtonPlay", panel, main.PressPlay);
		var collect = Kit.Btn("ButtonCollect", panel, main.PressCollect);
		var arrow = Kit.Ui("ArrowHelpGui", panel, false);
		Kit.Add<HelpArrow>(arrow, a => a.Offset = new Vector3(-20f, 0f, 0f));
		// The play, collect and help-arrow objects are made above so this setup can store them;
		// the trade button is made inside it.
		Kit.Add<CityPanel>(panel.gameObject, c =>
		{
			c.SprPlayButton = Sprites("Play", 2);
			c.Play = play.GetComponent<Image>();
			c.PlayButton = play.gameObject;
			c.ButtonCollect = collect.gameObject;
			c.TradeButton = Kit.Btn("TradeButton", panel, main.PressTrade).gameObject;
			c.DayNight = Kit.Img("DayNight", panel, false);
			c.ArrowHelpGui = arrow;
		});
		Kit.Btn("HelpButton", panel, main.PressHelpWindow);
		Kit.Label("Button_text", collect.transform);
		// The collect button holds two labels, "Button_text" and "tmTime", and the essence manager
		// writes only to the second.
		Kit.Add<EssenceManager>("EssenceManager", e =>
		{
			e.textButton = Kit.Label("tmTime", collect.transform);
			e.FXReload = Kit.Obj("FXReload", collect.transform, false);
		});

		var trade = Kit.Ui("Trade", gui, false);
		// Trade's buttons need the component's instance, so they are bound after it is added.
		var tradeScript = Kit.Add<Trade>(trade);
		Kit.Btn("TradeGold", trade.transform, tradeScript.PressGold);
		Kit.Btn("TradeGoldx10", trade.transform, tradeScript.PressGoldx10);
		Kit.Btn("TradeClose", trade.transform, tradeScript.Hide);
		main.Trade = trade;
		main.QuestFinished = Kit.Img("QuestFinished", gui, false).gameObject;
		main.Help = Kit.Ui("Help", gui, false);
		Kit.Add<WindowRun>(main.Help);

		var dialog = Kit.Obj("DialogManager");
		var dialogWindow = Kit.Ui("DialogWindow", dialog.transform, false);
		Kit.Add<WindowRun>(dialogWindow);
		Kit.Img("Image_char", dialogWindow.transform);
		Kit.Obj("DialogArrow", dialog.transform, false);
		Kit.Add<DialogManager>(dialog, d =>
		{
			d.tmMessage = Kit.Label("tmMessage", dialogWindow.transform);
			d.arSpeakerIco = Sprites("Speaker", 4);
		});

		var help = Kit.Obj("HelpManager");
		var helpWindow = Kit.Ui("HelpWindow", help.transform, false);
		Kit.Add<WindowRun>(helpWindow);
		Kit.Img("Image_char", helpWindow.transform);
		Kit.Obj("HelpArrow", help.transform, false);
		// The Next button is added after HelpManager so that it can call ShowNext on this
		// instance.
		var helpScript = Kit.Add<HelpManager>(help, h =>
		{
			h.tmMessage = Kit.Label("tmMessage", helpWindow.transform);
			h.arSpeakerIco = Sprites("Helper", 1);
		});
		Kit.Btn("HelpNext", helpWindow.transform, helpScript.ShowNext);

		// Groups 32 to 57: the feeders that the tasks set going.
		Kit.Add<Animator>(Kit.Obj("WaterFeed_anim", objects.Find("WaterFeed_build 2")));
		// i runs from 3 to 6, so only BarrelFeed_build 3 to 6 get an animator; builds 1, 2 and 5
		// of the other feeders get none.
		for (int i = 3; i < 7; i++)
			Kit.Add<Animator>(Kit.Obj("BarrelFeed_anim", objects.Find("BarrelFeed_build " + i)));
	}
}
