using UnityEngine;

/// <summary>
/// Skill tuning values read through the shared instance.
/// </summary>
public class SkillOptions : AresBehaviour<SkillOptions>
{
	/// <summary>
	/// Charge in percent that each destroyed tile of the skill's colour adds; with 5, twenty tiles
	/// fill a skill.
	/// </summary>
	public int CostGreen = 5;
	public int CostViolet = 5;
	public int CostOrange = 5;
	public int CostBlue = 5;
	public int CostRed = 5;

	/// <summary>
	/// Essence price of a full charge (Skill.MaxCost): green Explosive, violet Axe, blue Dragon,
	/// red ChangePlace, orange Speed.
	/// </summary>
	public int GreenComplete = 10;
	public int VioletComplete = 10;
	public int BlueComplete = 10;
	public int RedComplete = 5;
	public int OrangeComplete = 5;

	/// <summary>
	/// Number of cells the Axe skill's rockets hit.
	/// </summary>
	public int AxeCount = 3;
	/// <summary>
	/// Fireballs the dragon sends after each player match.
	/// </summary>
	public int DragonShotCount = 3;
	/// <summary>
	/// Player matches the Dragon skill lasts for.
	/// </summary>
	public int DragonRocketCount = 3;
	/// <summary>
	/// Road steps the Speed skill lasts for, and the speed factor meanwhile.
	/// </summary>
	public int SpeedAccelerationCountCheck = 10;
	public float SpeedAcceleration = 1.5f;
}
