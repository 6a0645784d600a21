/*
 * Serializable player progress written and read by PlayerManager: currency, score, pick count,
 * current location, group, owned animals, completed quests and help hints already shown. The
 * constructor takes starting gold and essence from PlayerOptions, and ResourceOperation is the
 * checked way to change gold or essence.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayerEntity
{
    /// <summary>
    /// One list of quest numbers per quest group, built lazily by UpdateLstCompletedQuest and
    /// indexed by group minus 1.
    /// </summary>
    public List<List<int>> lstCompletedQuest;
    public bool AllLocationComplete;
    public Skill[] arSkills;
    private int essence;
    public List<string> Animals = new List<string>();
    public int Group = 1;
    private string numberLocation = "1";
    private List<int> HelpActivated = new List<int>();

    public PlayerEntity(string playerName)
    {
        PlayerName = playerName;
        Gold = AresBehaviour<PlayerOptions>.Instance.StartMoney;
        Essence = AresBehaviour<PlayerOptions>.Instance.StartEssence;
    }

    /// <summary>
    /// Создание списков выполненных квестов по группам
    /// </summary>
    public void UpdateLstCompletedQuest()
    {
        if (lstCompletedQuest == null)
        {
            lstCompletedQuest = new List<List<int>>();
            for (int i = 0; i < QuestManager.questData.lstQuestsGroup.Count; i++)
            {
                lstCompletedQuest.Add(new List<int>());
            }
        }
    }

    public int CountPick { get; set; }

    public string PlayerName { get; set; }

    public string NumberLocation
    {
        get { return numberLocation; }
        set { numberLocation = value; }
    }

    public int Gold { get; set; }

    public int Score { get; set; }

    public int Essence
    {
        get { return essence; }
        set { essence = value; }
    }

    /// <summary>
    /// Изменение количества ресурса с проверкой достаточности
    /// </summary>
    internal bool ResourceOperation(ResourceType type, int count, bool enoughOnly = false)
    {
        switch (type)
        {
            case ResourceType.Money:
                // A negative count spends: with 100 gold and count -150 the sum is -50, so nothing
                // changes, the shortage is reported and false is returned.
                if (Gold + count >= 0)
                {
                    // With enoughOnly only the check runs; the balance and display stay as they
                    // are.
                    if (!enoughOnly)
                    {
                        Gold += count;
                        AresBehaviour<CommonElement>.Instance.UpdateMoneyAndEssence();
                    }
                    return true;
                }
                AresBehaviour<CommonElement>.Instance.NotEnoughtResource(type);
                break;
            case ResourceType.Esence:
                if (Essence + count >= 0)
                {
                    if (!enoughOnly)
                    {
                        Essence += count;
                        AresBehaviour<CommonElement>.Instance.UpdateMoneyAndEssence();
                    }
                    return true;
                }
                AresBehaviour<CommonElement>.Instance.NotEnoughtResource(type);
                break;
        }
        return false;
    }

    internal void AddQuestComplete(int numberQuest)
    {
        // Uses the current QuestManager group, so UpdateLstCompletedQuest must already have
        // created that group's list.
        lstCompletedQuest[AresBehaviour<QuestManager>.Instance.Group - 1].Add(numberQuest);
    }

    internal void AddAnimal(string Name)
    {
        Animals.Add(Name);
    }

    internal bool HelpIsActivated(int v)
    {
        // Returns false the first time a hint number is seen and records it, then true on every
        // later call.
        if (HelpActivated.Contains(v))
            return true;
        HelpActivated.Add(v);
        return false;
    }
}
