/*
 * Credits window: PressExit plays a click and closes it only when it is the top menu.
 */
using UnityEngine;

public class Credits : BrameroBehaviour<Credits> {

	MenuType type = MenuType.Credits;

	public void PressExit () {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			SoundManager.StartSound(3);
			MainMenu.Instance.Show( MenuType.Credits, false );
		}
	}

}
