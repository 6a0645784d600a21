using UnityEngine;

/// <summary>
/// A fireball of the Dragon skill: flies from the dragon to its cell at Speed units per second and
/// destroys the tile there. FlyRocket flies the same way from the heroine.
/// </summary>
public class FlyFireBool : MonoBehaviour
{
	public float Speed = 10;
	TileCheck Target;
	Vector3 EndPos;
	bool isFly;

	public void Init(Vector3 startPos, TileCheck target)
	{
		transform.position = startPos;
		Target = target;
		// The fireball keeps its depth, so it stays in front of the tiles.
		EndPos = target.Position;
		EndPos.z = startPos.z;
		isFly = true;
		// The board does not end while a fireball is still in the air.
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
			HitTile(tm, Target);
		tm.DelayObjects(false);
		Destroy(gameObject);
	}

	protected virtual void HitTile(TileManager tm, TileCheck target)
	{
		tm.DestroyTileIfCorrect(target);
	}
}
