/// <summary>
/// One cell of a saved match-3 level. Type None gives a random tile; a prison or an underlay is a
/// flag on the cell, not an element of its own.
/// </summary>
[System.Serializable()]
public class m3Element
{
	public TileType Type = TileType.None;
	public float PositionX;
	public float PositionY;
	public bool HavePrison;
	public bool HaveUnderlay;

	/// <summary>
	/// Empties the cell; its position is kept.
	/// </summary>
	public void Clear()
	{
		Type = TileType.None;
		HavePrison = false;
		HaveUnderlay = false;
	}
}
