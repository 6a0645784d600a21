/// <summary>
/// Indices of SoundManager.arClips for the heroine's events in the cave.
/// </summary>
public enum SoundNames
{
	se_landing = 28,
	se_treasureChestOpen = 29,
	se_key = 30,
	se_pokeball = 31,
	se_busboardRemove = 32
}
