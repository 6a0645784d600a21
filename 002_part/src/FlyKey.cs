using UnityEngine;

/// <summary>
/// Flies its object to a target point: the key to its door, coins and essence to their counters,
/// the dragon to the board. On arrival it pays the resource, calls back, and may destroy the object.
/// </summary>
public class FlyKey : MonoBehaviour
{
	public delegate bool Resource(ResourceType type, int count);

	Vector3 StartPos;
	Vector3 EndPos;
	Vector3 StartScale;
	float Speed;
	float Progress;
	bool isFly;
	bool WorldSpace;
	bool ScaleDown;
	bool DestroyOnEnd;
	bool isDelayObject;
	Resource ResourceCallBack;
	ResourceType Type;
	int Count;
	MoveControler.Stop CallBack;

	/// <summary>
	/// speed is the share of the way flown per second, so 2 takes half a second whatever the
	/// distance. The target is a local position unless worldSpace is set. With delayObject the
	/// flight counts in TileManager.CountDelayObjects until it lands.
	/// </summary>
	public void Init(Vector3 target, float speed = 1, bool worldSpace = false, Resource resourceCallBack = null, bool scaleDown = false, ResourceType type = ResourceType.None, int count = 0, MoveControler.Stop callBack = null, bool delayObject = false, bool destroyOnEnd = false)
	{
		WorldSpace = worldSpace;
		StartPos = WorldSpace ? transform.position : transform.localPosition;
		EndPos = target;
		StartScale = transform.localScale;
		Speed = speed;
		ScaleDown = scaleDown;
		ResourceCallBack = resourceCallBack;
		Type = type;
		Count = count;
		CallBack = callBack;
		DestroyOnEnd = destroyOnEnd;
		Progress = 0;
		isFly = true;
		if (delayObject && !isDelayObject)
		{
			isDelayObject = true;
			AresBehaviour<TileManager>.Instance.DelayObjects(true);
		}
	}

	void Update()
	{
		if (!isFly)
			return;
		Progress += Speed * Time.deltaTime;
		if (Progress > 1)
			Progress = 1;
		Vector3 pos = Vector3.Lerp(StartPos, EndPos, Progress);
		if (WorldSpace)
			transform.position = pos;
		else
			transform.localPosition = pos;
		// Resource icons shrink to half their size on the way in.
		if (ScaleDown)
			transform.localScale = Vector3.Lerp(StartScale, StartScale * 0.5f, Progress);
		if (Progress >= 1)
			Arrived();
	}

	void Arrived()
	{
		isFly = false;
		if (ResourceCallBack != null)
			ResourceCallBack(Type, Count);
		if (CallBack != null)
			CallBack();
		ReleaseDelayObject();
		// Without destroyOnEnd the object and this component stay where they landed.
		if (DestroyOnEnd)
			Destroy(gameObject);
	}

	void ReleaseDelayObject()
	{
		if (isDelayObject)
		{
			isDelayObject = false;
			if (AresBehaviour<TileManager>.Instance != null)
				AresBehaviour<TileManager>.Instance.DelayObjects(false);
		}
	}

	void OnDestroy()
	{
		// An object destroyed in flight must not hold up the end of the board.
		ReleaseDelayObject();
	}
}
