using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill buttons of the cave. Each button is a child named after its SkillType and holds a
/// "Slider" with the charge, an "FXReady" shown at full charge and an "IcoInProcess" shown while
/// matching its colour; the Speed button also holds "Haste" and "SpeedActive".
/// </summary>
public class SkillPanel : AresBehaviour<SkillPanel>
{
	private static readonly SkillType[] arSkillTypes = { SkillType.Explosive, SkillType.Axe, SkillType.Speed, SkillType.Dragon, SkillType.ChangePlace };

	/// <summary>
	/// All skills but Speed need the match-3 board, so their buttons are shown only while it is
	/// open.
	/// </summary>
	public void Init(bool isMatch3)
	{
		for (int i = 0; i < arSkillTypes.Length; i++)
		{
			if (arSkillTypes[i] != SkillType.Speed)
				Show(transform.Find(arSkillTypes[i].ToString()), isMatch3);
		}
	}

	public void UpdateSliders(Skill sk)
	{
		Transform slider = GetChild(sk.type, "Slider");
		if (slider != null)
			slider.GetComponent<Slider>().value = sk.ProcReload / 100f;
		if (sk.ProcReload < 100)
			Show(GetChild(sk.type, "FXReady"), false);
	}

	public void FXReadyActivated(SkillType type)
	{
		Show(GetChild(type, "FXReady"), true);
	}

	/// <summary>
	/// Marks the skill that a destroyed tile of this colour charges; yellow charges none.
	/// </summary>
	public void ShowIco(TileType tt)
	{
		SkillType type = SkillType.None;
		switch (tt)
		{
			case TileType.Green:
				type = SkillType.Explosive;
				break;
			case TileType.Violet:
				type = SkillType.Axe;
				break;
			case TileType.Orange:
				type = SkillType.Speed;
				break;
			case TileType.Blue:
				type = SkillType.Dragon;
				break;
			case TileType.Red:
				type = SkillType.ChangePlace;
				break;
		}
		if (type != SkillType.None)
			Show(GetChild(type, "IcoInProcess"), true);
	}

	public void ClearIcoInProcess()
	{
		for (int i = 0; i < arSkillTypes.Length; i++)
		{
			Show(GetChild(arSkillTypes[i], "IcoInProcess"), false);
		}
	}

	/// <summary>
	/// The haste sprite shows that Speed can be used; it is off while the boost runs.
	/// </summary>
	public void UpdateHasteSprite(bool show)
	{
		Show(GetChild(SkillType.Speed, "Haste"), show);
	}

	public void UpdateSpeedActiveIco(bool active)
	{
		Show(GetChild(SkillType.Speed, "SpeedActive"), active);
	}

	Transform GetChild(SkillType type, string nameChild)
	{
		return transform.Find(type.ToString() + "/" + nameChild);
	}

	static void Show(Transform tr, bool active)
	{
		if (tr != null)
			tr.gameObject.SetActive(active);
	}
}
