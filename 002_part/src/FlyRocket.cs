using UnityEngine;

/// <summary>
/// A rocket of the Axe skill: flies from the heroine to its cell at Speed units per second and hits
/// it. Blockers lose one tier; any other cell is destroyed as by a match.
/// </summary>
public class FlyRocket : MonoBehaviour
{
	public float Speed = 10;
	TileCheck Target;
	Vector3 EndPos;
	bool isFly;

	public void Init(Vector3 startPos, TileCheck target)
	{
		transform.position = startPos;
		Target = target;
		// The rocket keeps its depth, so it stays in front of the tiles.
		EndPos = target.Position;
		EndPos.z = startPos.z;
		isFly = true;
		// The board does not end while a rocket is still in the air.
		AresBehaviour<TileManager>.Instance.DelayObjects(true);
	}

	void Update()
	{
		if (!isFly)
			return;
		float step = Speed * Time.deltaTime;
		if (Vector3.Distance(transform.position, EndPos) <= step)
		{
			transform.position = EndPos;
			Hit();
		}
		else
		{
			transform.position += (EndPos - transform.position).normalized * step;
		}
	}

	void Hit()
	{
		isFly = false;
		TileManager tm = AresBehaviour<TileManager>.Instance;
		if (tm.arTileCheks != null && Target.Tile != null)
		{
			if (tm.isBlocker(Target.TileType.ToString()) || Target.TileType == TileType.BlockerWall)
				tm.DestroyBlokers(Target);
			else
				tm.DestroyTileIfCorrect(Target);
		}
		tm.DelayObjects(false);
		Destroy(gameObject);
	}
}
