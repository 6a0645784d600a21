using UnityEngine;

/// <summary>
/// The caves: the heroine and the cave camera, the fork arrows, the cave panel's task markers, the
/// finish windows and the location options, with the buttons wired as the scene did.
/// </summary>
public static partial class GameScene
{
	static void BuildCave()
	{
		var hero = GameObject.Find("Hero").GetComponent<HeroController>();
		Kit.Add<Animator>(Kit.Obj("Girl_hero_core", hero.transform));
		hero.FXSpeedAcceleration = Kit.Obj("FXSpeedAcceleration", hero.transform, false);
		hero.FXLanding = Kit.Prefab("FXLanding");
		GameObject.Find("Main Camera").AddComponent<CameraControler>();
		var lm = GameObject.Find("LocationManager").GetComponent<LocationManager>();
		lm.arArrows = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			var arrow = lm.arArrows[i] = Kit.Obj("Arrow" + (i + 1), null, false);
			Kit.Spr("ico", arrow.transform);
			Kit.Box(arrow, Vector3.one);
			Kit.Add<OnMouseControler>(arrow, o => { o.Arrow = i + 1; o.sprites = new[] { Kit.Blank("Arrow"), Kit.Blank("ArrowDown") }; });
		}
		var cave = GameObject.Find("CavePanel").GetComponent<CavePanel>();
		cave.arQuestСave = new QuetsСave[3];
		for (int i = 0; i < 3; i++)
		{
			var marker = Kit.Ui("QuetsСave" + i, cave.transform.Find("par"));
			Kit.Label("tmCount", marker.transform);
			Kit.Img("Ico", marker.transform);
			Kit.Img("Arrow", marker.transform, false);
			cave.arQuestСave[i] = marker.AddComponent<QuetsСave>();
		}
		var options = GameObject.Find("GameOptions");
		Kit.Add<HeroOptions>(options);
		// The Turns bonus is only hidden when taken, so it comes back with the location.
		Kit.Add<LocationOptions>(options, o => o.RespawnObjects = new[] { Kit.Prefab("Turns_bonus1") });
		Kit.Add<Score>(options);

		var gui = GameObject.Find("GUI_main").GetComponent<GUI_main>();
		var finish = Kit.Ui("FinishLevel", gui.transform, false);
		Kit.Add<WindowRun>(finish);
		Kit.Img("IcoCoin", finish.transform, false);
		gui.finish_Level_win = Kit.Add<FinishLevelWindow>(finish, f =>
		{
			f.tmScore = Kit.Label("tmScore", finish.transform);
			f.tmGold = Kit.Label("tmGold", finish.transform);
			f.tmLevel = Kit.Label("tmLevel", finish.transform);
		});
		Kit.Btn("FinishLevelOk", finish.transform, gui.finish_Level_win.PressFinishLevel);
		Kit.Btn("FinishLevelContinue", finish.transform, gui.finish_Level_win.PressContinueLevel);
		gui.Finish_game_win = Kit.Ui("FinishGame", gui.transform, false);
		Kit.Add<FinishGameWin>(gui.Finish_game_win, f => f.btnTheEnd = Kit.Btn("btnTheEnd", gui.Finish_game_win.transform, gui.PressTheEnd).gameObject);
	}
}
