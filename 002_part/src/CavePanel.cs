/*
 * Drives the cave-mode panel. Init finds child widgets by name under "par" and hides the panel;
 * the game then pushes counts, score and quest data into those widgets. Destroyed tiles add up
 * into picks, zoom presses animate the main camera between the CameraOptions limits, and quest
 * slots in arQuestСave are filled from task lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CavePanel : BrameroBehaviour<CavePanel> {


	[HideInInspector]public Sprite[] arIcoQuestСave;
	[HideInInspector]public QuetsСave[] arQuestСave;
	
	Slider PickSlider;
	Text tmPickCount;
	Text tmStepCount;
	[HideInInspector] public Transform SkillDragon;
	/// <summary>
	/// Tiles destroyed toward the next pick; UpdateCountTileDetroyed keeps it below
	/// CountTilesForPick by turning whole multiples into picks.
	/// </summary>
	[HideInInspector]int CurCountTilesDestroyed = 0;

	GameObject par;
	Text tmScore;
	[HideInInspector] public GameObject ZoomButton;
	[HideInInspector] public Text tmLevel;
	/// <summary>
	/// True while ChangeZoom runs, so later presses only flip MinZoom instead of starting a second
	/// coroutine.
	/// </summary>
	bool RunChangeZoom;
	public void UpdateLevelName(string Name) {
		tmLevel.text = Name==null?"Null":Name;
	}
	public void Init(){
		par = transform.Find("par").gameObject;
		RunChangeZoom=false;
		MinZoom=true;
		ZoomButtonActivated( false );
		// The camera starts zoomed in at the minimum size, matching MinZoom = true above.
		Camera.main.orthographicSize = CameraOptions.Instance.MinZoomCamera;

		PickSlider = par.transform.Find("PickSlider").GetComponent<Slider>();
		tmPickCount = PickSlider.transform.Find("lblPickCount").GetComponent<Text>();
		// The step counter label is optional, and UpdateTmStep skips it when it is absent.
		Transform t = par.transform.Find("tmStepCount");
		if( t !=null )
		tmStepCount = t.GetComponent<Text>();
		this.tmScore = par.transform.Find("tmScore").GetComponent<Text>();
		PointISlider =  this.par.transform.Find("TilePointISlider").GetComponent<Slider>();
		CurCountTilesDestroyed = 0;
		par.SetActive( false );
	}
	public void Show( bool show ) {
		par.SetActive( show );
	}

	public void ShowQuestСaveArrow( Vector3 offset, float speed = 1 , float duration = 0){
		for( int i=0;i<arQuestСave.Length;i++ ){
			arQuestСave[i].ShowArrow(offset, speed, duration );
		}
	}

	/// <summary>
	/// Each task with Value &gt;= 0 fills the first slot that is unnamed or named after the task's
	/// Key, and a task whose Value is 0 is set to -1 so later calls skip it. The method returns
	/// true if any slot was updated. With initOnly, slots from the match count up to index 2 are
	/// put to sleep; for example, two matches put slot 2 to sleep.
	/// </summary>
	public bool UpdateQuestСave( List<GlobalTask> task, bool initOnly = false ){
		bool showQuestCaveArrow = false;
		if( task != null ){
			int count = 0;// count QuestСave logo
			for( int i = 0; i < task.Count; i++ ) {

				if( task[i].Value >= 0) {
					for( int k = 0; k < arQuestСave.Length; k++ ) {
						if(string.IsNullOrEmpty(arQuestСave[k].Name) || arQuestСave[k].Name == task[i].Key) {
							count++;
							arQuestСave[k].UpdateData( task[i].Value,task[i].Key );
							if(task[i].Value==0){
								task[i].Value=-1;//inactive
							}
							break;
						}
					}
				}
			}
			if(count>0){
				showQuestCaveArrow=true;
			}
			if(initOnly){
				for( ;count<3; count++ ){
					arQuestСave[count].Sleep();
				}
			}
		}
		return showQuestCaveArrow;
	}

	public void ZoomButtonActivated( bool isActive ) {
		ZoomButton.SetActive(isActive);
	}

	public bool MinZoom{ get; private set; }

	public void PressBtnZoom(){
		MinZoom=!MinZoom;
		if( !RunChangeZoom ) {
			StartCoroutine( ChangeZoom() );
		}
	}
	
	public void SetDown() {
		MinZoom = true;
		if( !RunChangeZoom ) {
			StartCoroutine( ChangeZoom() );
		}
	}

	private IEnumerator ChangeZoom() {
		RunChangeZoom = true;
		// MinZoom is read on every tick, so a press during the animation reverses its direction;
		// each 0.02 s step moves the size by StepChangeZoom until it is clamped at the limit.
		while( RunChangeZoom ) {
			
			yield return new WaitForSeconds( 0.02f );
			if( MinZoom ) {
				Camera.main.orthographicSize -= CameraOptions.Instance.StepChangeZoom;
				if( Camera.main.orthographicSize < CameraOptions.Instance.MinZoomCamera ) {
					Camera.main.orthographicSize = CameraOptions.Instance.MinZoomCamera;
					RunChangeZoom = false;
					yield break;
				}
			}
			else {
				Camera.main.orthographicSize += CameraOptions.Instance.StepChangeZoom;
				if( Camera.main.orthographicSize > CameraOptions.Instance.MaxZoomCamera ) {
					Camera.main.orthographicSize = CameraOptions.Instance.MaxZoomCamera;
					RunChangeZoom = false;
					yield break;
				}				
			}
		}
	}

	public void UpdateCountTileDetroyed( int count ) {		
		CurCountTilesDestroyed += count;
		if( CurCountTilesDestroyed >= GuiOptions.Instance.CountTilesForPick ) {
			if( GuiOptions.Instance.CountTilesForPick != 0 ) {
				// Whole multiples become picks: with 20 tiles per pick, 15 stored plus 47
				// destroyed gives 62, so 3 picks are added and 2 tiles remain.
				int newPick = ( CurCountTilesDestroyed - ( CurCountTilesDestroyed % GuiOptions.Instance.CountTilesForPick ) ) / GuiOptions.Instance.CountTilesForPick;
				PlayerManager.Instance.PlayerData.CountPick += newPick;
				CurCountTilesDestroyed -= newPick * GuiOptions.Instance.CountTilesForPick;
				
			}
			else {
				Debug.LogError( "GuiOptions.Instance.CountTilesForPick == 0" );
			}
		}
		UpdateTmPick( PlayerManager.Instance.PlayerData.CountPick );
	}

	public void UpdateTmPick( int CountPick ) {
		if( GuiOptions.Instance.CountTilesForPick != 0 ) {
			// The slider shows progress toward the next pick, for example 2 of 20 tiles gives 0.1.
			PickSlider.value = (float)CurCountTilesDestroyed / (float)GuiOptions.Instance.CountTilesForPick;
			tmPickCount.text = CountPick.ToString();
		}
		else {
			Debug.LogError( "CountTilesForPick == 0" );
		}
	}
	
	internal void UpdateTmStep( int CountSteps ) {
		if( tmStepCount != null )
			tmStepCount.text = CountSteps.ToString();
	}
	
	internal void UpdateScoreCount() {
		tmScore.text = PlayerManager.Instance.PlayerData.Score.ToString();
	}	

	Slider PointISlider;

	internal void ActivatedPointSlider( bool p ) {
		PointISlider.gameObject.SetActive(p);
	}

	internal void UpdatePointSlider( float val ) {
		PointISlider.value = val;
	}

	internal void InitQuestCave() {
		for( int i = 0; i < arQuestСave.Length; i++ ) {
			arQuestСave[i].Init();
		}
	}

}
