/*
 * Shows a row of quest slots cloned from an inactive template, and Init, which finds the template,
 * slot parent and description cloud, must run first. CreateQuest builds one slot per quest.
 * UpdadeCompleteQuests then destroys finished slots and either lays the rest out across the screen
 * or, once none remain, requests the next quest group a frame later. The play button sprite, help
 * arrows and the description cloud are handled alongside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CityPanel : AresBehaviour<CityPanel>
{
    Transform SlotParent;
    QuestSlot questSlot;
    Transform DescriptionCloud;
    Text tmDescriptionCloud;

    [HideInInspector]
    public GameObject PlayButton;
    [HideInInspector]
    public GameObject ButtonCollect;
    [HideInInspector]
    public GameObject TradeButton;
    [HideInInspector]
    public Image Play;
    [HideInInspector]
    public Image DayNight;
    /// <summary>
    /// Live slots by index; removal and layout both work on this order.
    /// </summary>
    List<QuestSlot> lstSlotScripts = new List<QuestSlot>();

    public void Clear()
    {
        // Drops references only; the slot GameObjects stay in the scene.
        lstSlotScripts.Clear();
    }

    public Sprite[] SprPlayButton;
    public bool ButtonPlayIsActive = true;
    [HideInInspector]
    public GameObject ArrowHelpGui;

    public bool SlotIsActive()
    {
        // True when the list is empty, the same condition under which the next quest group is
        // requested.
        return lstSlotScripts.Count == 0;
    }

    internal void CreateQuest(QuestManager.QuestData.Quest[] quests)
    {
        lstSlotScripts.Clear();
        for (int i = 0; i < quests.Length; i++)
        {
            QuestSlot qSlot = Instantiate(questSlot);
            qSlot.transform.SetParent(SlotParent);
            // SetParent keeps world scale, so the template's local scale is copied back.
            qSlot.transform.localScale = questSlot.transform.localScale;
            qSlot.gameObject.SetActive(true);
            qSlot.Init(quests[i]);
            lstSlotScripts.Add(qSlot);
        }

        UpdadeCompleteQuests();
    }

    public void UpdatePlayButton(bool stateActive)
    {
        ButtonPlayIsActive = stateActive;
        // Index 0 is the active sprite and 1 the inactive one, so at least two entries are needed.
        Play.sprite = (stateActive) ? SprPlayButton[0] : SprPlayButton[1];
    }

    public GameObject ShopwHelpArrow(Vector3 offset, Transform par = null)
    {
        GameObject go = Instantiate(ArrowHelpGui);
        go.SetActive(true);
        if (par != null)
        {
            go.transform.SetParent(par);
        }
        go.transform.localPosition = offset;
        go.GetComponent<HelpArrow>().Init();
        return go;
    }


    public void Init()
    {
        questSlot = transform.Find("QuestSlot").GetComponent<QuestSlot>();
        questSlot.gameObject.SetActive(false);
        SlotParent = transform.Find("SlotParent");

        DescriptionCloud = transform.Find("DescriptionCloud");
        DescriptionCloud.gameObject.SetActive(false);
        tmDescriptionCloud = DescriptionCloud.Find("tmDescription").GetComponent<Text>();
    }

    void UpdateSlotPositions()
    {
        Vector3 offset = new Vector3((Screen.width * 0.5f) - ((lstSlotScripts.Count - 1) * 0.5f * AresBehaviour<QuestSlotOptions>.Instance.StepBetweenSlots) * Screen.width, 0, 0);

        // Centres the row on 0.5: with 3 slots and a step of 0.2, startPos is 0.3 and the slots
        // sit at 0.3, 0.5 and 0.7 before conversion.
        float startPos = 0.5f - (lstSlotScripts.Count - 1) * 0.5f * AresBehaviour<QuestSlotOptions>.Instance.StepBetweenSlots;
        for (int i = 0; i < lstSlotScripts.Count; i++)
        {
            offset = AresBehaviour<FXCamera>.Instance.ConvertWindowPosition(new Vector3(startPos + i * AresBehaviour<QuestSlotOptions>.Instance.StepBetweenSlots, 0, 0));
            lstSlotScripts[i].GetComponent<WindowRun>().Init(offset);
        }
    }

    public void UpdadeCompleteQuests()
    {
        for (int i = 0; i < lstSlotScripts.Count; i++)
        {
            if (lstSlotScripts[i].isComplete)
            {
                Destroy(lstSlotScripts[i].gameObject);
                lstSlotScripts.Remove(lstSlotScripts[i]);
                // Steps back so the element shifted into index i by the removal is checked too.
                i--;
            }
        }

        if (lstSlotScripts.Count == 0)
        {
            StartCoroutine(CreateNext());
        }
        else
        {
            UpdateSlotPositions();
        }
    }

    IEnumerator CreateNext()
    {
        yield return new WaitForEndOfFrame();
        AresBehaviour<DialogManager>.Instance.Hide();
        AresBehaviour<QuestManager>.Instance.CreateNextGroup();
    }

    public void UpdateDescriptionCloud(Transform target, string message = "")
    {
        // A null target hides the cloud; otherwise it is placed at the target plus the configured
        // offset.
        if (DescriptionCloud != null)
            DescriptionCloud.gameObject.SetActive(target != null);
        if (target != null)
        {
            DescriptionCloud.position = target.position + AresBehaviour<QuestSlotOptions>.Instance.DescriptionCloudOffset;
            tmDescriptionCloud.text = message;
        }
    }
}
