using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Jobs 14 and 15: the location editor (profile Editor) and the match-3 level editor.</summary>
public class EditorTests
{
	/// <summary>Creates the profile Editor and plays: the cave opens on Location2, its entrance at the screen's centre. Space opens the editor's menu.</summary>
	const string Editor = "wait 12\ntype NameField Editor\nclick NameOk\nclick ProfilesOk\nclick Play\nwait 1\nkey Space\n";

	/// <summary>A click with mouse button b on cell (x, y) while the camera looks at (0, 0).</summary>
	static string At(double x, double y, int b = 0)
	{
		return "mouse " + (640 + 72 * x) + " " + (360 + 72 * y) + "\ndown " + b + "\nup " + b + "\n";
	}

	/// <summary>Runs the start on the session's own copy of Assets, so the editors leave the shipped files alone.</summary>
	internal static string Run(Session s, string commands, string scene = null)
	{
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Assets(s));
		try { return s.Run(commands, scene); }
		finally { Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null); }
	}

	internal static string Assets(Session s)
	{
		string to = Path.Combine(s.Home, "Assets"), from = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(Path.Combine(from, "Assets"))) from = Path.GetDirectoryName(from.TrimEnd('/'));
		from = Path.Combine(from, "Assets");
		foreach (var f in Directory.Exists(to) ? new string[0] : Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(to + f.Substring(from.Length)));
			File.Copy(f, to + f.Substring(from.Length));
		}
		return to;
	}

	static T Read<T>(Session s, string file) { return Session.Read<T>(Path.Combine(Assets(s), "StreamingAssets", file)); }

	static List<CheckEntity> Location(Session s, string n) { return Read<LocationEntity>(s, "Locations/Location" + n + ".dat").lstCheckEntity; }

	static List<m3Level> Levels(Session s) { return Read<List<m3Level>>(s, "BribefenAssets/Match3/Match3.dat"); }

	static string Cells(m3Level level)
	{
		return string.Join(" ", level.lstElements.Select(e => e.Type + "@" + e.PositionX + "," + e.PositionY + (e.HaveUnderlay ? "U" : "") + (e.HavePrison ? "P" : "")));
	}

	[Fact]
	public void LocationEditorMakesALocationThatLoadsAsMade()
	{
		using (var s = new Session())
		{
			var output = Run(s, Editor + "gui CreateLocation\nclick Road\n" + At(0, 0) + "key Space\nclick Stairs\n" + At(0, 0) + "key Space\nfield 3\ngui Save 4\n"
				+ "key Space\ngui ClearLocation\ngui LoadLocation:\ngui Location4\ngui Back\nkey Space\nhold LeftAlt\n" + At(0, 0) + "release LeftAlt\nkey Space\nshow\nquit\n");
			Assert.Contains("tmSelectedobject: Stairs", output);
			Assert.Contains("gui field \"3\"", output);
			Assert.Equal("Road Stairs", string.Join(" ", Location(s, "4").Select(e => e.Name)));
		}
	}

	[Fact]
	public void ElementsArePlacedOncePerCellAndDeletedToTheGarbage()
	{
		using (var s = new Session())
		{
			Run(s, Editor + "gui CreateLocation\nclick Road\n" + At(0, 0) + At(0, 0) + At(1, 0) + At(2, 0) + "key Space\nclick KeyBlue\n" + At(0, 0)
				// Delete removes the selection, Ctrl+Delete brings back the last one, the right button removes the nearest element
				+ "hold LeftAlt\n" + At(2, 0) + "release LeftAlt\nkey Delete\nhold LeftAlt\n" + At(1, 0) + "release LeftAlt\nkey Delete\n"
				+ "hold LeftControl\nkey Delete\nrelease LeftControl\n" + At(0, 0, 1)
				// Alt on empty ground selects nothing and places nothing
				+ "hold LeftAlt\n" + At(5, 0) + "release LeftAlt\nkey Space\ngui Save 4\nquit\n");
			Assert.Equal("Road@0,0 Road@1,0", string.Join(" ", Location(s, "4").Select(e => e.Name + "@" + e.PositionX + "," + e.PositionY)));
		}
	}

	[Fact]
	public void TheSelectedElementMovesTurnsScalesAndCarriesItsNumbers()
	{
		using (var s = new Session())
		{
			// With nothing selected the keys that scale, turn and mirror do nothing.
			var output = Run(s, Editor + "key Space\nkey F12\nkey F11\nkey F10\nkey F9\nkey F8\nkey F7\nkey Space\n"
				+ "gui CreateLocation\nclick KeyBlue\n" + At(0, 0) + "key RightArrow\nkey F10\nkey F12\nkey F7\nkey UpArrow\n"
				// the arrows move it on the map whatever its turn; Shift picks the key as it is now; free elements move by 0.2
				+ "hold LeftShift\n" + At(1, 1) + "release LeftShift\n" + At(3, 0) + "key Space\nclick CaveDecor_m0\n" + At(2.5, 2.5) + "key RightArrow\n"
				+ "key Space\nclick DoorQuets\n" + At(4, 0) + "key Space\nfield x\nfield 5\ngui Save 4\nquit\n");
			Assert.Contains("Некорректное значение NumLevelMatch3", output);
			var saved = Location(s, "4");
			Assert.Equal("KeyBlue@1,1 r90 s-1.05 KeyBlue@3,0 r90 s-1.05 CaveDecor_m0@2.7,2.5 r0 s1 DoorQuets@4,0 r0 s1",
				string.Join(" ", saved.Select(e => e.Name + "@" + Math.Round(e.PositionX, 2) + "," + e.PositionY + " r" + Math.Round(e.LocalEulerZ) + " s" + Math.Round(e.ScaleX, 2))));
			Assert.Equal(5, saved[3].NumberMatch3Location);
		}
	}

	[Fact]
	public void NewLocationsTakeTheNextNumberAndKeepStepsAndAtMostThreeTasks()
	{
		using (var s = new Session())
		{
			var folder = Path.Combine(Assets(s), "StreamingAssets/Locations/");
			File.Copy(folder + "Location3.dat", folder + "Location7_1.dat");
			string tasks = "gui ShowTask\n";
			for (int row = 0; row < 5; row++)
				tasks += "mouse 1090 " + (620 - 30 * row) + "\ndown 0\nup 0\n";
			var output = Run(s, Editor + "gui CreateLocation\ngui >>\ngui >\ngui <\n" + tasks + "mouse 1090 620\ndown 0\nup 0\n"
				+ "gui ShowTask\ngui CloneLocation\ngui LoadLocation:\nshow\nwait 0.02\nshow\nquit\n");
			Assert.Contains("недопустимо более трех заданий", output);
			Assert.Contains("gui button \"Save 9\"", output);
			Assert.Contains("gui button \"Location3\"\ngui button \"Location7_1\"\ngui button \"Location8\"\n", output);
			var saved = Read<LocationEntity>(s, "Locations/Location8.dat");
			Assert.Equal(30, saved.CountSteps);
			Assert.Equal("BlockerCave:2 Debry1:1 DoorQuets:1", string.Join(" ", saved.GlobalTask.Where(t => t.Value > 0).Select(t => t.Key + ":" + t.Value)));
		}
	}

	[Fact]
	public void Match3EditorMakesALevelThatLoadsAsMade()
	{
		using (var s = new Session())
		{
			Run(s, "wait 0.2\ngui Create\ngui UnderlayMode  False\nclick Blue\n" + At(0, 0) + "click Prison\n" + At(0, 0) + "hold D\nwait 0.1\nrelease D\nclick Underlay\n" + At(0, 0)
				+ "gui Save 4\ngui Load 2\ngui Load 4\ngui Save 4\nquit\n", Match3EditorScene.Name);
			var level = Levels(s).Single(l => l.NumLevel == 4);
			Assert.Equal("Blue@0,0P None@2,0U", Cells(level));
			Assert.True(level.UnderlayMode);
		}
	}

	[Fact]
	public void UnderlayAndPrisonStackOnATileAndNothingOnAnEmptyWall()
	{
		using (var s = new Session())
		{
			Run(s, "wait 0.2\ngui Create\nclick Blue\n" + At(0, 0) + "click Red\n" + At(0, 0) + "click Underlay\n" + At(0, 0) + At(0, 0) + "click Prison\n" + At(0, 0)
				+ "click EmptyWall\n" + At(1, 0) + "click Underlay\n" + At(1, 0)
				// the right button takes the prison off; Shift picks the tile under the mouse
				+ At(0, 0, 1) + "mouse 640 360\nhold LeftShift\nrelease LeftShift\n" + At(2, 0) + "gui Save 4\nquit\n", Match3EditorScene.Name);
			Assert.Equal("Blue@0,0U EmptyWall@1,0 Blue@2,0", Cells(Levels(s).Single(l => l.NumLevel == 4)));
		}
	}

	[Fact]
	public void LevelsAreNumberedFromTwoAndACloneTakesTheScene()
	{
		using (var s = new Session())
		{
			// With no level file yet the editor starts on a new level.
			File.Delete(Path.Combine(Assets(s), "StreamingAssets/BribefenAssets/Match3/Match3.dat"));
			var output = Run(s, "wait 0.2\nclick Blue\n" + At(0, 0) + "gui Save 2\ngui Create\ngui Create\ngui Delete\ngui UnderlayMode  False\ngui Clone\nwait 0.02\nshow\nquit\n", Match3EditorScene.Name);
			Assert.Contains("gui button \"Save 4\"", output);
			var levels = Levels(s);
			Assert.Equal("2 3 4", string.Join(" ", levels.Select(l => l.NumLevel)));
			Assert.Equal("Blue@0,0", Cells(levels[2]));
			Assert.True(levels[2].UnderlayMode);
		}
	}
}
