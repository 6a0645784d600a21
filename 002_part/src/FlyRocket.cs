using UnityEngine;

/// <summary>
/// A rocket of the Axe skill: flies like a fireball and hits its cell. Blockers lose one tier; any
/// other cell is destroyed as by a match.
/// </summary>
public class FlyRocket : FlyFireBool
{
	protected override void HitTile(TileManager tm, TileCheck target)
	{
		if (tm.isBlocker(target.TileType.ToString()) || target.TileType == TileType.BlockerWall)
			tm.DestroyBlokers(target);
		else
			tm.DestroyTileIfCorrect(target);
	}
}
