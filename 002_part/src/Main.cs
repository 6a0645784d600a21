/*
 * Main menu start screen. Start picks the last used profile, falls back to the first profile
 * folder on disk, and opens name entry when no profile exists. The press handlers act only while
 * this window's menu type is on top of MainMenu's stack and no splash screen instance exists; they
 * then open the matching menu.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using System.IO;

public class Main : BrameroBehaviour<Main>  {

	MenuType type;
	public Text tmPlayerName;

	#region Unity Standard

	void Start () {
		string lastProfile = PlayerPrefs.GetString( "LastPlayerName", string.Empty );
		DirectoryInfo dir = new DirectoryInfo( LocationManager.Instance.GetPathSaveLocation() );
		var list = new List<string>();
		// Each subfolder of the save location counts as one profile name.
		foreach( var subdir in dir.GetDirectories() ) {
			list.Add( subdir.Name );
		}
		// A saved name with no matching folder falls back to the first folder found, which is then
		// stored; with no folders the name stays empty.
		if( !list.Contains( lastProfile ) ) {
			if( list.Count > 0 ) {
				lastProfile = list[0];
				PlayerPrefs.SetString( "LastPlayerName", lastProfile );
			}
			else {
				lastProfile = string.Empty;
			}

		}

		MainMenu.Instance.Show( MenuType.Main, true, false );
		tmPlayerName.text = lastProfile;
		// Profile is pushed and then EnterName, so EnterName ends up on top of the stack and gets
		// input first.
		if( lastProfile == string.Empty ) {
			MainMenu.Instance.Show( MenuType.Profile, true, false );
			MainMenu.Instance.Show( MenuType.EnterName, true, false );
		}
	}
	#endregion

	public void UpdatePlayerName( string newName ) {
		tmPlayerName.text =	newName;
		PlayerPrefs.SetString( "LastPlayerName",  newName );
		PlayerOptions.Instance.playerName = newName;
	}

	public void Hide() {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			if(SplashManager.Instance==null)
				MainMenu.Instance.Show( MenuType.Main, false );
		}
	}

	public void PressPlay() {		
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			if(SplashManager.Instance==null){
				PlayerOptions.Instance.playerName = tmPlayerName.text;
				SoundManager.StartSound(3);
				Loader.Instance.InitProfile();
				Hide();	
			}
		}
	}

	public void PressProfiles() {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			if(SplashManager.Instance==null){
				SoundManager.StartSound(3);
				MainMenu.Instance.Show( MenuType.Profile, true );
			}
		}
	}

	public void PressCredits() {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			if(SplashManager.Instance==null){
				SoundManager.StartSound(3);
				MainMenu.Instance.Show( MenuType.Credits, true );
			}
		}
	}

	public void PressOptions() {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			if(SplashManager.Instance==null){
				SoundManager.StartSound(3);
				MainMenu.Instance.Show( MenuType.Options, true );
			}
		}
	}

	public void PressExit() {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			if(SplashManager.Instance==null){
				SoundManager.StartSound(3);
				MainMenu.Instance.Show( MenuType.Question, true );
				// Application.Quit is passed to the question window together with the localized
				// prompt.
				Question.Instance.Init( Localization.Instance.GetText( 231 ), Application.Quit, null );
			}
		}
	}
}
