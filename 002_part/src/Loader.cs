/*
 * Switches the game between city and cave views and loads player data when a profile starts.
 * InitProfile runs InitRoutine, which either sets up the city and loads player data or goes
 * straight to a cave. InitPlayerDataRoutine spreads manager setup over frame ends and, on a first
 * load, enters the city state. UpdateGameState swaps cameras, panels and sound, and starts a black
 * overlay that waits on StopBlackScreen before it fades.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Подгрузка игровых объектов
/// </summary>
public class Loader : AresBehaviour<Loader>
{
	public int StartlevelGroup = 10;
	/// Включить если есть замечания об обновлении игры при заходе из меню паузы. Или посмотреть где меняется NeedClearProcReload
	public bool useThisStartGrop;
	/// <summary>
	/// Template cloned by BlackScreen for each overlay; the clone must carry an Image for the fade.
	/// </summary>
	public Image instBlackWindow;
	/// <summary>
	/// Set false by BlackScreen once its overlay is shown and true by UpdateGameState after the
	/// view is switched; the fade starts only after it turns true.
	/// </summary>
	private bool StopBlackScreen;
	
	void Start()
	{
		Options.UpdateCursor(true);
		Options.UpdateScreen(true);
		SkillManager.NeedClearProcReload = true;
		CavePanel.Instance.Init();

		StartCoroutine(RandomGameSound());
	}
	
	void Update()
	{
		// FullScreen defaults to 1 when no preference is stored, and any mismatch with
		// Screen.fullScreen reapplies the screen settings.
		if ((PlayerPrefs.GetInt("FullScreen", 1) == 1 ? true : false) != Screen.fullScreen)
			Options.UpdateScreen(true);
	}
	
	public void InitProfile()
	{
		StartCoroutine(InitRoutine());
	}
	
	private void UpdateCameras(bool isSity)
	{
		// true shows the city: the cave panel is hidden and only the city camera renders; false
		// does the reverse.
		GameObject.Find("GUI_main").transform.Find("CavePanel").gameObject.SetActive(!isSity);
		GameObject.Find("CityCamera").GetComponent<Camera>().enabled = isSity;
		GameObject.Find("CityCamera").GetComponent<CityCamera>().enabled = isSity;
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = !isSity;
	}
	
	public GameState State { get; private set; }
	
	/// <summary>
	/// numlocation is used only by the cave branch and fromCave only by the city branch.
	/// </summary>
	public void UpdateGameState(GameState state, string numlocation = null, bool fromCave = false)
	{
		State = state;
		GUI_main.Instance.UpdateGameState(state);
		switch (state)
		{
			case GameState.City:
					HeroController.Instance.transform.position = Vector3.zero;
					// Integer Random.Range excludes its top, so it gives 1 to 10; above 5 picks
					// sound 0, otherwise 1, an even split.
					SoundManager.StartSound(UnityEngine.Random.Range(1, 11) > 5 ? 0 : 1, true, SoundManager.SoundType.GameEventHold);
					StartCoroutine(BlackScreen());
					CityParent.Instance.gameObject.SetActive(true);
					UpdateCameras(true);
					CavePanel.Instance.Show(false);
					StartCoroutine(QuestManagerActivated());
					// Must follow StartCoroutine(BlackScreen()), which sets the flag false before
					// its first yield; set earlier, it would be overwritten and the overlay would
					// never fade.
					StopBlackScreen = true;
					if (fromCave) FromCave();
				break;
			case GameState.Cave:
					StartCoroutine(BlackScreen());
					SoundManager.StartSound(UnityEngine.Random.Range(14, 17), true, SoundManager.SoundType.GameEventHold);
					UpdateCameras(false);
					InitPlayerData(numlocation);
					CavePanel.Instance.Show(true);
					CityParent.Instance.gameObject.SetActive(false);
					StopBlackScreen = true;
				break;
		}
	}
	
	/// <summary>
	/// Waits 5 to 39 whole seconds, then plays one of sounds 22 to 26 only if the state is still
	/// Cave; it fires once per Start, not in a loop.
	/// </summary>
	IEnumerator RandomGameSound()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(5, 40));
		if(State == GameState.Cave)
			SoundManager.StartSound(UnityEngine.Random.Range(22,27), false, SoundManager.SoundType.GameEvent);
	}
	
	public void FromCave()
	{
		QuestManager.Instance.StartGroup = QuestManager.Instance.Group;
		CityGirlHero.Instance.UpdatePosition(HoldPositions.addYPosition(HoldPositions.Instance.Mine));
		// The hero is placed at the mine position and then walks to a point 3 units along x and -2
		// along z from it.
		CityGirlHero.Instance.SetDestination( HoldPositions.addYPosition(HoldPositions.Instance.Mine) + new Vector3(3f, 0, -2f), null,true, true);
		CityCamera.Instance.Init(CityCamera.ModeType.Target, null, CityGirlHero.Instance.transform, true, false);
	}
	
	private IEnumerator BlackScreen()
	{
		Transform cam = FXCamera.Instance.transform;
		// Cloned one unit forward of the FX camera and parented to it so it moves with the camera.
		GameObject blackScreen = Instantiate(instBlackWindow.gameObject, cam.position + Vector3.forward, Quaternion.identity) as GameObject;
		blackScreen.transform.SetParent(cam);
		blackScreen.SetActive(true);
		StopBlackScreen = false;
		while(!StopBlackScreen)
		{
			yield return new WaitForSeconds(0.01f);
		}
		
		Image scr = blackScreen.GetComponent<Image>();
		// Alpha falls from 50 × 0.02 = 1.0 to 0 in 51 steps of at least 0.01 s each, then the
		// clone is destroyed.
		int c1 = 50;
		while (c1 > -1)
		{
			yield return new WaitForSeconds(0.01f);
			Color color = scr.color;
			color.a = c1 * 0.02f;
			scr.color = color;
			c1--;
		}		
		Destroy(blackScreen);
	}
	
	private IEnumerator QuestManagerActivated()
	{
		// Waits to the end of the frame so state set this frame is seen; the next group is created
		// only when no task is in process and both the slot and the dialog message are active.
		yield return new WaitForEndOfFrame();
		if (QuestManager.Instance.TaskInProcess == 0 && CityPanel.Instance.SlotIsActive() && DialogManager.Instance.QMessageIsActive())
			QuestManager.Instance.CreateNextGroup();
	}
	
	private IEnumerator InitRoutine()
	{
		HelpManager.Instance.Init();
		// Editor and LanveriaCaveOnly profiles skip the city set-up and go straight to the start
		// cave.
		if (PlayerOptions.Instance.playerName != PlayerName.Editor.ToString() && 
		    PlayerOptions.Instance.playerName != PlayerName.LanveriaCaveOnly.ToString())
		{
			PathManager.Instance.Init();
			CityGirlHero.Instance.Init();
			yield return new WaitForEndOfFrame();
			CityPanel.Instance.Init();			
			// Loads player data without a location on a first load, so the routine then enters the
			// city state itself.
			InitPlayerData(null, null, true, true);
		}
		else
			UpdateGameState(GameState.Cave, PlayerOptions.Instance.StartLocation);
	}
	
	/// <summary>
	/// Returns at once; the data is ready only after later frame ends.
	/// </summary>
	public void InitPlayerData(string nameLocation = null, Vector3? secret = null, bool dontLoadLocation = false, bool firstLoad = false)
	{ StartCoroutine(InitPlayerDataRoutine(nameLocation, secret, dontLoadLocation, firstLoad)); }
	
	private IEnumerator InitPlayerDataRoutine(string nameLocation, Vector3? secret = null, bool dontLoadLocation = false, bool firstLoad = false)
	{
		yield return new WaitForEndOfFrame();
		PlayerManager.Instance.Init(PlayerOptions.Instance.playerName.ToString(),nameLocation, secret, dontLoadLocation);
		// Without a loaded location, skills and the hero controller are left as they were.
		if (!dontLoadLocation)
		{
			SkillManager.Instance.Init();
			HeroController.Instance.Init();
		}
		yield return new WaitForEndOfFrame();
		
		
		if (firstLoad)
		{
			// On a first load the quest group comes from the saved player data before the city
			// state is entered.
			QuestManager.Instance.Init(PlayerManager.Instance.PlayerData.Group);
			PlayerManager.Instance.PlayerData.UpdateLstCompletedQuest();
			UpdateGameState(GameState.City);
			CityManager.Instance.CreateAnimals(PlayerManager.Instance.PlayerData.Animals, true);
			EssenceManager.Instance.Init();
		}

	}
	
}
