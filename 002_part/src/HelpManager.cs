/*
 * Shows a queue of help messages in the HelpWindow one at a time. Init() must run first to find
 * the child window, arrow and speaker image. Init(messages) disables the city play button, stores
 * the messages and resets Index to -1, then calls ShowNext. ShowNext advances Index until the
 * queue runs out and then calls Hide. Hide re-enables play only when no quest task is in progress,
 * and clears the queue.
 */
using UnityEngine;

using UnityEngine.UI;

public class HelpManager : AresBehaviour<HelpManager>
{
	public Sprite[] arSpeakerIco;
	private QuestManager.QuestData.QMessage[] QMessage;
	private GameObject HelpWindow;
	private Transform HelpArrow;
	public Text tmMessage;

	/// <summary>
	/// Returns true when no message queue is held, which is after Hide or before any Init.
	/// </summary>
	public bool QMessageIsActive()
	{
		return (QMessage == null);
	}

	public bool isActive
	{
		get { return HelpWindow.activeSelf; }
	}

    public void Init()
	{
		HelpWindow = transform.Find("HelpWindow").gameObject;
		HelpWindow.SetActive(false);
		HelpArrow = transform.Find("HelpArrow");
		SpeakerIco = HelpWindow.transform.Find("Image_char").gameObject.GetComponent<Image>();
	}

	private int Index = -1;
	private float StartShowTime = -1f;// Time.time
	Image SpeakerIco;
	public void Init(string message)
	{
		// Wraps a single text as a one-item queue of Help-type messages.
		QuestManager.QuestData.QMessage[] Temp = { new QuestManager.QuestData.QMessage(message, QuestManager.QuestData.MessType.Help) };
		Init(Temp);
	}
	public void Init(QuestManager.QuestData.QMessage[] qMessage)
	{
		StartShowTime = Time.time;
		CityPanel.Instance.UpdatePlayButton(false);//disable play
		System.Collections.Generic.List<QuestManager.QuestData.QMessage> Temp = new System.Collections.Generic.List<QuestManager.QuestData.QMessage>();
		for (int i = 0; i < qMessage.Length; i++)
		{
			Temp.Add(qMessage[i]);
		}

		if (HelpWindow != null)
			HelpWindow.GetComponent<WindowRun>().Init(null);

		// On empty input, QMessage and Index keep their previous values, so ShowNext continues or
		// ends whatever queue was already held.
		if (Temp.Count > 0)
		{
			QMessage = new QuestManager.QuestData.QMessage[Temp.Count];
			Temp.CopyTo(QMessage);
			Index = -1;
		}
		
		ShowNext();
	}

	public void Hide()
	{
		if (QuestManager.Instance != null)
		{
			if (QuestManager.Instance.TaskInProcess == 0)
				CityPanel.Instance.UpdatePlayButton(true);//enable play		
		}
		HelpWindow.SetActive(false);
		HelpArrow.gameObject.SetActive(false);
		QMessage = null;
	}


	public void ShowNext()
	{
		Index++;
		// Index starts at -1, so the first call shows element 0. Once Index passes the last
		// element, the window is hidden.
		if (Index > -1 && QMessage != null && Index < QMessage.Length)
		{
			tmMessage.text = QMessage[Index].Message;

			//show speaker ico
			SpeakerIco.sprite = arSpeakerIco[0];
			HelpArrow.gameObject.SetActive(true);

		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// Ids of the help texts shown once from the match-3 board.
	/// </summary>
	public static class HelpType
	{
		public const int UnderblockBombinMatch3 = 240;
		public const int ChoiseMatch3 = 241;
		public const int UnderblockBomb = 242;
		public const int LockedChest = 243;
		public const int AxeLocation = 244;
		public const int PetMap = 245;
		public const int MatchBombFor4 = 246;
	}

	internal void InitIfNotActivated(int ind)
	{
		// Shows the localized text for this id unless the player data reports it as already
		// activated. Nothing here marks it as activated.
		if (!PlayerManager.Instance.PlayerData.HelpIsActivated(ind))
		{
			Init(Localization.Instance.GetText(ind));
		}
	}
}
