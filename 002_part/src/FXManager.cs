/*
 * Holds GameObject references set in the Unity inspector, one per effect kind its fields name; it
 * declares no behaviour beyond what its AresBehaviour base supplies.
 */
using UnityEngine;

public class FXManager : AresBehaviour<FXManager> {
	#region Inspector Members

	public GameObject Horizontal;
	public GameObject Vertical;
	public GameObject ColorBomb;
	public GameObject Rockets;
	public GameObject Underlay;
	public GameObject Universal;
	public GameObject Rocket;
	public GameObject DragonShot;
	public GameObject DragonFireBall;
	public GameObject HummerHit;
	public GameObject Bomb;
	public GameObject Key;
	public GameObject SkillBomb;
	public GameObject TileDestroyed1;
	public GameObject TileDestroyed2;
	public GameObject BlockersDestroyed;

	#endregion
}
