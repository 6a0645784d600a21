/*
 * Each test drives the start through a Session, which feeds it newline-separated commands and
 * returns what it printed, then checks that text, the save folder or the prefs file. Every test
 * makes its own Session, so it starts with empty folders. Tests that call Run twice on one Session
 * rely on the first run leaving a profile or prefs behind for the second. NewProfile is the shared
 * prefix that creates the profile Ann.
 */
using System.IO;
using Xunit;

/// <summary>Jobs 1 to 4: the start, profiles, options, credits and exit.</summary>
public class MenuTests
{
	/// <summary>
	/// Ann must match the folder and file names that later tests check, such as the Ann folder and
	/// ProgressAnn.dat.
	/// </summary>
	const string NewProfile = "wait 12\ntype NameField Ann\nclick NameOk\n";

	[Fact]
	public void SplashesFadeInTurnThenTheMenuShowsTheLastProfile()
	{
		using (var s = new Session())
		{
			// No profile exists yet, so this first run must print the name field and the profiles
			// dialog's OK button.
			var first = s.Run("show\n" + NewProfile + "click ProfilesOk\nquit\n");
			Assert.Contains("button ProfilesOk", first);
			Assert.Contains("field NameField", first);
			// The three shows come at 1, 2.5 and 12.5 seconds. The profile saved by the first run
			// should then skip the profiles dialog.
			var output = s.Run("wait 1\nshow\ndown 0\nup 0\nwait 1.5\nshow\nwait 10\nshow\nquit\n");
			// Requiring firstImage > 0 also requires some output before the first image, and the
			// second image must come after it.
			int firstImage = output.IndexOf("Image: 64x36"), secondImage = output.IndexOf("Image: 80x45");
			Assert.True(firstImage > 0 && secondImage > firstImage, output);
			// Everything before the last Play button, trimmed, must end with Ann's name, so the
			// name is printed right before that button.
			Assert.EndsWith("tmPlayerName: Ann", output.Substring(0, output.LastIndexOf("button Play")).TrimEnd());
			Assert.DoesNotContain("button ProfilesOk", output);
		}
	}

	[Fact]
	public void ATextFileWithABadEntryGivesWayToTheEnglishOne()
	{
		using (var s = new Session())
		{
			string texts = Path.Combine(EditorTests.Assets(s), "StreamingAssets/Localization/Helps.xml");
			string english = Path.Combine(EditorTests.Assets(s), "StreamingAssets/AmegamiAssets/LocResources/Helps-EN.xml");
			Directory.CreateDirectory(Path.GetDirectoryName(english));
			File.Copy(texts, english);
			// Only the Localization copy gets the extra tx13 entry. The copy under LocResources
			// keeps the unchanged text.
			File.WriteAllText(texts, File.ReadAllText(texts).Replace("</Localization>", "<tx13>Again</tx13>\n</Localization>"));
			var output = EditorTests.Run(s, "wait 12\nshow\nquit\n");
			Assert.Contains("Profile1/Name: Empty", output);
		}
	}

	[Fact]
	public void ProfilesAreCreatedSelectedAndDeleted()
	{
		using (var s = new Session())
		{
			// The typed name B o-b! is saved as Bob, which the folder check below bears out.
			var output = s.Run(NewProfile + "click Create\ntype NameField B o-b!\nclick NameOk\nwait 0.5\nclick Profile1\nclick Profile1\nshow\n"
				+ "wait 0.5\nclick Profiles\nwait 0.5\nclick Delete\nclick QuestionOk\nshow\nquit\n");
			Assert.Contains("tmPlayerName: Ann", output);
			Assert.True(File.Exists(Path.Combine(s.SaveFolder, "Bob", "ProgressBob.dat")));
			Assert.False(Directory.Exists(Path.Combine(s.SaveFolder, "Ann")));
		}
	}

	[Fact]
	public void OptionsPauseTheGameAndStoreTheirChoices()
	{
		using (var s = new Session())
		{
			var output = s.Run(NewProfile + "click ProfilesOk\nclick Play\nwait 9\nclick Menu\nshow\ntype MusicSlider 0.5\ntype SoundSlider 0.25\nup 0\n"
				+ "click Cursor\nhold LeftAlt\nkey Return\nrelease LeftAlt\nclick OptionsMainMenu\nwait 1\nshow\nquit\n");
			Assert.Contains("time scale 0", output);
			// Exactly one time scale line means the pause is reported only once.
			Assert.Equal(1, Count(output, "time scale"));
			var menu = output.Substring(output.LastIndexOf("> show"));
			Assert.Contains("tmPlayerName: Ann", menu);
			Assert.DoesNotContain("button Menu", menu);
			var prefs = File.ReadAllText(s.PrefsFile);
			Assert.Contains("Music\tf:0.5", prefs);
			Assert.Contains("Sound\tf:0.25", prefs);
			Assert.Contains("Cursor\ti:0", prefs);
			// Clicking Cursor and pressing Alt with Return each store 0.
			Assert.Contains("FullScreen\ti:0", prefs);
		}
	}

	[Fact]
	public void CreditsOpenAndCloseAndExitAsksBeforeQuitting()
	{
		using (var s = new Session())
		{
			var output = s.Run(NewProfile + "click ProfilesOk\nclick Credits\nshow\nclick CreditsClose\nclick Exit\nshow\nclick QuestionNo\nshow\n"
				+ "click Exit\nclick QuestionOk\nshow\n");
			Assert.Contains("Credits/Text: Credits", output);
			Assert.Contains("Question/tmMessage: Do you really want to exit?", output);
			var afterNo = output.Substring(output.IndexOf("> click QuestionNo"));
			Assert.DoesNotContain("Credits/Text", afterNo);
			Assert.Contains("button Play", afterNo);
			// No show may follow the confirmed exit, because the process ends before it reaches
			// that command.
			Assert.DoesNotContain("> show", output.Substring(output.IndexOf("> click QuestionOk")));
		}
	}

	[Fact]
	public void BadNamesAndAFullListEachGiveTheirAttention()
	{
		using (var s = new Session())
		{
			var output = s.Run(NewProfile + "click Create\ntype NameField Ann\nclick NameOk\nshow\nclick AttentionOk\ntype NameField !?\nclick NameOk\nshow\nquit\n");
			Assert.Contains("Attention/tmMessage: A profile with this name already exists.", output);
			Assert.Contains("Attention/tmMessage: Please enter a name.", output);
			// P2 to P7 add six folders, which with Ann fill the list.
			for (int i = 2; i <= 7; i++) Directory.CreateDirectory(Path.Combine(s.SaveFolder, "P" + i));
			output = s.Run("wait 12\nclick Profiles\nclick Create\nshow\nquit\n");
			Assert.Contains("Attention/tmMessage: There is no free place for a new profile.", output);
		}
	}

	[Fact]
	public void DeleteNeedsConfirmationAndSlowClicksOnlySelect()
	{
		using (var s = new Session())
		{
			s.Run(NewProfile + "quit\n");
			var output = s.Run("wait 12\nclick Profiles\nwait 0.5\nclick Profile1\nwait 0.5\nclick Profile1\nshow\nclick Delete\nclick QuestionNo\nquit\n");
			// Clicks 0.5 seconds apart only select, so the profiles dialog stays open.
			Assert.Contains("button ProfilesOk", output.Substring(output.LastIndexOf("> show")));
			Assert.True(Directory.Exists(Path.Combine(s.SaveFolder, "Ann")));
		}
	}

	static int Count(string text, string part)
	{
		int n = 0;
		// The search restarts at i + 1, so overlapping matches count too. For example, "aaa" holds
		// "aa" twice.
		for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
		return n;
	}
}
