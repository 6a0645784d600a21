/*
 * Shows one quest in a city slot, with its icon, price and price-type sprite, and lets the player
 * pay for it. Init fills the slot from a quest record and caches the quest's description text id.
 * PressQuestButton spends gold or magic and marks the quest complete. OnEnter and OnExit drive a
 * delayed tooltip through CityPanel, and they share a flag so that leaving before the delay ends
 * cancels the tooltip.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;

public class QuestSlot : MonoBehaviour
{	
	/// <summary>
	/// Set by Init and read by the button press and the tooltip routine, so Init must run before
	/// either can fire.
	/// </summary>
	private QuestManager.QuestData.Quest Quest;
	public Image image;
	public Sprite[] arSpr;
	public bool isComplete;
	[HideInInspector]
	public Image IcoRes;
	[HideInInspector]
	public Text tmCount;

	public void Init(QuestManager.QuestData.Quest quest)
	{		
		Quest = quest;
		// Cost types other than Money and Magic leave the resource icon unchanged; arSpr needs at
		// least two entries.
		switch (Quest.QuestCost.type)
		{               
			case QuestManager.QuestData.CostType.Money:				
				IcoRes.sprite = arSpr[0];
				break;
			case QuestManager.QuestData.CostType.Magic:			
				IcoRes.sprite = arSpr[1];
				break;	              
		}		

		// -1 marks a quest with no icon of its own, so the image keeps its current sprite.
		if (Quest.IcoNumber != -1)
		{         		
			image.sprite = IcoQuest.Instance.QuestSprites[Quest.IcoNumber];
		}
		tmCount.text = Quest.QuestCost.Count.ToString();
		// If several messages are of type Description, the last one wins; with none, Description
		// stays null and the tooltip falls back to the title.
		for (int i = 0; i < Quest.QuestMessage.Length; i++)
		{
			if (Quest.QuestMessage[i].MessType == QuestManager.QuestData.MessType.Description)
			{
				Description = Quest.QuestMessage[i].Message;
			}
		}

		if (QuestManager.Instance.Group == 3)
		{
            CityPanel.Instance.ShopwHelpArrow(new Vector3(-100, 0, 0), transform.Find("Button_Q_Slot"));
		}
	}    
	
	public void PressQuestButton()
	{
		if (Loader.Instance.State == GameState.City)
		{			 
			// The first call only checks whether the gold or magic is available (the trailing true);
			// the second actually spends it, so a failed check leaves the balance untouched.
			ResourceType resource = Quest.QuestCost.type == QuestManager.QuestData.CostType.Magic ? ResourceType.Esence : ResourceType.Money;
			if (PlayerManager.Instance.PlayerData.ResourceOperation(resource, -this.Quest.QuestCost.Count, true))
			{
				PlayerManager.Instance.PlayerData.ResourceOperation(resource, -this.Quest.QuestCost.Count, false);
				this.isComplete = true;
				CityPanel.Instance.UpdadeCompleteQuests();
                QuestManager.Instance.TaskActivated(this.Quest.NumberQuest);
                CityPanel.Instance.UpdateDescriptionCloud(null, string.Empty);			
			}
			else
			{
                // Shown when the affordability check fails, in which case nothing is spent.
                HelpManager.Instance.Init(Localization.Instance.GetText(11));
			}
			
		}
	}

	/// <summary>
	/// OnExit clears this flag, so a pending OnEnterRoutine skips the tooltip if the pointer left
	/// during the delay.
	/// </summary>
	private bool needOpenHelpWindow;
	private string Description;
	
	public void OnEnter()
	{		
		needOpenHelpWindow = true;
		StartCoroutine(OnEnterRoutine());
	}

	private IEnumerator OnEnterRoutine()
	{
		yield return	new WaitForSeconds(QuestSlotOptions.Instance.delayOnEnterRoutine);
		if (needOpenHelpWindow)
		{

			if (!string.IsNullOrEmpty(Description))
			{
				// Description and Title hold numeric text ids, which are parsed to Int16 for the
				// localization lookup.
				CityPanel.Instance.UpdateDescriptionCloud(transform, Localization.Instance.GetText(Convert.ToInt16(Description)));
			}
			else
			{
				CityPanel.Instance.UpdateDescriptionCloud(transform, Localization.Instance.GetText(Convert.ToInt16(Quest.Title)));
			}
		}
	}
	
	public void OnExit()
	{
		needOpenHelpWindow = false;
		CityPanel.Instance.UpdateDescriptionCloud(null, string.Empty);
	}
}
