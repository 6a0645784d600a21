/*
 * Level-end window that turns the player's score into gold. PressFinishLevel starts Calculate,
 * which drains the score frame by frame. It then launches coin icons toward the money counter in
 * batches, waits until TileManager reports no delayed objects, and ends the location.
 * PressContinueLevel instead sends the hero back and closes the window; it is blocked once
 * conversion has started.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class FinishLevelWindow : MonoBehaviour {

	[HideInInspector]
	public Text tmScore;	
	[HideInInspector]
	public Text tmGold;
	[HideInInspector]
	public Text tmLevel;

	/// <summary>
	/// Set when conversion starts and reset by Init; it blocks a second finish and blocks
	/// continuing.
	/// </summary>
	bool OnFinishLevel = false;

	/// <summary>
	/// Gold earned but not yet sent as flying icons; the label shows it truncated to an int.
	/// </summary>
	float CountGold = 0;

	public void PressFinishLevel() {
		SoundManager.StartSound(3);
		if (!OnFinishLevel){
			OnFinishLevel=true;
			StartCoroutine(Calculate());
		}
	}

	private IEnumerator Calculate() {
		SoundManager.StartSound( 58, true );
		float ExChange = 0.33f;
		int countSteeps = 300;
		// The score drains in about 300 steps, each at least 30 points, at 0.33 gold per point.
		// For example, a score of 100 gives a step of 30 and 3 steps, leaves 10 after the loop,
		// and that remainder rounds to 3 gold, for about 32.7 in total.
		int StepScore = PlayerManager.Instance.PlayerData.Score / countSteeps; 
		if( StepScore < 30 ) {
			StepScore = 30;
			countSteeps = PlayerManager.Instance.PlayerData.Score / 30;
		}
		float StepGold = StepScore * ExChange;

		while( PlayerManager.Instance.PlayerData.Score-StepScore>=0) {
			yield return null;
			PlayerManager.Instance.PlayerData.Score-=StepScore;
			CountGold+=StepGold;
			UpdateScoreAndGoldLabels();
		}

		SoundManager.StopSound( 58 );
		CountGold += (int)Math.Round( ( PlayerManager.Instance.PlayerData.Score * ExChange ), MidpointRounding.ToEven );
		PlayerManager.Instance.PlayerData.Score = 0;
		UpdateScoreAndGoldLabels();

		// Gold per coin icon is StepScore * countSteeps / 15, with a minimum of 50. In the example
		// above, 6 rises to 50, so a single icon carries 32.
		int GoldInIco = StepScore * countSteeps / 15;
		if( GoldInIco < 50 ) {
			GoldInIco = 50;
		}
		while( CountGold > 0 ) {
			if( CountGold >= (float)GoldInIco ) {
				CreateFlyIco( GoldInIco );
				CountGold -= GoldInIco;
			}
			else {
				CreateFlyIco( (int)CountGold );
				CountGold = 0;
			}
			yield return new WaitForSeconds( 0.5f );
			UpdateScoreAndGoldLabels();			
		}
		StartCoroutine(StopRunDisable());
	}

	void CreateFlyIco( int count ) {
		// Clones the IcoCoin child as a template and flies the copy to a point offset from the
		// money counter, carrying count as Money.
		Transform tr = transform.Find("IcoCoin");
		GameObject newgo = (GameObject)GameObject.Instantiate(tr.gameObject); 
		newgo.transform.SetParent(transform);
		newgo.transform.position = tr.position;
		newgo.transform.localScale = tr.localScale;
		newgo.SetActive( true );
		Vector3 EndFly = CommonElement.Instance.Count_Money.transform.position;
		EndFly.y -= 25f;
		EndFly.x -= 60f;
		FlyKey fk = newgo.AddComponent<FlyKey>();
		fk.Init(EndFly, 2.5f, false, CommonElement.Instance.ResourceOperation, true, ResourceType.Money, count, null, true, true );
	}

	IEnumerator StopRunDisable() {
		while( TileManager.Instance.CountDelayObjects>0 ) {
			yield return new WaitForSeconds( 0.5f );
		}
		EndLocation();
	}

	void EndLocation() {
		if( Pokemon.Instance!=null ){
			PlayerManager.Instance.PlayerData.AddAnimal(Pokemon.Instance.name);
			CityManager.Instance.CreateAnimal(Pokemon.Instance.name, false);
		}
		LocationManager.Instance.HeroInCurLocation = false;
		HeroController.Instance.EndLocation( null );
		Close();
	}

	public void PressContinueLevel() {
		SoundManager.StartSound(3);
		if(!OnFinishLevel){
			HeroController.Instance.GoBack();
			HeroController.Instance.StopRun= false;
			Close();
		}
	}

	internal void Init( bool active ) {
		OnFinishLevel = false;
		if( active ) {
			this.CountGold = 0;
			tmLevel.text = LocationManager.Instance.NumLocation;
			UpdateScoreAndGoldLabels();
			gameObject.SetActive(true);
		}
		else {
			Close();
		}
	}

	private void UpdateScoreAndGoldLabels() {
		tmScore.text = PlayerManager.Instance.PlayerData.Score.ToString();
		tmGold.text = ((int)CountGold).ToString();
	}
	
	private void Close() {
		this.gameObject.SetActive(false);
	}	
}
