using UnityEngine;

/// <summary>
/// A creature caught in the cave. It follows the heroine one road point behind, at her speed, and
/// goes to the city with her at the end of the location.
/// </summary>
public class Pokemon : AresBehaviour<Pokemon>
{
	Vector3? Target;

	/// <summary>
	/// Sends the creature to the road point the heroine has just reached.
	/// </summary>
	public void Init(Vector3 pos)
	{
		// The creature keeps its own depth, since the heroine's carries the build offset.
		pos.z = transform.position.z;
		Target = pos;
	}

	void Update()
	{
		if (!Target.HasValue)
			return;
		Vector3 target = Target.Value;
		float step = AresBehaviour<HeroController>.Instance.Speed * Time.deltaTime;
		if (Vector3.Distance(transform.position, target) <= step)
		{
			transform.position = target;
			Target = null;
		}
		else
		{
			transform.position += (target - transform.position).normalized * step;
		}
	}
}
