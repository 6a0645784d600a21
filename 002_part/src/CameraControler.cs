using UnityEngine;

/// <summary>
/// Cave camera: glides to the heroine's next point, to the match-3 board beside an obstacle (and
/// opens it), or to a target that a quest door shows, and calls back on arrival.
/// </summary>
public class CameraControler : AresBehaviour<CameraControler>
{
	/// <summary>
	/// While set, Init is ignored, so nothing takes the camera away from what it is showing. It is
	/// set through Init and cleared by hand.
	/// </summary>
	public bool NotTouch;

	/// <summary>
	/// Share of the remaining way covered per second at speed 1.
	/// </summary>
	const float BaseSpeed = 3f;

	Vector3? Target;
	float Speed = 1;
	MoveControler.Stop CallBack;
	bool OpenBoard;

	/// <summary>
	/// Center and Target aim at the point itself. Left, Right, Up and Down aim at the middle of the
	/// match-3 board, which grows from the point in that direction. A null point leaves the camera
	/// as it is. teleport moves at once; speed scales the glide.
	/// </summary>
	public void Init(DirectionType type, Vector3? target, bool teleport = false, bool notTouch = false, MoveControler.Stop callBack = null, float speed = 1)
	{
		if (NotTouch || !target.HasValue)
			return;
		NotTouch = notTouch;
		Vector3 pos = target.Value + GetBoardOffset(type);
		pos.z = transform.position.z;
		Speed = speed;
		CallBack = callBack;
		// A glide to the side of an obstacle ends by opening the obstacle's board.
		OpenBoard = type >= DirectionType.Right && type <= DirectionType.Up;
		if (teleport)
		{
			transform.position = pos;
			Arrived();
		}
		else
		{
			Target = pos;
		}
	}

	Vector3 GetBoardOffset(DirectionType type)
	{
		float x = (AresBehaviour<TileOptions>.Instance.Widgth - 1) * 0.5f;
		float y = (AresBehaviour<TileOptions>.Instance.Height - 1) * 0.5f;
		switch (type)
		{
			case DirectionType.Right:
				return new Vector3(x, 0);
			case DirectionType.Left:
				return new Vector3(-x, 0);
			case DirectionType.Up:
				return new Vector3(0, y);
			case DirectionType.Down:
				return new Vector3(0, -y);
			default:
				return Vector3.zero;
		}
	}

	void Update()
	{
		if (!Target.HasValue)
			return;
		Vector3 pos = Vector3.Lerp(transform.position, Target.Value, Time.deltaTime * BaseSpeed * Speed);
		if (Vector3.Distance(pos, Target.Value) < 0.01f)
		{
			transform.position = Target.Value;
			Arrived();
		}
		else
		{
			transform.position = pos;
		}
	}

	void Arrived()
	{
		Target = null;
		// Cleared first, since the callback may start the next move.
		MoveControler.Stop cb = CallBack;
		CallBack = null;
		if (cb != null)
			cb();
		if (OpenBoard && !AresBehaviour<TileManager>.Instance.OpenGame)
			AresBehaviour<TileManager>.Instance.Init(AresBehaviour<TileOptions>.Instance.NumberMatch3Location);
	}
}
