/*
 * Tracks one skill's reload percentage and the essence price to finish the reload early. The
 * constructor takes the full price from SkillOptions according to the type. AddProcReload raises
 * the percentage, capped at 100, and lowers the price in step; ClearProc resets both after use.
 */
using UnityEngine;

[System.Serializable]
public class Skill
{
    public Skill(SkillType t)
    {
        type = t;
        switch (t)
        {
            case SkillType.Explosive:
                MaxCost = SkillOptions.Instance.GreenComplete;
                break;

            case SkillType.Axe:
                MaxCost = SkillOptions.Instance.VioletComplete;
                break;

            case SkillType.Dragon:
                MaxCost = SkillOptions.Instance.BlueComplete;
                break;

            case SkillType.ChangePlace:
                MaxCost = SkillOptions.Instance.RedComplete;
                break;

            case SkillType.Speed:
                MaxCost = SkillOptions.Instance.OrangeComplete;
                break;
        }
        CurCost = MaxCost;
    }

    public int ProcReload;
    public SkillType type;

    public float MaxCost;
    public float CurCost;
	
	
	
	internal void AddProcReload(int count)
	{
		// At 100 further adds do nothing, so the ready effect fires once per fill.
		if (ProcReload < 100)
		{
			ProcReload += count;
			if (ProcReload >= 100)
			{
                ProcReload = 100;
				SkillPanel.Instance.FXReadyActivated(this.type);				
			}
		}

        // The price falls linearly. With MaxCost 50 and ProcReload 40, CurCost is 0.5 * 60 = 30,
        // truncated to a whole number.
        CurCost = (int)((MaxCost / 100) * (100 - ProcReload));

	}
	
	public void ClearProc()
	{
		ProcReload = 0;
        CurCost = MaxCost;
	}
	
}
