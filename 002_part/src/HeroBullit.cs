using UnityEngine;

/// <summary>
/// The heroine's shot across the board's middle column or row. It only flies to the last target at
/// TileOptions.SpeedHeroBullit units per second and disappears; TileManager destroys the tiles
/// on its way.
/// </summary>
public class HeroBullit : MonoBehaviour
{
	Vector3 EndPos;
	bool isFly;

	public void Init(Vector3 target)
	{
		EndPos = target;
		EndPos.z = transform.position.z;
		isFly = true;
	}

	void Update()
	{
		if (!isFly)
			return;
		float step = AresBehaviour<TileOptions>.Instance.SpeedHeroBullit * Time.deltaTime;
		if (Vector3.Distance(transform.position, EndPos) <= step)
		{
			isFly = false;
			Destroy(gameObject);
		}
		else
		{
			transform.position += (EndPos - transform.position).normalized * step;
		}
	}
}
