/*
 * Drives the player's skills: charging them from matched tiles, firing them and buying early
 * reloads with essence. Init binds arSkills to the player's saved array, creating one skill per
 * SkillType value above 0 when that array is missing or empty. AddProcReload charges the skill
 * tied to a tile colour. ActivatedSkill fires a fully charged skill; if the skill is not ready, it
 * spends essence and starts a coroutine that fills the bar and then calls ActivatedSkill again.
 * Explosive stays armed across frames: ExplosiveRoutine previews the bomb area under the cursor,
 * and Update detonates it on left click or disarms it on right click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SkillManager : BrameroBehaviour<SkillManager>
{
    public SkillType Skill = SkillType.None;

    /// <summary>
    /// Holds the same array as PlayerData.arSkills, so charge changes land directly in player data.
    /// </summary>
    private Skill[] arSkills;
    /// <summary>
    /// Init checks and resets this flag, then clears every skill's charge once.
    /// </summary>
    public static bool NeedClearProcReload = false;

    public void Init()
    {
        if (PlayerManager.Instance.PlayerData.arSkills == null || PlayerManager.Instance.PlayerData.arSkills.Length == 0)
        {
            CreateBase();
        }
        arSkills = PlayerManager.Instance.PlayerData.arSkills;

        SkillPanel.Instance.ClearIcoInProcess();

        if (NeedClearProcReload)
        {
            NeedClearProcReload = false;
            SkillProcReloadClear();                                  		
        }

    }

    private void CreateBase()
    {
        List<Skill> lstSkill = new List<Skill>();
        string[] arNames = Enum.GetNames(typeof(SkillType));
        // Casts each index from 1 to the name count minus one, skipping value 0; this lines up
        // with the enum only if its values run consecutively from 0.
        for (int i = 1; i < arNames.Length; i++)
        {
            lstSkill.Add(new Skill((SkillType)i));
        }
        PlayerManager.Instance.PlayerData.arSkills = new Skill[lstSkill.Count];
        lstSkill.CopyTo(PlayerManager.Instance.PlayerData.arSkills);
       
    }

	internal bool SkillIsReload(SkillType type)
	{
		Skill sk = GetSkill(type);
		// Ready means exactly 100, the cap that AddProcReload enforces.
		return sk.ProcReload == 100;
	}

	public void AddProcReload(TileType  tt)
	{
		SkillPanel.Instance.ShowIco(tt);
		Skill sk = null;
		// Other tile types only show the icon and charge nothing.
		switch (tt)
		{
			case TileType.Green:
				sk = GetSkill(SkillType.Explosive);
				sk.AddProcReload(SkillOptions.Instance.CostGreen);
				SkillPanel.Instance.UpdateSliders(sk);
				break;

			case TileType.Violet:
				sk =  GetSkill(SkillType.Axe);
				sk.AddProcReload(SkillOptions.Instance.CostViolet);
				SkillPanel.Instance.UpdateSliders(sk);
				break;

			case TileType.Orange:
				sk =  GetSkill(SkillType.Speed);
				sk.AddProcReload(SkillOptions.Instance.CostOrange);
				SkillPanel.Instance.UpdateSliders(sk);
				break;

			case TileType.Blue:
				sk =  GetSkill(SkillType.Dragon);
				sk.AddProcReload(SkillOptions.Instance.CostBlue);
				SkillPanel.Instance.UpdateSliders(sk);
				break;

			case TileType.Red:
				sk =  GetSkill(SkillType.ChangePlace);
				sk.AddProcReload(SkillOptions.Instance.CostRed);
				SkillPanel.Instance.UpdateSliders(sk);
				break;
		}
	}

	public void SkillProcReloadClear()
	{
	    for (int i = 0; i < arSkills.Length; i++)
	    {
	        arSkills[i].ClearProc();
	        SkillPanel.Instance.UpdateSliders(arSkills[i]);
	    }
	}
    
    /// <summary>
    /// Returns null when no skill has the type; callers use the result without checking.
    /// </summary>
    private Skill GetSkill(SkillType type)
    {
        foreach (var item in arSkills)
        {            
            if (item.type == type)		
            {
                return item;                
            }
        }
        return null;
    }

    internal void ActivatedSkill(SkillType skillType)
    {
		// Without a tile grid only Speed can fire, and while Explosive is armed no new activation
		// starts.
		if (TileManager.Instance.arTileCheks == null && skillType != SkillType.Speed)
		{
			return;
		}

	    if (Skill == SkillType.Explosive)
	    {
	        return;
	    }

        // Speed does not stack while an earlier boost still has checks left.
        if (skillType == SkillType.Speed && HeroController.Instance.SpeedAccelerationCountCheck > 0)
        {
            return;
        }       
      
		if (SkillIsReload(skillType))
		{
			switch (skillType)
			{
				// This only arms targeting. The charge is cleared in Update when the bomb goes
				// off, so cancelling with a right click keeps the charge.
				case SkillType.Explosive:
                    this.Skill = skillType;
                    StartCoroutine(ExplosiveRoutine());					
					break;

				case SkillType.Axe:
					LocationManager.Instance.UpdateTask("Skill");
					var lst = TileManager.Instance.GetTargetsForRocket();
					SoundManager.StartSound(47);
					for (int i = 0; i < lst.Count; i++)
					{
						var obj = (GameObject)Instantiate(FXManager.Instance.Rocket);
						obj.GetComponent<FlyRocket>().Init(HeroController.Instance.LastPos, lst[i]);
					}
					ClearProcSkill(skillType);
					break;

				case SkillType.Speed:
					SkillPanel.Instance.UpdateHasteSprite(false);
					SoundManager.StartSound(55);
					LocationManager.Instance.UpdateTask("Skill");

                    HeroController.Instance.SpeedAccelerationCountCheck += SkillOptions.Instance.SpeedAccelerationCountCheck;

					SkillPanel.Instance.UpdateSpeedActiveIco(true);
					ClearProcSkill(skillType);
					break;

				case SkillType.Dragon:
					SoundManager.StartSound(49);
					LocationManager.Instance.UpdateTask("Skill");

				    TileManager.Instance.DragonShotCount += SkillOptions.Instance.DragonRocketCount;

					TileManager.Instance.RedDragonSkillUpdateActive(true);
					ClearProcSkill(skillType);
					break;

				case SkillType.ChangePlace:
					SoundManager.StartSound(54);
					LocationManager.Instance.UpdateTask("Skill");					
					TileManager.Instance.ChangePlaces();
					ClearProcSkill(skillType);
					break;
			}
		}
		else
		{		
			Skill sk = GetSkill(skillType);
			// Buys an early reload at the current price: the trailing true only checks
			// affordability, then the second call spends the essence. lstReloadingSkills blocks a
			// second purchase for the same skill while one is running.
			if (PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Esence, (int)-sk.CurCost, true) && !lstReloadingSkills.Contains(sk.type))
			{
				PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Esence, (int)-sk.CurCost, false);
                lstReloadingSkills.Add(sk.type);
				CreateEssenseIcos(sk.type.ToString());
				StartCoroutine(ActivatedSkillRoutine(sk));
			}			
		}
    }

    /// <summary>
    /// Skill types with a paid reload in progress; each entry leaves when its ActivatedSkillRoutine
    /// ends.
    /// </summary>
    private List<SkillType> lstReloadingSkills = new List<SkillType>();

    /// <summary>
    /// Waits 0.8 s, then adds 2 percent per frame, so a bar starting at 0 fills in 50 frames. It
    /// then waits 0.3 s and re-enters ActivatedSkill, which finds the skill ready and fires it if
    /// the other checks pass.
    /// </summary>
    private IEnumerator ActivatedSkillRoutine(Skill sk)
    {
            yield return new WaitForSeconds(0.8f);
        while (sk.ProcReload < 100)
        {            
			yield return null;
				sk.AddProcReload(2);                
			    if (sk.ProcReload > 100)
			    {
			        sk.ProcReload = 100;
			    }
				SkillPanel.Instance.UpdateSliders(sk);
        }
        yield return new WaitForSeconds(0.3f);
        lstReloadingSkills.Remove(sk.type);
        ActivatedSkill(sk.type);
    }

    /// <summary>
    /// Clones the essence counter's icon at its screen position, moves the copy under the skill
    /// button's parent and hands FlyKey a point 25 units left of and below the button.
    /// </summary>
    void CreateEssenseIcos( string Name)
    {        
		var icoEssence = CommonElement.Instance.Count_Essence.Find("Ico");
        var obj = (GameObject)Instantiate(icoEssence.gameObject);
		obj.transform.SetParent(CommonElement.Instance.Count_Essence.transform);
		obj.transform.position = icoEssence.position;
		obj.transform.localScale = icoEssence.localScale;
		obj.SetActive(true);
				
        // The skill button is found as a child named after the SkillType.
        Vector3 pos = SkillPanel.Instance.transform.Find(Name).localPosition;
        obj.transform.SetParent(SkillPanel.Instance.transform.Find(Name).parent);
        pos.y -= 25;
        pos.x -= 25;
        obj.AddComponent<FlyKey>().Init(pos, 2.75f, false, null, true, ResourceType.None, 0, null, true, true);
    }

   private  void ClearProcSkill(SkillType type)
    {
        GetSkill(type).ClearProc();		
		SkillPanel.Instance.UpdateSliders(GetSkill(type));
    }

    void Update()
    {
        if (Skill == SkillType.Explosive)
        {
            // Left click detonates only when a preview area exists; it spends the Explosive charge
            // and signals ExplosiveRoutine to disarm.
            if (Input.GetMouseButtonDown(0) && TileManager.Instance.lstSkillBombShow != null)
            {
   				SoundManager.StartSound(53);
				TileManager.Instance.BombActivated(TileManager.Instance.lstSkillBombShow, true);
                ClearProcSkill(SkillType.Explosive);
                NeedExit = true;
            }
            if (Input.GetMouseButtonDown(1))
            {
                NeedExit = true;
            }
        }
    }

    private bool NeedExit = false;
    private RaycastHit hit;
    /// <summary>
    /// Polls every 0.02 s while armed. A raycast with layer mask 256 finds the object under the
    /// cursor and previews its bomb area, and a miss clears the preview. NeedExit or a missing grid
    /// disarms the skill, which ends the loop.
    /// </summary>
    IEnumerator ExplosiveRoutine()
    {
        while (Skill == SkillType.Explosive)
        {
            if (TileManager.Instance.arTileCheks != null)
            {	
                Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);				
				if (Physics.Raycast(r, out hit, float.MaxValue, 256))
				{
					TileManager.Instance.ShowBombPotencialTiles(hit.transform.name);
				}
				else
				{				
					TileManager.Instance.lstSkillBombShow = null;
					TileManager.Instance.ClearBombPotencialTiles();	
				}
            }
            if (NeedExit || TileManager.Instance.arTileCheks == null)
            {
                Skill = SkillType.None;
                TileManager.Instance.ClearBombPotencialTiles();
                NeedExit = false;                
            }
            yield return new WaitForSeconds(0.02f);
        }
    }
}
