/*
 * Routes in-game window requests. UpdateWindow opens or closes windows by WindowType and plays
 * sounds; some windows change at once and others change after GuiOptions.delayOpenWindow through
 * InitRoutine. UpdateGameState swaps the cave and city panels, and the button handlers forward to
 * the managers or to UpdateWindow.
 */
using UnityEngine;
using System.Collections;


public class GUI_main : BrameroBehaviour<GUI_main> {
	
	public FinishLevelWindow finish_Level_win;
	public GameObject Finish_game_win;
	public GameObject Trade;

	public GameObject QuestFinished;
	public GameObject Help;
	
	public GameObject CavePanelObj;
	public GameObject CityPanelObj;

	public Texture2D CursorTexture;

	public void PressHelpWindow() {		
		UpdateWindow( WindowType.Help, true );
	}	

	public void UpdateWindow( WindowType type, bool show ) {
		// The quest banner plays its own sound when shown, so the generic window sound is skipped
		// for it.
		if(type!=WindowType.QuestFinished){
			SoundManager.StartSound(2);
		}
		switch( type ) {
		// Help and level-end windows are only opened here; passing show as false does nothing for
		// them.
		case WindowType.Help: {
				if( show ) {
					SoundManager.StartSound( 59 );
					Help.GetComponent<WindowRun>().Init(null);
				}
				break;
			}
		case WindowType.Finishlevel: {
				if( show ) {
					SoundManager.StartSound( 59 );
					finish_Level_win.GetComponent<WindowRun>().Init(null);
					finish_Level_win.Init( true );
				}
				break;
			}
		case WindowType.FinishGame: {
				// Game end calls UpdateInGameButtons(true) even when hiding, then toggles the
				// window after the delay.
				MainMenu.Instance.UpdateInGameButtons(true);
				StartCoroutine(InitRoutine(Finish_game_win, show ));
				break;
			}		
		case WindowType.Trade: {				
				StartCoroutine( InitRoutine( this.Trade.gameObject, show ) );				
				break;
			}		
		case WindowType.QuestFinished: {
				if(show){
					QuestFinished.SetActive(false);//require for animation
					QuestFinished.SetActive(true);
					StartCoroutine(CloseQuestFinished());
					SoundManager.StartSound(5);
				}
				else
					QuestFinished.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Hides the banner two seconds after it was shown.
	/// </summary>
	IEnumerator CloseQuestFinished(){
		yield return new WaitForSeconds(2);
		UpdateWindow( WindowType.QuestFinished, false);
	}

	public void PressCollect() {
		EssenceManager.Instance.Collect();
	}

	public void PressTrade() {
		SoundManager.StartSound(3);
		GUI_main.Instance.UpdateWindow( WindowType.Trade, true );	
	}

	public void PressPlay() {
		// The press is ignored while the city panel reports its play button as inactive.
		if( CityPanel.Instance.ButtonPlayIsActive ) {
			SoundManager.StartSound(3);
			QuestManager.Instance.CaveEnter();
		}
	}

	public void PressTheEnd() {
		MainMenu.Instance.Show( MenuType.Main, true );
		this.Finish_game_win.SetActive( false );
	}

	/// <summary>
	/// Waits delayOpenWindow seconds (3 by default) before setting the object's active state.
	/// </summary>
	private IEnumerator InitRoutine( GameObject go, bool state ){
		yield return new WaitForSeconds( GuiOptions.Instance.delayOpenWindow );
		go.SetActive( state );
	}

	private IEnumerator InitRoutine( FinishLevelWindow scr ){
		yield return new WaitForSeconds( GuiOptions.Instance.delayOpenWindow );
		scr.Init( true );
	}
	
	internal void UpdateGameState( GameState state ) {
		// Any other game state leaves both panels unchanged.
		switch( state ) {
			case GameState.City: {
				CavePanelObj.SetActive(false);
				CityPanelObj.SetActive(true);
				break;
			}
			case GameState.Cave: {
				CavePanelObj.SetActive(true);
				CityPanelObj.SetActive(false);
				break;
			}
		}
	}
}
