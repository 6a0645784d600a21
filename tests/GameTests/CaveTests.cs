using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Session;

/// <summary>Jobs 9, 12 and 13 for locations: walking a cave, finishing it, its state saved per player.</summary>
public class CaveTests
{
	const string NewProfile = "wait 12\ntype NameField Ann\nclick NameOk\nclick ProfilesOk\nquit\n";
	/// <summary>From the main menu into the city and, with its Play button, into the cave.</summary>
	const string Enter = "wait 12\nclick Play\nwait 2\nclick ButtonPlay\nwait 3\n";

	/// <summary>A click on the screen point, where the camera shows an arrow: (640, 360) is the point the camera looks at, 72 pixels a cell.</summary>
	static string At(int x, int y) { return "mouse " + x + " " + y + "\ndown 0\nup 0\n"; }

	/// <summary>
	/// Location2: she stops at the quest door, whose board the debug panel ends; at the fork (4, 0) up takes the chisel and the key
	/// of the blue door and comes back, right passes the animal and the opened door to Debry1, also ended, and the stairs.
	/// </summary>
	static readonly string Walk2 = Enter + "show\ngui Show\ngui m3Complete\nwait 3\nshow\n" + At(640, 432) + "wait 7\nshow\n" + At(712, 360)
		+ "wait 3\ngui m3Complete\nwait 3\nshow\n";

	/// <summary>Sets Ann's saved location, past the city's last group (the city then has its Play button).</summary>
	static void Profile(Session s, string location = "1")
	{
		if (!File.Exists(s.Ann())) s.Run(NewProfile);
		s.EditSave(p => { p.Group = 58; p.NumberLocation = location; });
	}

	/// <summary>Ann's own copy of location 1, from elements given as "Name x y".</summary>
	static void Location(Session s, params string[] elements)
	{
		Write(s.Ann("Ann1.dat"), new LocationEntity(elements.Select(e => e.Split(' ')).Select(e => new CheckEntity(e[0],
			new Vector3(int.Parse(e[1]), int.Parse(e[2]), e[0] == "Road" ? 0f : -0.1f), Vector3.one, Vector3.zero, Color.white, -1, -1, "", -1)).ToList(), 10, null));
	}

	static string[] Shows(string output) { return output.Split(new[] { "> show" }, StringSplitOptions.None); }

	[Fact]
	public void PlayEntersLocation2AndTheHeroineWalksItsRoadToTheStairs()
	{
		using (var s = new Session())
		{
			Profile(s, "2");
			var shows = Shows(s.Run(Walk2 + "quit\n"));
			// Stopped at the quest door with its board open; the coin on the way flew to the counter (1 + 10 gold).
			Assert.Contains("tmLevel: 2", shows[1]);
			Assert.Contains("tmStepCount: 25", shows[1]);
			Assert.Contains("Money: 4411", shows[1]);
			Assert.Contains("sprite TileManager/", shows[1]);
			Assert.DoesNotContain("Arrow", shows[1]);
			Assert.Contains("sprite Arrow3: Arrow at 640 432", shows[2]);
			Assert.Contains("tmStepCount: 23", shows[3]);
			Assert.Contains("Essence: 1", shows[3]);
			Assert.Contains("sprite Arrow2: Arrow at 712 360", shows[3]);
			Assert.Contains("tmStepCount: 21", shows[4]);
			Assert.Contains("FinishLevel/tmScore: 2200", shows[4]);
			Assert.Contains("button FinishLevelOk", shows[4]);
		}
	}

	[Fact]
	public void FinishingTalliesTheScoreBringsTheAnimalHomeAndContinueWalksBack()
	{
		using (var s = new Session())
		{
			Profile(s, "2");
			var shows = Shows(s.Run(Walk2 + "click FinishLevelContinue\nwait 3\nshow\n" + At(712, 360) + "wait 3\nclick FinishLevelOk\nwait 5\nshow\nquit\n"));
			Assert.DoesNotContain("button FinishLevelOk", shows[5]);
			Assert.Contains("sprite Arrow2: Arrow at 712 360", shows[5]);
			// 2200 points at 0.33 a point; the stairs name location 3, after which the city comes.
			Assert.Contains("Money: 5136", shows[6]);
			Assert.Contains("button ButtonPlay", shows[6]);
			var save = s.Save();
			Assert.Equal(new[] { "BabyBird" }, save.Animals);
			Assert.Equal("3", save.NumberLocation);
			Assert.Equal(0, save.Score);
		}
	}

	[Fact]
	public void TheLocationLeftIsSavedForThePlayerAndASecondSessionGoesOnFromWhereSheStopped()
	{
		using (var s = new Session())
		{
			Profile(s);
			// Location1: right takes the coin and opens the chest, up at the fork is the secret entrance to location 2.
			var shows = Shows(s.Run(Enter + "show\n" + At(712, 360) + "wait 5\n" + At(640, 432) + "wait 2\nshow\nquit\n"));
			Assert.Contains("sprite Location/Coin_bonus1: spr at 712 360", shows[1]);
			// Through a secret entrance the steps go on (17 - 2 - 2) instead of being set anew.
			Assert.Contains("tmLevel: 2", shows[2]);
			Assert.Contains("tmStepCount: 13", shows[2]);
			var save = s.Save();
			Assert.Equal("2", save.NumberLocation);
			Assert.Equal(4462, save.Gold);
			var left = Read<LocationEntity>(s.Ann("Ann1.dat")).lstCheckEntity.Select(e => e.Name).ToList();
			Assert.DoesNotContain("Coin_bonus1", left);
			Assert.Contains("TreasureСhest", left);

			var o = s.Run(Enter + "show\nquit\n");
			Assert.Contains("tmLevel: 2", o);
			Assert.Contains("tmStepCount: 25", o);
			// Back in location 1, her own copy is loaded: the coin she took is gone.
			Profile(s);
			o = s.Run(Enter + "show\nquit\n");
			Assert.Contains("tmLevel: 1", o);
			Assert.Contains("sprite Location/TreasureСhest", o);
			Assert.DoesNotContain("Coin_bonus1", o);
		}
	}

	[Fact]
	public void ALocationFinishedLeftAndEnteredAgainFromHerCopyHasItsGateOpenAndItsAnimalGone()
	{
		using (var s = new Session())
		{
			// Location2 finished and left for the city, which saves her copy; location 3 comes next.
			Profile(s, "2");
			s.Run(Walk2 + "click FinishLevelOk\nwait 5\nquit\n");
			// Location3: left ends the quest door's board and takes the key; right rescues the cat, the task that opens the gate, and
			// reaches the stairs to location 2, which saves her copy. Entered again from it, Debry1's board stops her and the gate
			// does not: she finishes again, and the cat that followed her is not rescued twice.
			string walk = Enter + At(568, 360) + "wait 3\ngui Show\ngui m3Complete\nwait 8\n" + At(735, 360) + "wait 3\ngui m3Complete\nwait 5\nshow\n"
				+ "click FinishLevelOk\nwait 8\n";
			// Location2 comes from her copy: the bird is gone, so finishing it again after its quest door, the key and Debry1 brings no
			// second one home.
			var shows = Shows(s.Run(walk + "show\ngui m3Complete\nwait 3\nclick HelpNext\n" + At(640, 432) + "wait 7\n" + At(712, 360)
				+ "wait 3\ngui m3Complete\nwait 3\nshow\nclick FinishLevelOk\nwait 5\nquit\n"));
			Assert.Contains("button FinishLevelOk", shows[1]);
			Assert.Contains("tmLevel: 2", shows[2]);
			Assert.DoesNotContain("BabyBird", shows[2]);
			Assert.Contains("button FinishLevelOk", shows[3]);
			Assert.Equal(new[] { "BabyBird", "Tom_cat1" }, s.Save().Animals);
			Profile(s, "3");
			Assert.Contains("button FinishLevelOk", s.Run(walk + "quit\n"));
			Assert.Equal(new[] { "BabyBird", "Tom_cat1" }, s.Save().Animals);
		}
	}

	[Fact]
	public void ThroughASecretEntranceSheStartsAtTheSecretEntranceSheCameThrough()
	{
		using (var s = new Session())
		{
			Profile(s);
			// Ann's copy of location 2 has the pair of location 1's secret entrance at (2, 2); the Turns bonus lies on the way from
			// its left entrance only.
			Location(s, "EntranceLeft 0 0", "Road 0 0", "Road 1 0", "Turns_bonus1 1 0", "Road 2 0", "Road 3 0", "Road 2 1", "Road 2 2",
				"Sectret_entrance1 2 2");
			File.Move(s.Ann("Ann1.dat"), s.Ann("Ann2.dat"));
			var o = s.Run(Enter + At(712, 360) + "wait 5\n" + At(640, 432) + "wait 2\nshow\nquit\n");
			// She starts at (2, 2), so the bonus is still there and the steps are those she brought (17 - 2 - 2).
			Assert.Contains("tmLevel: 2", o);
			Assert.Contains("tmStepCount: 13", o);
			Assert.Contains("sprite Location/Turns_bonus1", o);
		}
	}

	[Fact]
	public void TheCaveOnlyProfileAndTheStartLocationOverrideGoStraightToTheirCave()
	{
		using (var s = new Session())
		{
			Profile(s);
			s.InProcess(() =>
			{
				PlayerOptions.Instance.useThisStartLocation = true;
				PlayerOptions.Instance.StartLocation = "3";
				Commands(Enter);
				Assert.Equal("3", LocationManager.Instance.NumLocation);
				Assert.False(PlayerOptions.Instance.useThisStartLocation);
			});
		}
		using (var s = new Session())
		{
			var o = s.Run("wait 12\ntype NameField LanveriaCaveOnly\nclick NameOk\nclick ProfilesOk\nclick Play\nwait 3\nshow\nquit\n");
			Assert.Contains("tmLevel: 2", o);
			Assert.DoesNotContain("ButtonPlay", o);
		}
	}

	[Fact]
	public void StepsAreSetByTheLocationTakenAtForksAndAddedByTheTurnsBonusAndADoorOpensWhenAllItsKeysAreTaken()
	{
		using (var s = new Session())
		{
			Profile(s);
			var shows = Shows(s.Run(Enter + "show\n" + At(712, 360) + "wait 5\nshow\n" + At(640, 288) + "wait 7\n" + At(712, 360) + "wait 3\nshow\nquit\n"));
			// Location1 has 10 steps and the Turns bonus on the way adds 7; the fork has four ways.
			Assert.Contains("tmStepCount: 17", shows[1]);
			foreach (var arrow in new[] { "Arrow1: Arrow at 568 360", "Arrow2: Arrow at 712 360", "Arrow3: Arrow at 640 432", "Arrow4: Arrow at 640 288" })
				Assert.Contains(arrow, shows[1]);
			// Right: the coin, the first green key, the chest's four coins and chisel; the door stays shut while the other green key lies
			// down the fork, so she turns back to the fork.
			Assert.Contains("tmStepCount: 15", shows[2]);
			Assert.Contains("Money: 4451", shows[2]);
			Assert.Contains("Essence: 1", shows[2]);
			Assert.Contains("sprite Arrow2: Arrow at 712 360", shows[2]);
			// Down fetches the second key, the door opens and right reaches the stairs.
			Assert.Contains("tmStepCount: 11", shows[3]);
			Assert.Contains("button FinishLevelOk", shows[3]);
		}
	}

	[Fact]
	public void RoadsAreBuiltFromOneEntranceOnlyAndARingIsWalkedRoundAndRound()
	{
		using (var s = new Session())
		{
			Profile(s);
			Location(s, "EntranceLeft 0 0", "Road 0 0", "Road 1 0", "EntranceRight 1 0");
			Assert.Contains("лишняя точка входа", s.Run(Enter + "quit\n"));
			Location(s, "EntranceLeft 0 0", "Road 0 0", "Road 1 0", "Road 2 0", "Road 2 1", "Road 2 2", "Road 1 2", "Road 0 2", "Road 0 1");
			s.InProcess(() =>
			{
				Commands(Enter);
				var cells = new List<Vector3>();
				for (int i = 0; i < 300; i++)
				{
					Engine.Frame();
					var p = HeroController.Instance.transform.position;
					var cell = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y));
					if (cells.Count == 0 || cells[cells.Count - 1] != cell) cells.Add(cell);
				}
				// Five seconds are three rounds of the eight cells, never turning back.
				Assert.True(cells.Count > 20);
				for (int i = 2; i < cells.Count; i++) Assert.NotEqual(cells[i - 2], cells[i]);
			});
		}
	}

	[Fact]
	public void TheTallyDrainsScoreInStepsRoundsTheRestAndPaysInCoinsOfAtLeast50()
	{
		using (var s = new Session())
		{
			Profile(s);
			s.InProcess(() =>
			{
				Commands("wait 12\nclick Play\nwait 2");
				var window = GUI_main.Instance.finish_Level_win.gameObject;
				// score, gold, coins: 15 points are 4.95 gold, rounded (not cut) to 5; 600 drain 30 a frame into coins of 50 (the last
				// 47); 30050 drain a three-hundredth, 100, a frame, the rest of 50 adds 17 and a coin carries 2000 (the float sums
				// fall a hair short of 9917 and the last coin is cut).
				foreach (var c in new[] { new[] { 15, 5, 1 }, new[] { 600, 197, 4 }, new[] { 30050, 9916, 5 } })
				{
					PlayerManager.Instance.PlayerData.Score = c[0];
					HeroController.Instance.NumberNextLocation = "3";
					int gold = PlayerManager.Instance.PlayerData.Gold;
					GUI_main.Instance.UpdateWindow(WindowType.Finishlevel, true);
					Commands("click FinishLevelOk");
					var coins = new HashSet<GameObject>();
					while (window.activeSelf)
					{
						Engine.Frame();
						coins.UnionWith(GameObject.all.Where(g => g.name == "IcoCoin(Clone)"));
					}
					Assert.Equal(c[1], PlayerManager.Instance.PlayerData.Gold - gold);
					Assert.Equal(c[2], coins.Count);
				}
			});
		}
	}

	[Fact]
	public void WithoutATargetTheStairsLeadToTheNextLocationByNumberAndPart()
	{
		using (var s = new Session())
		{
			Profile(s);
			var folder = Path.Combine(EditorTests.Assets(s), "StreamingAssets", "Locations");
			foreach (var n in new[] { "1_10", "1_2" })
				File.Copy(Path.Combine(folder, "Location3.dat"), Path.Combine(folder, "Location" + n + ".dat"));
			var o = EditorTests.Run(s, Enter + "gui Show\ngui LocationComplete\nclick FinishLevelOk\nwait 3\nshow\nquit\n");
			Assert.Contains("tmLevel: 1_2", o);
		}
	}
}
