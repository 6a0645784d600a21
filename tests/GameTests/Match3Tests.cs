using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

/// <summary>Jobs 10, 11, 16 and 17: the match-3 board at an obstacle, the skills, the debug panel, the help pages; then the board's rules.</summary>
public class Match3Tests
{
	/// <summary>From the main menu through the city's Play button into Location2, where she stops at the quest door and its board opens.</summary>
	const string Enter = "wait 12\nclick Play\nwait 2\nclick ButtonPlay\nwait 8\n";
	/// <summary>A cell per char: TileType 0-17 by index, '.' for a random tile; in snapshots '-' is an empty cell and bonuses show as "hv*Ub".</summary>
	const string Types = "BGORVYXuKCWE23wxyP", Bonuses = "hv*Ub";
	/// <summary>No three in a line anywhere, and no swap makes one.</summary>
	const string Plain = "BGORVY/ORVYBG/VYBGOR/BGORVY/ORVYBG";
	/// <summary>Swapping the green in row 3, column 3 with the yellow below it lines up three greens in the bottom row.</summary>
	const string Three = "BGORVY/ORVYBG/VYBGOR/BGOGVY/OGGYBG";

	/// <summary>Ann past the city's last group (the city then has its Play button), saved in Location2.</summary>
	static Session Ann(int essence = 0)
	{
		var s = new Session();
		s.Run("wait 12\ntype NameField Ann\nclick NameOk\nclick ProfilesOk\nquit\n");
		s.EditSave(p => { p.Group = 58; p.NumberLocation = "2"; p.Essence = essence; });
		return s;
	}

	/// <summary>Runs the start inside the test up to the open board, with the session's folders and a fixed random sequence.</summary>
	static void AtTheDoor(int essence, Action<TileManager> body)
	{
		using (var s = Ann(essence))
		{
			UnityEngine.Random.InitState(1);
			s.InProcess(() =>
			{
				Commands(Enter);
				Assert.NotNull(TileManager.Instance.arTileCheks);
				body(TileManager.Instance);
			});
		}
	}

	/// <summary>A click on the cell in column c, row r (row 0 on top).</summary>
	static string At(TileManager tm, int c, int r)
	{
		var p = Camera.main.WorldToScreenPoint(tm.arTileCheks[r][c].Position);
		return "mouse " + Math.Round(p.x) + " " + Math.Round(p.y) + "\ndown 0\nup 0\n";
	}

	/// <summary>
	/// Lays a board of the given rows in place of the open one, as a level would: marks 'u' underlay, 'p' prison. By default the
	/// underlay in the top left corner keeps the board's goal unmet.
	/// </summary>
	static TileCheck[][] Lay(TileManager tm, string rows, string marks = "u", GameObject obstacle = null)
	{
		tm.Clear();
		tm.Obstacle = obstacle;
		var cells = new List<m3Element>();
		for (int i = 0; i < rows.Length; i++)
			if (rows[i] != '/')
				cells.Add(new m3Element { Type = rows[i] == '.' ? TileType.None : (TileType)Types.IndexOf(rows[i]), HaveUnderlay = marks.Length > i && marks[i] == 'u', HavePrison = marks.Length > i && marks[i] == 'p' });
		tm.Init(rows.IndexOf('/'), rows.Split('/').Length, cells);
		return tm.arTileCheks;
	}

	static string Board(TileManager tm)
	{
		return string.Join("/", tm.arTileCheks.Select(row => new string(row.Select(c => c.Tile == null ? '-'
			: c.BonusType != TileType.None ? Bonuses[c.BonusType - TileType.Horizontal] : Types[(int)c.TileType]).ToArray())));
	}

	/// <summary>The board once the matched tiles are gone and before anything falls into their cells.</summary>
	static string Matched(TileManager tm)
	{
		for (int i = 0; i < 120 && !Board(tm).Contains("-"); i++) Engine.Frame();
		Engine.Frame();
		return Board(tm);
	}

	static bool Plays(TileCheck t) { return t.Tile != null && t.Prison == null && (t.TileType >= 0 && t.TileType <= TileType.Yellow || t.TileType == TileType.EmptyWall); }

	/// <summary>The cells in a line of three or more through the cell.</summary>
	static List<TileCheck> Line(TileCheck[][] a, int r, int c)
	{
		var t = a[r][c].TileType;
		var line = new List<TileCheck>();
		if (t < 0 || t > TileType.Yellow) return line;
		int l = c, e = c, u = r, d = r;
		while (l > 0 && a[r][l - 1].TileType == t) l--;
		while (e < a[r].Length - 1 && a[r][e + 1].TileType == t) e++;
		while (u > 0 && a[u - 1][c].TileType == t) u--;
		while (d < a.Length - 1 && a[d + 1][c].TileType == t) d++;
		if (e - l > 1) line.AddRange(a[r].Skip(l).Take(e - l + 1));
		if (d - u > 1) line.AddRange(a.Skip(u).Take(d - u + 1).Select(row => row[c]));
		return line;
	}

	/// <summary>
	/// What a player would do next: the swap whose lines clear most underlay and most of the key's way down, else fire a colour
	/// bomb or universal, else buy the reshuffle (the board's own waits for a move it cannot make while a prison holds one tile).
	/// </summary>
	static string Move(TileManager tm)
	{
		var a = tm.arTileCheks;
		var key = a.SelectMany(row => row).FirstOrDefault(t => t.TileType == TileType.Key);
		string best = null;
		int most = 0;
		for (int r = 0; r < a.Length; r++)
			for (int c = 0; c < a[r].Length; c++)
				foreach (var n in new[] { new[] { r, c + 1 }, new[] { r + 1, c } })
				{
					if (n[0] >= a.Length || n[1] >= a[r].Length || !Plays(a[r][c]) || !Plays(a[n[0]][n[1]])) continue;
					TileType t = a[r][c].TileType, u = a[n[0]][n[1]].TileType;
					a[r][c].TileType = u;
					a[n[0]][n[1]].TileType = t;
					var line = Line(a, r, c).Concat(Line(a, n[0], n[1])).ToList();
					a[r][c].TileType = t;
					a[n[0]][n[1]].TileType = u;
					int worth = line.Count == 0 ? 0 : 1 + line.Count(x => x.Underlay != null || key != null && x.Position.x == key.Position.x && x.Position.y < key.Position.y);
					if (worth > most) { most = worth; best = At(tm, c, r) + At(tm, n[1], n[0]); }
				}
		for (int r = 0; r < a.Length && best == null; r++)
			for (int c = 0; c < a[r].Length && best == null; c++)
				if (a[r][c].TileType == TileType.ColorBomb || a[r][c].TileType == TileType.Universal)
					foreach (var n in new[] { new[] { r, c - 1 }, new[] { r, c + 1 }, new[] { r - 1, c }, new[] { r + 1, c } })
						if (best == null && n[0] >= 0 && n[0] < a.Length && n[1] >= 0 && n[1] < a[r].Length && Plays(a[n[0]][n[1]]))
							best = At(tm, c, r) + At(tm, n[1], n[0]);
		return best ?? "click ChangePlace\nwait 2\n";
	}

	[Fact]
	public void TheDoorsBoardOpensAndMouseSwapsPlayItToTheGoalSoTheHeroineWalksOn()
	{
		AtTheDoor(50, tm =>
		{
			// Level 2 of Match3.dat beside the door: 6 x 5, the door's cell a wall, the key on top, three underlays and a prison.
			Assert.Equal(new[] { 5, 6 }, new[] { tm.arTileCheks.Length, tm.arTileCheks[0].Length });
			Assert.Equal('E', Board(tm)[14]);
			Assert.Equal(3, tm.arTileCheks.Sum(row => row.Count(c => c.Underlay != null)));
			var door = tm.Obstacle;
			int score = PlayerManager.Instance.PlayerData.Score;
			bool bonus = false, rockets = false;
			for (int i = 0; i < 60 && tm.arTileCheks != null; i++)
			{
				// First she buys the axe with essence, and its rockets fly to the prison and two of the underlays.
				Commands(i == 0 ? "click Axe" : Move(tm) + "wait 2.5");
				for (int f = 0; i == 0 && f < 180 && !rockets; f++, Engine.Frame()) rockets = GameObject.Find("Rocket(Clone)") != null;
				bonus |= tm.arTileCheks != null && tm.arTileCheks.Any(row => row.Any(c => c.BonusType != TileType.None));
			}
			Assert.Null(tm.arTileCheks);
			Assert.True(bonus);
			Assert.True(rockets);
			Assert.True(PlayerManager.Instance.PlayerData.Score > score + 600);
			Assert.Equal("Door1_trigger", door.GetComponent<Animator>().lastTrigger);
			Commands("wait 3");
			Assert.True(GameObject.Find("Hero").transform.position.x > door.transform.position.x);
		});
	}

	[Fact]
	public void SwapsFindRowsColumnsLAndTShapesAndMakeTheBonusOfTheirLength()
	{
		AtTheDoor(0, tm =>
		{
			// A swap that lines up nothing goes back and costs no step.
			Lay(tm, Three);
			int steps = LocationManager.Instance.CurCountSteps;
			Commands(At(tm, 0, 0) + At(tm, 1, 0) + "wait 1.5");
			Assert.Equal(Three, Board(tm));
			Assert.Equal(steps, LocationManager.Instance.CurCountSteps);
			// board, swap (column, row, column, row), the cells matched; the bonus lands on the swapped cell of the line
			var cases = new[]
			{
				new[] { Three, "3334", "BGORVY/ORVYBG/VYBGOR/BGOYVY/O---BG" },
				// three of the colour of the player's last line: a universal
				new[] { Three, "3334", "BGORVY/ORVYBG/VYBGOR/BGOYVY/O--UBG" },
				// four in a row from a swap up or down: a horizontal line bonus; four in a column from a swap sideways: a vertical one
				new[] { "BGORVY/ORVYBG/VYBGOR/BGORVY/ORRYRB", "3334", "BGORVY/ORVYBG/VYBGOR/BGOYVY/O--h-B" },
				new[] { "BGORVY/ORVYBY/VYBGYR/BGORVY/ORVYBG", "4252", "BGORV-/ORVYB-/VYBGRv/BGORV-/ORVYBG" },
				// five in a line: a colour bomb; an L and a T of five: a bomb
				new[] { "BGORVY/ORVYBG/VYBGOR/BGORVY/OOGOOB", "2324", "BGORVY/ORVYBG/VYBGOR/BGGRVY/--*--B" },
				new[] { "BGORVY/ORBYBG/VYVGOR/BGVRBY/VVYVBG", "2434", "BGORVY/ORBYBG/VY-GOR/BG-RBY/--bYBG" },
				new[] { "BGORVY/ORBYVG/VBYBOR/BGBRVY/ORBYVG", "2122", "BGORVY/ORYYVG/V-b-OR/BG-RVY/OR-YVG" },
			};
			foreach (var c in cases)
			{
				Lay(tm, c[0]);
				Commands(At(tm, c[1][0] - '0', c[1][1] - '0') + At(tm, c[1][2] - '0', c[1][3] - '0'));
				Assert.Equal(c[2], Matched(tm));
				Assert.Equal(steps - 1, LocationManager.Instance.CurCountSteps);
				steps--;
			}
			// Idle, the board pulses the two tiles of a move; with no move left it is reshuffled.
			var a = Lay(tm, Three);
			Commands("wait 4");
			Assert.NotNull(a[4][2].Tile.GetComponent<PinPong>());
			Assert.NotNull(a[4][3].Tile.GetComponent<PinPong>());
			Lay(tm, Plain);
			Commands("wait 4");
			Assert.NotEqual(Plain, Board(tm));
			// The reshuffle's swaps cost no step, even those that line up.
			Assert.Equal(steps, LocationManager.Instance.CurCountSteps);
			// A line only a blocker's move would make is no move: the board is reshuffled.
			Lay(tm, "BGORVY/ORVYBG/VYBGOR/GGXRVY/ORGYBG");
			Commands("wait 4");
			Assert.NotEqual("BGORVY/ORVYBG/VYBGOR/GGXRVY/ORGYBG", Board(tm));
		});
	}

	[Fact]
	public void BonusesFireTheirEffectsAndEveryTwentyDestroyedTilesGiveAPick()
	{
		AtTheDoor(0, tm =>
		{
			var counted = typeof(CavePanel).GetField("CurCountTilesDestroyed", BindingFlags.NonPublic | BindingFlags.Instance);
			counted.SetValue(CavePanel.Instance, 0);
			PlayerManager.Instance.PlayerData.CountPick = 0;
			// A horizontal line bonus clears its row and fires the vertical one there, which clears its column: 11 hits, as both lines
			// hit the vertical one's cell.
			var a = Lay(tm, Plain);
			a[2][2].BonusType = TileType.Horizontal;
			a[2][4].BonusType = TileType.Vertical;
			tm.BonusActivated(a[2][2]);
			Assert.Equal("BGOR-Y/ORVY-G/------/BGOR-Y/ORVY-G", Matched(tm));
			// A bomb clears the cells around it: 9.
			a = Lay(tm, Plain);
			a[2][2].BonusType = TileType.Bomb;
			tm.BonusActivated(a[2][2]);
			Assert.Equal("BGORVY/O---BG/V---OR/B---VY/ORVYBG", Matched(tm));
			// A colour bomb swapped with a red clears every red and itself: 6.
			a = Lay(tm, Plain);
			a[4][0].TileType = a[4][0].BonusType = TileType.ColorBomb;
			Commands(At(tm, 0, 4) + At(tm, 1, 4));
			Assert.Equal("BGO-VY/O-VYBG/VYBGO-/BGO-VY/--VYBG", Matched(tm));
			Assert.Equal(1, PlayerManager.Instance.PlayerData.CountPick);
			Assert.Equal(6, counted.GetValue(CavePanel.Instance));
			Assert.Equal("1", CavePanel.Instance.transform.Find("par/PickSlider/lblPickCount").GetComponent<Text>().text);
			Assert.Equal(0.3f, CavePanel.Instance.transform.Find("par/PickSlider").GetComponent<Slider>().value, 3);
			// A universal swapped with a green turns green, and is a tile like the others after.
			a = Lay(tm, Plain);
			a[2][2].TileType = a[2][2].BonusType = TileType.Universal;
			Commands(At(tm, 2, 2) + At(tm, 3, 2) + "wait 1");
			Assert.Equal("BGORVY/ORVYBG/VYGGOR/BGORVY/ORVYBG", Board(tm));
			Commands(At(tm, 3, 2));
			Assert.Equal("4_3", tm.Tile.name);
		});
	}

	[Fact]
	public void BlockersUnderlayPrisonsAndKeysFollowTheirRules()
	{
		AtTheDoor(0, tm =>
		{
			var door = tm.Obstacle;
			// The line breaks the blockers beside it: one-tier ones and a wall go, a third-tier one drops a tier; the underlay under it goes.
			var a = Lay(tm, "BGORVY/ORVYBG/VYBGOR/Bw3RVY/CRRYWG", "....../....../....../....../..u");
			Commands(At(tm, 3, 3) + At(tm, 3, 4));
			Assert.Equal("BGORVY/ORVYBG/VYBGOR/B-2YVY/-----G", Matched(tm));
			Assert.True(a[4][2].Underlay == null);
			// A plain blocker is not picked up, and a line beside it breaks it.
			Lay(tm, "BGORVY/ORVYBG/VYBGOR/BXOVGY/OVVYBG");
			Commands(At(tm, 1, 3));
			Assert.Null(tm.Tile);
			Commands(At(tm, 3, 3) + At(tm, 3, 4));
			Assert.Equal("BGORVY/ORVYBG/VYBGOR/B-OYGY/O---BG", Matched(tm));
			// A tile in a prison is not picked up; a line through it breaks the prison and leaves the tile.
			a = Lay(tm, Three, "u...../....../....../....../..p");
			Commands(At(tm, 2, 4));
			Assert.Null(tm.Tile);
			Commands(At(tm, 3, 3) + At(tm, 3, 4));
			Assert.Equal("BGORVY/ORVYBG/VYBGOR/BGOYVY/O-G-BG", Matched(tm));
			Assert.True(a[4][2].Prison == null);
			// A key that falls to the bottom row flies to the door, and with nothing else left the board is done.
			a = Lay(tm, "BGORVY/ORVYBG/VYBGOR/BGKGVY/OGGYBG", "", door);
			Commands(At(tm, 3, 3) + At(tm, 3, 4) + "wait 1.5");
			Assert.NotNull(GameObject.Find("Key").GetComponent<FlyKey>());
			Commands("wait 3");
			Assert.Null(tm.arTileCheks);
			Assert.False(HeroController.Instance.StopRun);
		});
	}

	[Fact]
	public void Debry1PlaysInRealTimeItsPointsDrainEverySecondAndItsGoalClearsIt()
	{
		AtTheDoor(0, tm =>
		{
			var debry = GameObject.Find("Debry1");
			debry.GetComponent<Match3Activated>().CountPointForFinish = 40;
			var points = CavePanel.Instance.transform.Find("par/TilePointISlider").GetComponent<Slider>();
			int steps = LocationManager.Instance.CurCountSteps;
			Lay(tm, "BGORVY/ORVYBG/VYBGYR/BGOGVY/OGGYBY", "", debry);
			Assert.True(tm.RealTimeMode);
			// Three tiles bring 30 of the 40 points; two seconds take 2 away; the swap costs no step.
			Commands(At(tm, 3, 3) + At(tm, 3, 4));
			Matched(tm);
			Commands("wait 2");
			Assert.Equal(28f / 40f, points.value, 3);
			Assert.Equal(steps, LocationManager.Instance.CurCountSteps);
			Commands(At(tm, 4, 2) + At(tm, 5, 2) + "wait 2");
			Assert.Null(tm.arTileCheks);
			Assert.Equal("Debry1_action1", debry.transform.Find("Debry1_object").GetComponent<Animator>().lastTrigger);
		});
	}

	[Fact]
	public void MatchesChargeTheSkillsByColourAndAnUnchargedOneIsBoughtAimedAndFired()
	{
		AtTheDoor(100, tm =>
		{
			var panel = SkillPanel.Instance.transform;
			Func<string, float> charge = n => panel.Find(n + "/Slider").GetComponent<Slider>().value;
			var data = PlayerManager.Instance.PlayerData;
			// Three greens charge the green skill, Explosive, by 15 %.
			Lay(tm, Three);
			Commands(At(tm, 3, 3) + At(tm, 3, 4) + "wait 3");
			Assert.Equal(0.15f, charge("Explosive"), 3);
			Assert.True(panel.Find("Explosive/IcoInProcess").gameObject.activeSelf);
			// Uncharged, it is bought for the rest of its price (85 % of 10 essence), fills and aims: a cross of cells under the mouse.
			Commands("click Explosive\nwait 2.5\n" + At(tm, 2, 2).Split('\n')[0] + "\nwait 0.1");
			Assert.Equal(92, data.Essence);
			Assert.Equal(5, tm.lstSkillBombSelected.Count(m => m.activeSelf));
			Commands("down 0\nup 0");
			var b = Matched(tm);
			foreach (int i in new[] { 9, 15, 16, 17, 23 }) Assert.Equal('-', b[i]);
			Assert.Equal(SkillType.None, SkillManager.Instance.Skill);
			Assert.Equal(0f, charge("Explosive"));
			// Bought again, a right click puts it away unused and charged.
			Commands("wait 2\nclick Explosive\nwait 2.5\ndown 1\nup 1\nwait 0.1");
			Assert.Equal(82, data.Essence);
			Assert.Equal(SkillType.None, SkillManager.Instance.Skill);
			Assert.Equal(0, tm.lstSkillBombSelected.Count(m => m.activeSelf));
			Assert.Equal(1f, charge("Explosive"));
		});
	}

	[Fact]
	public void EachSkillFiresItsEffectAndIsPaidOnceForWhatItLacks()
	{
		AtTheDoor(100, tm =>
		{
			var data = PlayerManager.Instance.PlayerData;
			// A charge is capped at 100 %; what is left to charge is paid pro rata, whole essence only.
			var sk = new Skill(SkillType.ChangePlace);
			sk.AddProcReload(30);
			Assert.Equal(3f, sk.CurCost);
			sk.AddProcReload(90);
			Assert.Equal(100, sk.ProcReload);
			Assert.Equal(0f, sk.CurCost);
			// The axe's three rockets go to the cave blocker, the prison, and then one of the underlays.
			var a = Lay(tm, "BGORVY/OCVYBG/VYBGOR/BGORVY/ORVYBG", "u.u.../....../...p../....../.u");
			Commands("click Axe\nwait 3");
			Assert.Equal(90, data.Essence);
			Assert.DoesNotContain("C", Board(tm));
			Assert.True(a[2][3].Prison == null);
			Assert.Equal(2, a.Sum(row => row.Count(c => c.Underlay != null)));
			// Speed, paid once however often it is pressed, hastens her next ten steps; the change of places reshuffles.
			Commands("wait 2");
			int essence = data.Essence - (int)data.arSkills.First(k => k.type == SkillType.Speed).CurCost;
			Commands("click Speed\nclick Speed\nwait 3\nclick Speed");
			Assert.Equal(essence, data.Essence);
			Assert.Equal(10, HeroController.Instance.SpeedAccelerationCountCheck);
			Assert.True(SkillPanel.Instance.transform.Find("Speed/SpeedActive").gameObject.activeSelf);
			string board = Board(tm);
			Commands("click ChangePlace");
			for (int f = 0; f < 180 && board == Board(tm); f++) Engine.Frame();
			Assert.NotEqual(board, Board(tm));
			// The dragon, bought, sends three fireballs after each of the player's next three lines.
			Lay(tm, Three);
			Commands("click Dragon\nwait 3");
			Assert.Equal(3, tm.DragonShotCount);
			Assert.True(tm.RedDragonSkill.activeSelf);
			Commands(At(tm, 3, 3) + At(tm, 3, 4));
			bool fireballs = false;
			for (int f = 0; f < 60 && !fireballs; f++, Engine.Frame()) fireballs = GameObject.Find("DragonShot(Clone)") != null;
			Assert.True(fireballs);
			Assert.Equal(2, tm.DragonShotCount);
		});
	}

	[Fact]
	public void TheDebugPanelShowsItsButtonsEndsTheBoardFinishesTheLocationAndCheats()
	{
		using (var s = Ann())
		{
			var o = s.Run(Enter + "gui Show\nshow\ngui m3Complete\nwait 3\nshow\ngui Chit\nshow\ngui LocationComplete\nwait 1\nshow\ngui Hide\nwait 0.1\nshow\nquit\n");
			var shows = o.Split(new[] { "> show" }, StringSplitOptions.None);
			Assert.Contains("gui button \"m3Complete\"", shows[1]);
			Assert.Contains("sprite TileManager/", shows[1]);
			Assert.DoesNotContain("sprite TileManager/", shows[2]);
			Assert.Contains("Essence: 100000", shows[3]);
			Assert.Contains("time scale 7", shows[3]);
			Assert.Contains("button FinishLevelOk", shows[4]);
			Assert.DoesNotContain("m3Complete", shows[5]);
			Assert.Contains("gui button \"Show\"", shows[5]);
		}
	}

	[Fact]
	public void TheHelpWindowOpensOnThePageOfTheModeAndItsButtonsTurnPages()
	{
		AtTheDoor(0, tm =>
		{
			var blocks = GUI_main.Instance.Help.GetComponent<HelpMoreWin>().HelpBlocks;
			Func<string, int> page = commands =>
			{
				Commands("click HelpButton\nwait 0.5\n" + commands);
				int n = Array.FindIndex(blocks, b => b.activeSelf) + 1;
				Assert.Equal(Localization.Instance.GetText(n + 222), blocks[n - 1].transform.Find("WinDesc").GetComponent<Text>().text);
				Commands("click HelpClose");
				return n;
			};
			// The door's board has underlay: page 5; its buttons turn to the others.
			Assert.Equal(5, page(""));
			Assert.Equal(2, page("click HelpPage2"));
			Assert.Equal(3, page("click HelpPage6\nclick HelpPage3"));
			Lay(tm, Plain, "", GameObject.Find("Debry1"));
			Assert.Equal(4, page(""));
			Lay(tm, "K" + Plain.Substring(1), "");
			Assert.Equal(6, page(""));
			Lay(tm, Plain, "");
			Assert.Equal(3, page(""));
			tm.Clear();
			Assert.Equal(1, page(""));
			typeof(LocationManager).GetProperty("GlobalTaskActive").SetValue(LocationManager.Instance, true);
			Assert.Equal(2, page(""));
		});
	}

	[Fact]
	public void TheLevelBinderAdmitsTheGamesLevelsAndRefusesAForeignType()
	{
		var binder = (SerializationBinder)Activator.CreateInstance(typeof(TileManager).GetNestedType("LevelBinder", BindingFlags.NonPublic));
		Func<object, object> load = o =>
		{
			var m = new MemoryStream();
			new BinaryFormatter().Serialize(m, o);
			m.Position = 0;
			return new BinaryFormatter { Binder = binder }.Deserialize(m);
		};
		Assert.Equal(3, ((List<m3Level>)load(new List<m3Level> { new m3Level(3, new List<m3Element> { new m3Element() }, 1, 1) }))[0].NumLevel);
		Assert.Throws<SerializationException>(() => load(new List<Version> { new Version(1, 0) }));
	}
}
