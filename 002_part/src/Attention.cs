/*
 * Shows a message window: Init sets its text, and PressOk closes it only when it is the top menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Attention : BrameroBehaviour<Attention> {

	public Text tmMessage;
	MenuType type = MenuType.Attention;
	#region Unity Standard
	void Start () {
	
	}
	#endregion

	// Init by message
	public void Init ( string message ) {
		tmMessage.text = message;
	}

	public void PressOk () {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			MainMenu.Instance.Show( type, false );
		}
	}

	
}
