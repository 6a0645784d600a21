using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows quest dialog messages one at a time, moving a pointer arrow and speaker icon for each
/// speaker type.
/// </summary>
public class DialogManager : AresBehaviour<DialogManager>
{
	public Text tmMessage;
	private QuestManager.QuestData.QMessage[] QMessage;
	private GameObject DialogWindow;
	private Transform DialogArrow;
	private Image SpeakerIco;
	public Sprite[] arSpeakerIco;
	private int Index = -1;
	private Vector3 FirstManArrow, SecondManArrow;
	private MoveControler.Stop CB;

	/// <summary>
	/// Returns true when no dialog is queued, that is when QMessage is null, despite the name.
	/// </summary>
	public bool QMessageIsActive()
	{
		return QMessage == null;
	}


	public bool isActive { get { return DialogWindow.activeSelf; } }

	void Start()
	{
		DialogWindow = transform.Find("DialogWindow").gameObject;
		DialogWindow.SetActive(false);
		DialogArrow = transform.Find("DialogArrow");
		SpeakerIco = DialogWindow.transform.Find("Image_char").gameObject.GetComponent<Image>();
	}
	/// <summary>
	/// Старт диалога
	/// </summary>
	/// <param name="qMessage">Сообщения</param>
	/// <param name="firstManArrow">Указатель для персонажа справа</param>
	/// <param name="hookTransform">Указатель для персонажа слева</param>
	/// <param name="bubbleDirection">Позиция окна диалога :0 для нижнего левого угла 1 для верхнего левого угла 2 для нижнего центра 3 для верхнего центра 4 для нижнего правого угла 5 для верхнего правого угла</param>
	public void Init(QuestManager.QuestData.QMessage[] qMessage, Vector3 firstManArrow, Vector3 hookTransform, int bubbleDirection, MoveControler.Stop callBack = null)
	{
		AresBehaviour<CityPanel>.Instance.UpdatePlayButton(false);
		// Fixed offsets move each pointer off the character's anchor point; the second pointer
		// also shifts right by half a unit.
		firstManArrow.y -= 2f;
		hookTransform.x += .5f;
		hookTransform.y -= 1.4f;
		CB = callBack;
		FirstManArrow = firstManArrow;
		SecondManArrow = hookTransform;
		// bubbleDirection indexes DialogWindowPosition, so it must lie in 0..5 as listed in
		// the summary or the lookup throws.
		DialogWindow.transform.position = AresBehaviour<FXCamera>.Instance.ConvertWindowPosition(AresBehaviour<HoldPositions>.Instance.DialogWindowPosition[bubbleDirection]);
		DialogWindow.SetActive(true);
		List<QuestManager.QuestData.QMessage> lstMessBot = new List<QuestManager.QuestData.QMessage>();
		for (int i = 0; i < qMessage.Length; i++)
		{
			// Message holds a localization id as text; Convert.ToInt16 throws on anything but a
			// number that fits in a short.
			if (!string.IsNullOrEmpty(qMessage[i].Message))
			{
				qMessage[i].Message = Localization.Instance.GetText(Convert.ToInt16(qMessage[i].Message.Trim()));
			}
			// Message types outside these four are dropped and never shown.
			switch (qMessage[i].MessType)
			{
				case QuestManager.QuestData.MessType.Hero:
				case QuestManager.QuestData.MessType.Bot:
				case QuestManager.QuestData.MessType.Help:
				case QuestManager.QuestData.MessType.BotSick:
					lstMessBot.Add(qMessage[i]);
					if (qMessage[i].MessType == QuestManager.QuestData.MessType.Help)
					{
						DialogWindow.GetComponent<WindowRun>().Init();
					}
					break;
			}
		}
		// With no showable messages QMessage stays as it was, so ShowNext normally finds nothing
		// and hides the window at once.
		if (lstMessBot.Count > 0)
		{
			QMessage = new QuestManager.QuestData.QMessage[lstMessBot.Count];
			lstMessBot.CopyTo(QMessage);
			// Starts at -1 because ShowNext increments before reading, so the first call shows
			// element 0.
			Index = -1;
		}
		ShowNext();
	}

	/// <summary>
	/// Диалоговое окно скрываем
	/// </summary>
	public void Hide()
	{
		// The play button returns only when no quest task is in process.
		if (AresBehaviour<QuestManager>.Instance != null && AresBehaviour<QuestManager>.Instance.TaskInProcess == 0)
		{
			AresBehaviour<CityPanel>.Instance.UpdatePlayButton(true);
		}
		AresBehaviour<CityPanel>.Instance.UpdateDescriptionCloud(null, string.Empty);
		DialogWindow.SetActive(false);
		DialogArrow.gameObject.SetActive(false);
		QMessage = null;
		// The callback is cleared before it runs, so it fires at most once per dialog and a
		// dialog that it starts keeps its own messages and callback.
		if (CB != null)
		{
			MoveControler.Stop cb = CB;
			CB = null;
			cb();
		}
	}

	void Update()
	{
		// Every left mouse release in the city state advances the dialog; past the last message it
		// hides.
		if (Input.GetMouseButtonUp(0) && DialogWindow.activeSelf && AresBehaviour<Loader>.Instance.State == GameState.City)
		{
			ShowNext();
		}
	}

	private void ShowNext()
	{
		Index++;
		if (Index > -1 && QMessage != null && Index < QMessage.Length)
		{
			SoundManager.StartSound(9, false, SoundManager.SoundType.GameEvent);
			tmMessage.text = QMessage[Index].Message;
			switch (QMessage[Index].MessType)
			{
				case QuestManager.QuestData.MessType.Hero:
					DialogArrow.gameObject.SetActive(true);
					DialogArrow.transform.position = FirstManArrow;
					SpeakerIco.sprite = arSpeakerIco[0];
					break;
				case QuestManager.QuestData.MessType.Bot:
					DialogArrow.gameObject.SetActive(true);
					DialogArrow.transform.position = SecondManArrow;
					SpeakerIco.sprite = arSpeakerIco[1];
					break;
				case QuestManager.QuestData.MessType.BotSick:
					DialogArrow.gameObject.SetActive(true);
					DialogArrow.transform.position = SecondManArrow;
					// arSpeakerIco needs at least four sprites: 0 hero, 1 bot, 2 help, 3 sick bot.
					SpeakerIco.sprite = arSpeakerIco[3];
					break;
				// Help keeps the arrow at its last set position.
				case QuestManager.QuestData.MessType.Help:
					SpeakerIco.sprite = arSpeakerIco[2];
					DialogArrow.gameObject.SetActive(true);
					break;
			}
		}
		else
		{
			Hide();
		}
	}
}
