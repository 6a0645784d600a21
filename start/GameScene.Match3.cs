using UnityEngine;

/// <summary>
/// The match-3 board at the cave's obstacles: TileManager with its tiles, bonuses and markers,
/// the effects, the skill panel, the selection marker and the help window's pages.
/// </summary>
public static partial class GameScene
{
	static void BuildMatch3()
	{
		var options = GameObject.Find("GameOptions");
		var tileOptions = options.GetComponent<TileOptions>();
		tileOptions.Blue = tileOptions.Green = tileOptions.Orange = tileOptions.Red = tileOptions.Violet = tileOptions.Yellow = true;
		// Cells one unit apart in every row, as the camera, the backing plane and the 1.3 neighbour limit assume.
		tileOptions.CoefScaleCheck = 0f;
		tileOptions.ScaleCheckX = 1f;
		Kit.Add<SkillOptions>(options);
		var score = options.GetComponent<Score>();
		score.CombinationGroup = new[] { 3, 6, 10, 15, 20 };
		score.CoefCombinationGroup = new[] { 1, 2, 3, 4, 5 };

		var fx = Kit.Add<FXManager>("FXManager");
		foreach (var field in typeof(FXManager).GetFields())
			field.SetValue(fx, Kit.Add<ParticleSystem>(Kit.Prefab(field.Name)).gameObject);
		fx.Rocket.AddComponent<FlyRocket>();
		fx.Rocket.AddComponent<TrailRenderer>();
		fx.Rocket.AddComponent<UpdateSortingOrder>();

		// Tiles and the bonuses that take a cell carry the layer-8 box the board's raycasts hit; the
		// underlay and prison overlays lie in front of them on the default layer.
		var tiles = Match3EditorScene.Tiles();
		foreach (var t in tiles)
		{
			t.transform.Find("ico").GetComponent<SpriteRenderer>().sprite = Kit.Blank(t.name);
			Kit.Box(t, Vector3.one, t.name == "Underlay" || t.name == "Prison" ? 0 : 8);
			if (t.name.StartsWith("BlockerCave"))
				Kit.Add<Animator>(Kit.Obj("Anim", t.transform));
		}
		var bonuses = new GameObject[5];
		for (int i = 0; i < bonuses.Length; i++)
		{
			var b = bonuses[i] = Kit.Prefab(((TileType)(100 + i)).ToString());
			Kit.Spr("ico", b.transform).sprite = Kit.Blank(b.name);
			if (i == 2 || i == 3)
				Kit.Box(b, Vector3.one, 8);
		}
		var skills = Kit.Add<SkillManager>("SkillManager");
		Kit.Add<TileManager>("TileManager", t =>
		{
			t.arTiles = tiles;
			t.arBonuses = bonuses;
			t.Check = Kit.Prefab("Check");
			var keep = Kit.Obj("DontDestroyObjects", t.transform, false).transform;
			t.TileZeroPlane = Kit.Obj("TileZeroPlane", keep, true, Vector3.forward).transform;
			for (int i = 0; i < 5; i++)
				t.lstSkillBombSelected.Add(Kit.Spr("SkillBomb", keep, false).gameObject);
			t.RedDragonSkill = Kit.Spr("RedDragonSkill", skills.transform, false).gameObject;
			t.heroBullitInst = Kit.Add<HeroBullit>(Kit.Prefab("HeroBullit")).gameObject;
		});
		Kit.Add<TileSelected>(Kit.Spr("TileSelected", null, true).gameObject, s => s.transform.position = new Vector3(0f, 0f, -1f));

		var cave = Canvas.Find("GUI_main/CavePanel");
		var panel = Kit.Ui("SkillPanel", cave);
		Kit.Add<SkillPanel>(panel);
		for (var type = SkillType.Explosive; type <= SkillType.ChangePlace; type++)
		{
			var skill = type;
			var button = Kit.Btn(type.ToString(), panel.transform, () => SkillManager.Instance.ActivatedSkill(skill), type == SkillType.Speed);
			Kit.Slide("Slider", button.transform, null);
			Kit.Img("FXReady", button.transform, false);
			Kit.Img("IcoInProcess", button.transform, false);
			if (type == SkillType.Speed)
			{
				Kit.Img("Haste", button.transform);
				Kit.Img("SpeedActive", button.transform, false);
			}
		}
		cave.GetComponent<CavePanel>().SkillDragon = panel.transform.Find("Dragon");
		Kit.Img("Ico", Canvas.Find("CommonElement/Count_Essence"));

		var main = Canvas.Find("GUI_main").GetComponent<GUI_main>();
		Kit.Btn("HelpButton", cave, main.PressHelpWindow);
		var help = main.Help.transform;
		var pages = Kit.Add<HelpMoreWin>(help.gameObject, h => h.HelpBlocks = new GameObject[6]);
		var presses = new UnityEngine.Events.UnityAction[] { pages.PressHelp1, pages.PressHelp2, pages.PressHelp3, pages.PressHelp4, pages.PressHelp5, pages.PressHelp6 };
		for (int i = 0; i < 6; i++)
		{
			pages.HelpBlocks[i] = Kit.Ui("HelpBlock" + (i + 1), help, false);
			Kit.Label("WinDesc", pages.HelpBlocks[i].transform);
			Kit.Btn("HelpPage" + (i + 1), help, presses[i]);
		}
		Kit.Btn("HelpClose", help, pages.Close);
	}
}
