/*
 * Keeps a stack of open menus in MenuOpened, and each MenuType indexes its object in MenuElements.
 * Show pushes or removes a type and toggles its object, and isActiveWindow lets only the top menu
 * react.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : BrameroBehaviour<MainMenu> {

	public GameObject[] MenuElements;
	public GameObject ButtonMenu;
	public List<MenuType> MenuOpened = new List<MenuType>(); 

	void OnEnable () {
		// The loop starts at 1, so element 0 keeps its current state.
		for( int i = 1; i < MenuElements.Length; i++ ) {
			MenuElements[i].SetActive(false);
		}
	}

	public void Show( MenuType type,bool state, bool needSound = true ) {
		if( state ) {
			MenuOpened.Add( type );
		}
		else {
			// Closing any menu except the top one logs an error, but the type is still removed.
			if( MenuOpened.Count<1 || MenuOpened[MenuOpened.Count-1]!= type){
				Debug.LogError("закрылось меню к которому не должно быть доступа " + type );
			}
			MenuOpened.Remove( type );
		}

		if( type != MenuType.Main ){
			if( needSound ) {
				SoundManager.StartSound( 2 );
			}
		}
		else {
			UpdateInGameButtons( state );
		}

		if( type == MenuType.Options ) {
			if( state ) {
				// The game is paused while the options menu is open.
				Time.timeScale = 0;
			}
			else {
				Time.timeScale = 1;
			}
		}
		MenuElements[(int)type].SetActive( state );
	}

	public void UpdateInGameButtons( bool state ) {
		if( state ) {
			ButtonMenu.SetActive( false ); 
			CommonElement.Instance.Hide();
		}
		else {
			ButtonMenu.SetActive( true );
			CommonElement.Instance.Show();
		}
	}

	internal bool isActiveWindow( MenuType type ) {
		// Compares the type with the last entry, which is the most recently opened menu.
		bool isActiveWindow = type == MenuOpened[MenuOpened.Count - 1];
		if (!isActiveWindow)
		{
			string sa = string.Empty;
			for( int i = 0; i < MenuOpened.Count;i++ ){
				sa+=MenuOpened[i] + " ";
			}
			Debug.LogWarning( "не даю доступ к окну " + type + " , так как не оно является активным: " + sa);
		}
		return isActiveWindow;
	}

	public void PressShowMenu() {
		Show( MenuType.Options, true );		
	}
}
