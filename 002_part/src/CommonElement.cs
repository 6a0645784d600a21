/*
 * Shows the player's gold and essence counters and reacts to changes in them.
 * UpdateMoneyAndEssence copies both values from PlayerData into the texts. NotEnoughtResource
 * flashes one of the texts red for a quarter second. ResourceOperation hands the change to
 * PlayerData and passes its result back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CommonElement : AresBehaviour<CommonElement>
{
	public Transform Count_Money, Count_Essence;
	public Text Money, Essence;
	public void UpdateMoneyAndEssence()
	{
		Money.text = PlayerManager.Instance.PlayerData.Gold.ToString();
		Essence.text = PlayerManager.Instance.PlayerData.Essence.ToString();
	}
	public void Show()
	{
		// Only Count_Money's state is checked, and both counters are switched on together, so they
		// are expected to be shown and hidden as a pair.
		if (!Count_Money.gameObject.activeSelf)
		{
			Count_Money.gameObject.SetActive(true);
			Count_Essence.gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		if (Count_Money != null && Count_Essence != null)
		{
			Count_Money.gameObject.SetActive(false);
			Count_Essence.gameObject.SetActive(false);
		}
		else
			Debug.LogError("Заглушка сработала");
	}

	internal void NotEnoughtResource(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Money:
				StartCoroutine(NotEnoughtResourceRoutine(Money));
				break;
			case ResourceType.Esence:
				StartCoroutine(NotEnoughtResourceRoutine(Essence));
				break;
		}
	}

	private IEnumerator NotEnoughtResourceRoutine(Text essence)
	{
		// The text returns to white, not to its earlier color.
		essence.color = Color.red;
		yield return new WaitForSeconds(.25f);
		essence.color = Color.white;
	}

	internal bool ResourceOperation(ResourceType type, int count)
	{
		switch (type)
		{
			case ResourceType.Money:
				// A positive count adds a Scaler to that counter before the change is applied. A
				// zero or negative count applies with no effect. Unhandled types return false.
				if (count > 0)
				{
					Count_Money.gameObject.AddComponent<Scaler>().Init(.05f);
				}
				return PlayerManager.Instance.PlayerData.ResourceOperation(type, count, false);
			case ResourceType.Esence:
				if (count > 0)
				{

					Count_Essence.gameObject.AddComponent<Scaler>().Init(.05f);
				}
				return PlayerManager.Instance.PlayerData.ResourceOperation(type, count, false);
		}
		return false;
	}
}
