/// <summary>
/// Indices of SoundManager.arClips.
/// </summary>
public enum GameSound
{
	ClickStone = 33
}
