using System.Collections.Generic;

/// <summary>
/// One saved match-3 level of Match3.dat. Height and Widgth are the board size in cells, and
/// lstElements lists the cells row by row from the top left.
/// </summary>
[System.Serializable()]
public class m3Level
{
	public int NumLevel;
	public List<m3Element> lstElements;
	public int Height;
	public int Widgth;
	/// <summary>
	/// When set, a player match that clears no underlay or bonus spreads the underlay to a
	/// neighbouring cell.
	/// </summary>
	public bool UnderlayMode;

	public m3Level(int numLevel, List<m3Element> lst, int height, int widgth)
	{
		NumLevel = numLevel;
		lstElements = lst;
		Height = height;
		Widgth = widgth;
	}
}
