using UnityEngine;

/// <summary>
/// Location values read through the shared instance.
/// </summary>
public class LocationOptions : AresBehaviour<LocationOptions>
{
	/// <summary>
	/// Bonuses with these names are only hidden when picked up, so they can come back.
	/// </summary>
	public GameObject[] RespawnObjects = new GameObject[0];
	/// <summary>
	/// Money added by each flying coin, and essence by each flying chisel.
	/// </summary>
	public int CoinsCount = 10;
	public int EssenceCount = 1;
}
