/*
 * Plays the city through scripted sessions and checks the result either from the printed
 * transcript or, inside InProcess, from live game objects. A Session's Run feeds command lines
 * such as click, type, wait, mouse, down and up, hover, hold and release, gui, show and quit, and
 * returns the echoed commands together with the dumps that show prints; Commands feeds the same
 * lines within one process. Tests that change a save first run NewProfile to create Ann, then edit
 * her save with EditSave and re-enter the city with Continue. After a run, Save reads the stored
 * profile back, and Read and Write load and store game data files.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Session;

/// <summary>Jobs 5 to 8 and 13: the city's quest groups, buying quests, essence and trade, the camera, the saved profile.</summary>
public class CityTests
{
	/// <summary>
	/// Creates the profile Ann through the name and profile dialogs, without going on into the
	/// city.
	/// </summary>
	const string NewProfile = "wait 12\ntype NameField Ann\nclick NameOk\nclick ProfilesOk\n";
	/// <summary>
	/// A press and release of mouse button 0 at the pointer, which here moves a dialog on by one
	/// line.
	/// </summary>
	const string Click = "down 0\nup 0\n";
	// From Play to group 3 (the walk and the three lines of group 2), then to group 6 (the slot, the bird, group 5's two lines).
	const string ToGroup3 = "click Play\nwait 9\n" + Click + Click + Click + "wait 1\n";
	const string ToGroup6 = ToGroup3 + "click Button_Q_Slot\nwait 6\n" + Click + Click + "wait 1\n";
	/// <summary>
	/// Goes from the main menu into the city for a profile that is already saved.
	/// </summary>
	const string Continue = "wait 12\nclick Play\nwait 2\n";

	[Fact]
	public void PlayWalksTheHeroineThroughDialogsSlotsAndTheBird()
	{
		using (var s = new Session())
		{
			var o = s.Run(NewProfile + "click Play\nwait 1\nshow\nwait 8\nshow\n" + Click + Click + Click + "show\n" + Click
				+ "hover Button_Q_Slot\nwait 1\nshow\nhover\nshow\nclick Button_Q_Slot\nwait 6\nshow\nquit\n");
			// The transcript echoes each command after "> ", so parts[i] holds what the i-th show
			// printed, up to the next show, and parts[0] holds everything before the first show.
			var parts = o.Split(new[] { "> show" }, StringSplitOptions.None);
			Assert.DoesNotContain("tmMessage", parts[1]);
			Assert.Contains("tmMessage: What a quiet town.", parts[2]);
			Assert.Contains("tmMessage: Quests cost gold.", parts[3]);
			Assert.Contains("QuestSlot(Clone)/tmCount: 400", parts[3]);
			// The dialog's callback opened group 3 once; the extra click only closed the help line.
			Assert.Single(Regex.Matches(o, "Warning: 3\n"));
			Assert.DoesNotContain("Warning: 4", o.Substring(0, o.IndexOf("> click Button_Q_Slot")));
			// Hovering a slot shows its description in the cloud until the pointer leaves.
			Assert.Contains("tmDescription: ", parts[4]);
			Assert.DoesNotContain("tmDescription", parts[5]);
			Assert.Contains("Warning: 5", parts[5]);
			Assert.Contains("tmMessage: A bird brought word", parts[6]);
		}
	}

	[Fact]
	public void BuyingPaysRecordsTheQuestAndOpensTheNextGroupOnlyWhenEverySlotIsDone()
	{
		using (var s = new Session())
		{
			var o = s.Run(NewProfile + ToGroup6 + "click Button_Q_Slot\nshow\nclick Button_Q_Slot\nwait 1\nquit\n");
			int second = o.LastIndexOf("> click Button_Q_Slot");
			// From 4400 gold, 400 for group 3's slot and 600 for group 6's first slot leave 3400;
			// the second slot, at 900, leaves 2500.
			Assert.Contains("Money: 3400", o.Substring(0, second));
			Assert.Contains("tmCount: 900", o.Substring(0, second));
			Assert.DoesNotContain("Warning: 7", o.Substring(0, second));
			Assert.Contains("Warning: 7", o.Substring(second));
			var save = s.Save();
			Assert.Equal(2500, save.Gold);
			Assert.Equal(7, save.Group);
			// lstCompletedQuest is indexed by group less one, so index 2 is group 3 and index 5 is
			// group 6.
			Assert.Equal(new[] { 1 }, save.lstCompletedQuest[2]);
			Assert.Equal(new[] { 1, 2 }, save.lstCompletedQuest[5]);
		}
	}

	[Fact]
	public void WithoutEnoughGoldTheHelpShowsAndNothingChanges()
	{
		using (var s = new Session())
		{
			s.Run(NewProfile + ToGroup3 + "quit\n");
			// With only 100 gold, group 3's quest at 400 cannot be bought.
			s.EditSave(p => p.Gold = 100);
			var o = s.Run(Continue + "click Button_Q_Slot\nwait 1\nshow\nclick HelpNext\nshow\nquit\n");
			var shows = o.Split(new[] { "> show" }, StringSplitOptions.None);
			Assert.Contains("tmMessage: Not enough gold for this quest.", shows[1]);
			Assert.Contains("Money: 100", shows[1]);
			Assert.Contains("tmCount: 400", shows[1]);
			// After HelpNext closes the message, the gold, the shown price, the group and the
			// completed list all stay as they were.
			Assert.DoesNotContain("Not enough gold", shows[2]);
			Assert.DoesNotContain("Warning: 4", o);
			var save = s.Save();
			Assert.Equal(100, save.Gold);
			Assert.Empty(save.lstCompletedQuest[2]);
		}
	}

	[Fact]
	public void AQuestPricedInMagicIsPaidWithEssence()
	{
		using (var s = new Session())
		{
			var quests = Path.Combine(EditorTests.Assets(s), "StreamingAssets/BribefenAssets/QuestBase/QuestData.dat");
			var data = Read<QuestManager.QuestData>(quests);
			// Index 2 is group 3, and its first quest is switched to the magic cost type; the data
			// is written back before the game is started.
			data.lstQuestsGroup[2].Quests[0].QuestCost.type = QuestManager.QuestData.CostType.Magic;
			Write(quests, data);
			EditorTests.Run(s, NewProfile + "quit\n");
			s.EditSave(p => p.Essence = 500);
			EditorTests.Run(s, "wait 12\n" + ToGroup3 + "click Button_Q_Slot\nwait 1\nquit\n");
			var save = s.Save();
			// The 400 price comes out of essence (500 - 400 = 100), while gold stays at its
			// starting 4400.
			Assert.Equal(100, save.Essence);
			Assert.Equal(4400, save.Gold);
			Assert.Equal(new[] { 1 }, save.lstCompletedQuest[2]);
		}
	}

	[Fact]
	public void AnAnimalGivesEssenceEveryTwoMinutesAndTradeSwapsItForGold()
	{
		using (var s = new Session())
		{
			s.Run(NewProfile + "quit\n");
			// At group 16 the Trade button is shown, and the bird in Animals runs the essence
			// timer.
			s.EditSave(p => { p.Group = 16; p.Animals.Add("BabyBird"); p.Essence = 110; });
			var o = s.Run(Continue + "show\nclick TradeButton\nwait 3.1\nclick TradeGold\nclick TradeGoldx10\nclick TradeGold\nshow\nclick TradeClose\n"
				+ "wait 113\nshow\nwait 5\nshow\nclick ButtonCollect\nwait 1\nshow\nclick Menu\nclick OptionsMainMenu\nwait 1\nquit\n");
			var shows = o.Split(new[] { "> show" }, StringSplitOptions.None);
			Assert.Contains("tmTime: 1:59", shows[1]);
			Assert.Contains("Essence: 110", shows[1]);
			// 10 essence for 100 gold, then 100 for 1000; the second swap of 10 is refused.
			Assert.Contains("Money: 5500", shows[2]);
			Assert.Contains("Essence: 0", shows[2]);
			// 3.1 seconds before the trades and 113 after leave 3 seconds of the timer's two
			// minutes. Five more seconds end it, and Collect turns the waiting animal into 1
			// essence and restarts the timer at 1:59.
			Assert.Contains("tmTime: 0:03", shows[3]);
			Assert.Contains("Button_text: Animals: 1", shows[4]);
			Assert.Contains("Essence: 1", shows[5]);
			Assert.Contains("tmTime: 1:59", shows[5]);
			var save = s.Save();
			Assert.Equal(1, save.Essence);
			Assert.Equal(5500, save.Gold);
			Assert.Equal(new[] { "BabyBird" }, save.Animals);
		}
	}

	[Fact]
	public void TheCameraMovesWithKeysAndDragAndFollowsTheHeroineOnATask()
	{
		using (var s = new Session())
		{
			s.Run(NewProfile + "quit\n");
			s.EditSave(p => p.Group = 11);
			s.InProcess(() =>
			{
				Commands(Continue + "mouse 640 360");
				var camera = GameObject.Find("CityCamera").transform;
				var start = camera.position;
				// Holding D for one second moves the camera about 20 units along x and keeps its
				// z.
				Commands("hold D\nwait 1\nrelease D");
				Assert.InRange(camera.position.x - start.x, 19f, 21f);
				Assert.Equal(start.z, camera.position.z);
				var x = camera.position.x;
				// Dragging the pointer 100 pixels to the left moves the camera 8 to 9 units to the
				// right.
				Commands("mouse 440 360\ndown 0\nmouse 340 360\nup 0\nwait 1");
				Assert.InRange(camera.position.x - x, 8f, 9f);
				// Buying group 11's slot sends the heroine to her task near (25, 0.1, 16.5) and
				// the camera follows her. A flying icon appears, and quest 1 is stored at index
				// 10.
				Commands("click Button_Q_Slot\nwait 10");
				Assert.InRange(Vector3.Distance(new Vector3(25f, 0.1f, 16.5f), GameObject.Find("CityGirlHero").transform.position), 0f, 0.1f);
				Assert.InRange(camera.position.x, 20f, 35f);
				Assert.NotNull(GameObject.Find("FlyIco(Clone)"));
				Assert.Equal(new[] { 1 }, PlayerManager.Instance.PlayerData.lstCompletedQuest[10]);
			});
		}
	}

	[Fact]
	public void ASecondSessionContinuesWithTheSavedGoldGroupAndQuests()
	{
		using (var s = new Session())
		{
			s.Run(NewProfile + ToGroup6 + "click Button_Q_Slot\nquit\n");
			var o = s.Run(Continue + "show\nquit\n");
			Assert.Contains("Warning: 6", o);
			Assert.Contains("Money: 3400", o);
			Assert.Contains("tmCount: 900", o);
			Assert.DoesNotContain("tmCount: 600", o);
			// Quitting in the city saves what did not save by itself, here a trade.
			s.EditSave(p => { p.Group = 16; p.Essence = 10; });
			s.Run(Continue + "click TradeButton\nwait 3.1\nclick TradeGold\nquit\n");
			o = s.Run(Continue + "show\nquit\n");
			Assert.Contains("Money: 3500", o);
			Assert.Contains("Essence: 0", o);
		}
	}

	// A cave trip passed with the debug panel: location 1 to location 2's quest door, then back to the city; the cave's help is closed.
	const string Cave = "gui LocationComplete\nwait 1\nclick FinishLevelOk\nwait 8\ngui LocationComplete\nwait 1\nclick FinishLevelOk\nwait 4\nclick HelpNext\n";
	/// <summary>
	/// Buys the slot on offer, waits a second and buys the next one, which covers the two quests of
	/// a group.
	/// </summary>
	const string Buy2 = "click Button_Q_Slot\nwait 1\nclick Button_Q_Slot\n";

	[Fact]
	public void GroupsThirteenToThirtyOnePlayOnThroughCavesDialogsAndTasksAndPutUpTheirBuildings()
	{
		using (var s = new Session())
		{
			s.Run(NewProfile + "quit\n");
			s.EditSave(p => { p.Group = 13; p.Gold = 30000; });
			s.InProcess(() =>
			{
				// 13 walks into the cave; 14 talks; 15 fetches the powder into the cave; 16 talks; 17 picks herbs; 18 and 19 at the smith; 20 the night.
				Commands(Continue + "wait 10\ngui Show\n" + Cave + Click + Click + Click + "wait 1\nclick Button_Q_Slot\nwait 12\n" + Cave);
				// From group 16 on, the city offers Play and Trade again after a cave.
				Assert.True(CityPanel.Instance.PlayButton.activeInHierarchy && CityPanel.Instance.TradeButton.activeInHierarchy);
				Commands(Click + Click + "wait 1\n" + Buy2 + "wait 36\n" + Click + Click + Click + "wait 11\n");
				// After the herbs, the smith and the night, group 21 is open and TomCat3 has
				// joined the city's animals.
				Assert.Equal(21, QuestManager.Instance.Group);
				Assert.NotNull(CityManager.Instance.AnimalParent.transform.Find("TomCat3"));
				// 21 to 23 talk and show the cages; 24 a worker and the cages; 25 to 31 the buildings, the fields, the gate and the pier.
				Commands(Click + Click + Click + "wait 9\n" + Click + Click + "wait 1\n" + Buy2 + "wait 32\n" + Click + Click + Click + Buy2 + "wait 14\n"
					+ Click + Click + Click + "wait 1\n" + Buy2 + "wait 14\n" + Buy2 + "wait 14\n" + Buy2 + "wait 50\nclick HelpNext\nclick Button_Q_Slot\nwait 8\n"
					+ Buy2 + "wait 14\n");
				var city = CityParent.Instance.MainLocationObjects;
				foreach (var built in new[] { "FirstAidTent", "Fence", "Field_and_Fence/Field6", "Field_and_Fence/Field7", "BOat1_anim", "Pier_build1", "Pier_build2" })
					Assert.True(city.Find(built).gameObject.activeSelf, built);
				// An opened gate and a cleared pier show as their objects being hidden; Vagon1's
				// sprite is the eighth entry of arSprites.
				Assert.False(city.Find("Element/Element1_gates").gameObject.activeSelf);
				Assert.False(city.Find("Pier_debry").gameObject.activeSelf);
				Assert.Same(CityParent.Instance.arSprites[7], city.Find("Vagon1").GetComponent<SpriteRenderer>().sprite);
			});
			var save = s.Save();
			// Read after the in-process run, the save holds group 32 and both quests of group 31
			// at index 30.
			Assert.Equal(32, save.Group);
			Assert.Equal(new[] { 1, 2 }, save.lstCompletedQuest[30]);
		}
	}

	[Fact]
	public void FromASaveAtGroup32EveryGroupPlaysOnToTheEndOfTheGame()
	{
		using (var s = new Session())
		{
			s.Run(NewProfile + "quit\n");
			s.EditSave(p => { p.Group = 32; p.Gold = 50000; });
			s.InProcess(() =>
			{
				Commands(Continue);
				Func<string, Transform> city = n => CityParent.Instance.MainLocationObjects.Find(n);
				Assert.Equal("Building8", city("LightHouse2").GetComponent<SpriteRenderer>().sprite.name);
				Assert.True(city("Pier_build1").gameObject.activeSelf);
				Assert.False(city("Sign1").gameObject.activeSelf);
				// Each round buys the slot on offer, lets its task run and clicks through a dialog.
				Commands(string.Concat(Enumerable.Repeat("click Button_Q_Slot\nwait 6\n" + Click + Click + Click, 55)));
				Assert.Equal("Building9", city("LightHouse2").GetComponent<SpriteRenderer>().sprite.name);
				Assert.Equal("Building18", city("Mine1").GetComponent<SpriteRenderer>().sprite.name);
				Assert.Equal("Building20", city("Quest_Columns1").GetComponent<SpriteRenderer>().sprite.name);
				Assert.True(city("Sign1").gameObject.activeSelf);
				Assert.False(city("Bee_quest1").gameObject.activeSelf);
				Assert.True(GUI_main.Instance.Finish_game_win.activeSelf);
			});
			var save = s.Save();
			Assert.Equal(58, save.Group);
			// From 50000 gold, the purchases on the way leave 1100, and index 55 holds group 56's
			// single quest.
			Assert.Equal(1100, save.Gold);
			Assert.Equal(new[] { 1, 2 }, save.lstCompletedQuest[31]);
			Assert.Equal(new[] { 1 }, save.lstCompletedQuest[55]);
		}
	}

	/// <summary>
	/// A type from outside the game whose OnDeserialized callback writes a marker file, so the test
	/// can see whether loading ever built it.
	/// </summary>
	[Serializable]
	public class Foreign
	{
		public string Marker;

		[OnDeserialized]
		void Ran(StreamingContext context) { File.WriteAllText(Marker, "ran"); }
	}

	[Fact]
	public void TheSaveBinderRefusesATypeFromOutsideTheGameAndTheFileIsKept()
	{
		using (var s = new Session())
		{
			s.Run(NewProfile + "quit\n");
			var marker = Path.Combine(s.Home, "marker");
			// Ann's save is replaced by a serialized Foreign object, and its bytes are kept to
			// compare after the load.
			Write(s.Ann(), new Foreign { Marker = marker });
			var saved = File.ReadAllBytes(s.Ann());
			s.InProcess(() =>
			{
				Commands(Continue);
				// Loading the save fails with a SerializationException, which the engine records
				// as text starting with the exception's type name.
				Assert.Contains(Engine.exceptions, e => e.StartsWith(typeof(SerializationException).FullName));
				Engine.exceptions.Clear();
			});
			// No marker means the callback never ran, and the unchanged bytes show the refused
			// file was not written over.
			Assert.False(File.Exists(marker));
			Assert.Equal(saved, File.ReadAllBytes(s.Ann()));
		}
	}
}
