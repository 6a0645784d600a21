/*
 * Drives a collect button with a countdown. Init finds the button parts and starts Counter, which
 * lowers CurDuration about once a second while AnimalParent has children and hides the button when
 * it has none. At zero the button switches to its ready look. Collect then calls
 * CityManager.CollectEssence and restarts the 120-second wait; ReloadNow skips the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EssenceManager : AresBehaviour<EssenceManager>
{
	int CurDuration;
	int CountEssence;
	public Text textButton;
	Text textButton2;
	Image btnCollect;
	public GameObject FXReload;
	float lastTime;
	int IterDuration = 120;

	/// <summary>
	/// Has to run before UpdatePlayButton or Collect, which use btnCollect and textButton2 found
	/// here.
	/// </summary>
	public void Init()
	{
		btnCollect = textButton.transform.parent.GetComponent<Image>();
		textButton2 = btnCollect.transform.Find("Button_text").GetComponent<Text>();

		CurDuration = 0;
		UpdatePlayButton(false);
		CurDuration = IterDuration;
		StartCoroutine(Counter());
	}

	public void ReloadNow()
	{
		CountEssence = AresBehaviour<CityManager>.Instance.AnimalParent.transform.childCount;
		CurDuration = 0;
		UpdatePlayButton(true);
	}

	IEnumerator Counter()
	{
		yield return new WaitForEndOfFrame();
		CountEssence = AresBehaviour<CityManager>.Instance.AnimalParent.transform.childCount;
		lastTime = Time.time;
		if (CountEssence > 0 && !btnCollect.gameObject.activeSelf)
		{
			btnCollect.gameObject.SetActive(true);
		}
		while (true)
		{
			if (CountEssence > 0)
			{
				if (CurDuration > 0 && Time.time > lastTime + 1)
				{
					lastTime = Time.time;
					CurDuration--;
					textButton.text = UpdateMessage();
					if (CurDuration == 0)
					{
						UpdatePlayButton(true);
					}
				}
				if (CurDuration == 1)
				{
					// Switching FXReload off before on restarts it when it is already active, one
					// second before the countdown ends.
					if (FXReload.activeSelf)
					{
						FXReload.SetActive(false);
					}
					FXReload.SetActive(true);
				}
			}
			else
			{
				btnCollect.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(1);
		}
	}

	private string UpdateMessage()
	{
		string tmp = string.Empty;
		// Seconds become m:ss; for example, 125 gives v 5 and m 2, so the text is "2:05".
		int v = CurDuration % 60; int m = (CurDuration - v) / 60;
		tmp += m.ToString();
		if (v > 9)
		{
			tmp += ":" + v;
		}
		else
		{
			tmp += ":0" + v;
		}
		return tmp;
	}

	public void UpdatePlayButton(bool stateActive)
	{
		btnCollect.sprite = stateActive ? AresBehaviour<CityPanel>.Instance.SprPlayButton[0] : AresBehaviour<CityPanel>.Instance.SprPlayButton[1];
		textButton.gameObject.SetActive(!stateActive);
		textButton2.gameObject.SetActive(stateActive);
		if (stateActive)
		{
			textButton2.text = Localization.Instance.GetText(20) + ": " + AresBehaviour<CityManager>.Instance.AnimalParent.transform.childCount;
		}
	}

	public void Collect()
	{
		// Does nothing until the countdown has reached 0.
		if (CurDuration < 1)
		{
			UpdatePlayButton(false);
			CurDuration = IterDuration;
			SoundManager.StartSound(3, false, SoundManager.SoundType.GameEvent);
			AresBehaviour<CityManager>.Instance.CollectEssence();
		}
	}
}
