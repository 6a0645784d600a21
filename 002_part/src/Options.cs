/*
 * Options window: on enable it applies the saved cursor and fullscreen settings and loads the
 * volume sliders. The static UpdateCursor and UpdateScreen toggle those settings, save them in
 * PlayerPrefs, and change the window's icons only when an Options instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : BrameroBehaviour<Options> {

	public Slider MusicSlider;
	public Slider SoundSlider;

	/// <summary>
	/// Set by a slider change and cleared on mouse release, so one preview sound plays per drag.
	/// </summary>
	bool ch;
	#region Unity Standard

	public Image CursorIco;
	public Image FullScreenIco;



	void OnEnable() {
		// load = true applies the stored values without toggling them.
		UpdateCursor( true );
		UpdateScreen( true );
		MusicSlider.value = SoundManager.Music;
		SoundSlider.value = SoundManager.Sound; 
	}

	#endregion

	public void PressExit() {
		SoundManager.StartSound(3);
		MainMenu.Instance.Show( MenuType.Options, false );
	}

	public void PressMainMenu() {
		// Closing options first restores the time scale to 1; the player is then saved before the
		// scene reloads.
		PressExit();
		PlayerManager.Instance.Save();
		Application.LoadLevel( Application.loadedLevelName );
		if(SplashManager.Instance!=null){
			SplashManager.Instance.Hide();
		}
		MainMenu.Instance.Show( MenuType.Main,true );
	}

	void Update() {
		if( Input.GetMouseButtonUp( 0 ) ) {
			if( ch ) {
				SoundManager.StartSound( 60 );
				ch = false;
			}
		}
	}


	public void PressCursorButton() {		
		SoundManager.StartSound(3);
		UpdateCursor();
	}

	public void PressFullScreenButton() {
		SoundManager.StartSound(3);
		UpdateScreen();
	}
	
	public void OnSoundChnged() {
		ch = true;
		SoundManager.Sound=SoundSlider.value;
	}
	
	public void OnMusicChanged() {
		ch = true;
		SoundManager.Music = MusicSlider.value;
	}

	public static void UpdateCursor( bool load = false ) {
		// A missing key defaults to 1, meaning the cursor is on; each call without load flips the
		// stored value and writes it back.
		bool cursor = PlayerPrefs.GetInt( "Cursor" ,1 )==1;
		if( !load ) {
			cursor = !cursor;
		}
		if( cursor ) {
			Cursor.SetCursor( GUI_main.Instance.CursorTexture, new Vector2( 0, 0 ), CursorMode.Auto );
			if( Options.Instance != null ) {
				Color temp = Options.Instance.CursorIco.color;
				// The icon's alpha shows the current state: nonzero when the custom cursor is on
				// and 0 when it is off.
				temp.a = 100;
				Options.Instance.CursorIco.color = temp;
			}
		}
		else {
			Cursor.SetCursor( null, new Vector2( 0, 0 ), CursorMode.Auto );
			if( Options.Instance != null ) {
				Color temp = Options.Instance.CursorIco.color;
				temp.a = 0;
				Options.Instance.CursorIco.color = temp;
			}
		}
		PlayerPrefs.SetInt( "Cursor", cursor ? 1 : 0 );
	}

	public static void UpdateScreen( bool load = false ){
		bool screen = PlayerPrefs.GetInt( "FullScreen",1 )==1;
		if( !load )
			screen = !screen;
		// True - full screen; False - windowed mode 
		
		if( screen ) {
			float ratio = (float)ScreenManager.WindowedModeResolution.width;
			Screen.fullScreen = screen;
			// The screen size is recorded only once, while ScreenX is still -1.
			if( screen && ScreenManager.ScreenX == -1 ) {
                ScreenManager.ScreenX = Screen.currentResolution.width;
                ScreenManager.ScreenY = Screen.currentResolution.height;
            }            
            if( Options.Instance!=null ){
				Color temp = Options.Instance.FullScreenIco.color;
				temp.a = 100;
				Options.Instance.FullScreenIco.color = temp;
			}
		}
		else {			
			// Windowed mode uses the fixed WindowedModeResolution size.
			Screen.SetResolution( ScreenManager.WindowedModeResolution.width, ScreenManager.WindowedModeResolution.height, false );
			if( Options.Instance!=null ){
				Color temp = Options.Instance.FullScreenIco.color;
				temp.a = 0;
				Options.Instance.FullScreenIco.color = temp;
			}
		}
		PlayerPrefs.SetInt( "FullScreen", screen ? 1 : 0 );
	}
}
