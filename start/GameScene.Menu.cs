/*
 * Builds the main menu under Canvas as an array of seven windows, each stored at the index of its
 * MenuType. Each window is a UI object carrying its script, and the script is added first because
 * its buttons are wired to its Press and change methods. Only Main starts active; the other
 * windows are created hidden and the finished array goes to MainMenu.MenuElements. The file then
 * adds the Menu button and the CommonElement money and essence counters, which BuildMatch3 later
 * reaches through Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The main menu and its windows, in MenuType order, with the buttons wired as the scene did.</summary>
public static partial class GameScene
{
	static void BuildMenu()
	{
		var menu = Kit.Ui("MainMenu", Canvas);
		// Seven windows are assigned below, each at (int) of its MenuType. A MenuType value of 7
		// or more would throw an IndexOutOfRangeException here.
		var windows = new GameObject[7];

		var main = windows[(int)MenuType.Main] = Kit.Ui("Main", menu.transform);
		var mainScript = Kit.Add<Main>(main, m => m.tmPlayerName = Kit.Label("tmPlayerName", main.transform));
		Kit.Btn("Play", main.transform, mainScript.PressPlay);
		Kit.Btn("Profiles", main.transform, mainScript.PressProfiles);
		Kit.Btn("Credits", main.transform, mainScript.PressCredits);
		Kit.Btn("Options", main.transform, mainScript.PressOptions);
		Kit.Btn("Exit", main.transform, mainScript.PressExit);

		var profile = windows[(int)MenuType.Profile] = Kit.Ui("Profile", menu.transform, false);
		// NameProfiles is sized in the init callback, before the loop below fills slots 0 to 6.
		var profiles = Kit.Add<Profiles>(profile, p => p.NameProfiles = new Text[7]);
		// presses[i] goes to button "Profile" plus (i + 1); for example, i = 0 wires Profile1 to
		// PressProfile1, and its Name label goes into NameProfiles[0].
		var presses = new UnityEngine.Events.UnityAction[] { profiles.PressProfile1, profiles.PressProfile2, profiles.PressProfile3, profiles.PressProfile4, profiles.PressProfile5, profiles.PressProfile6, profiles.PressProfile7 };
		for (int i = 0; i < 7; i++)
		{
			var slot = Kit.Btn("Profile" + (i + 1), profile.transform, presses[i]);
			profiles.NameProfiles[i] = Kit.Label("Name", slot.transform);
		}
		Kit.Btn("Create", profile.transform, profiles.PressCreate);
		Kit.Btn("Delete", profile.transform, profiles.PressDelete);
		Kit.Btn("ProfilesOk", profile.transform, profiles.PressExit);
		Kit.Label("Title", profile.transform).gameObject.AddComponent<UpdateText>().Number = 300;

		var options = windows[(int)MenuType.Options] = Kit.Ui("Options", menu.transform, false);
		var optionsScript = Kit.Add<Options>(options);
		// Kit.Slide drops the slider's float, so OnMusicChanged and OnSoundChnged are called with
		// no arguments on every change.
		optionsScript.MusicSlider = Kit.Slide("MusicSlider", options.transform, optionsScript.OnMusicChanged);
		optionsScript.SoundSlider = Kit.Slide("SoundSlider", options.transform, optionsScript.OnSoundChnged);
		// The Image that Kit.Btn made as the button's target graphic is the one stored as the
		// icon.
		optionsScript.CursorIco = Kit.Btn("Cursor", options.transform, optionsScript.PressCursorButton).GetComponent<Image>();
		optionsScript.FullScreenIco = Kit.Btn("FullScreen", options.transform, optionsScript.PressFullScreenButton).GetComponent<Image>();
		Kit.Btn("OptionsClose", options.transform, optionsScript.PressExit);
		Kit.Btn("OptionsMainMenu", options.transform, optionsScript.PressMainMenu);

		var question = windows[(int)MenuType.Question] = Kit.Ui("Question", menu.transform, false);
		var questionScript = Kit.Add<Question>(question, q => q.tmMessage = Kit.Label("tmMessage", question.transform));
		Kit.Btn("QuestionOk", question.transform, questionScript.PressOk);
		Kit.Btn("QuestionNo", question.transform, questionScript.PressNo);

		var enter = windows[(int)MenuType.EnterName] = Kit.Ui("EnterName", menu.transform, false);
		// The InputField sits on its own NameField child, and that child is what EnterName
		// receives as mainInputField.
		var field = Kit.Ui("NameField", enter.transform).AddComponent<InputField>();
		var enterScript = Kit.Add<EnterName>(enter, e => e.mainInputField = field);
		// Each edit of the text calls UpdateName, and the new string is ignored.
		field.onValueChanged.AddListener(s => enterScript.UpdateName());
		Kit.Btn("NameOk", enter.transform, enterScript.PressOk);
		Kit.Btn("NameCancel", enter.transform, enterScript.PressCancel);

		var attention = windows[(int)MenuType.Attention] = Kit.Ui("Attention", menu.transform, false);
		var attentionScript = Kit.Add<Attention>(attention, a => a.tmMessage = Kit.Label("tmMessage", attention.transform));
		Kit.Btn("AttentionOk", attention.transform, attentionScript.PressOk);

		var credits = windows[(int)MenuType.Credits] = Kit.Ui("Credits", menu.transform, false);
		var creditsScript = Kit.Add<Credits>(credits);
		Kit.Label("Text", credits.transform).gameObject.AddComponent<UpdateText>().Number = 301;
		Kit.Btn("CreditsClose", credits.transform, creditsScript.PressExit);

		// MenuElements is handed over only after all seven slots are filled.
		var mainMenu = Kit.Add<MainMenu>(menu, m => m.MenuElements = windows);
		// The Menu button hangs directly under Canvas and starts hidden.
		mainMenu.ButtonMenu = Kit.Btn("Menu", Canvas, mainMenu.PressShowMenu, false).gameObject;

		var common = Kit.Ui("CommonElement", Canvas);
		// Both counters start hidden, and each has a label child reading "0".
		Kit.Add<CommonElement>(common, c =>
		{
			c.Count_Money = Kit.Img("Count_Money", common.transform, false).transform;
			c.Money = Kit.Label("Money", c.Count_Money, "0");
			c.Count_Essence = Kit.Img("Count_Essence", common.transform, false).transform;
			c.Essence = Kit.Label("Essence", c.Count_Essence, "0");
		});
	}
}
