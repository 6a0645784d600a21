/*
 * Game-over window: its end button is hidden each time the window opens and appears after a
 * two-second delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FinishGameWin : MonoBehaviour {
	
	public GameObject btnTheEnd;

	void OnEnable () {
		btnTheEnd.SetActive( false );
		StartCoroutine( BtnShow() );
	}

	void Start () {
		btnTheEnd.SetActive( false );
	}

	private IEnumerator BtnShow() {
		yield return new WaitForSeconds( 2f );
		btnTheEnd.SetActive( true );
	}

	// Update is called once per frame
	void Update () {
	
	}

}
