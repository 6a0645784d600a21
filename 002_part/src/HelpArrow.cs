/*
 * Moves a UI arrow back and forth along Offset, starting from the local position recorded by Init.
 * Update does nothing until Init has run. Each frame it steps Speed units along the Offset
 * direction and reverses at either end.
 */
using UnityEngine;

public class HelpArrow : MonoBehaviour {
	bool isInit = false;
	Vector3 StartPos;
	public Vector3 Offset;
	float maxDistance;
	RectTransform RT;

	public float Speed = 10;
	public bool directLeft = true;

	void OnEnable()
	{
	}

	public void Init()
	{
		RT = this.GetComponent<RectTransform>();
		StartPos = RT.localPosition;
		isInit = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (isInit)
		{
			// maxDistance is just the length of Offset. For example, Offset (30,0,0) gives 30.
			maxDistance = Vector3.Distance(StartPos, (StartPos + Offset));

			if (directLeft)
			{
				RT.Translate(Offset.normalized * Speed);

				// The arrow turns back once it is farther than the Offset length from its start
				// point, so it can overshoot by up to one step.
				if (Vector3.Distance(RT.localPosition, StartPos) > maxDistance)
				{
					directLeft = false;
				}
			}
			else
			{
				RT.Translate(-Offset.normalized * Speed);

				// On the way back, the turning test is measured from the far end, StartPos +
				// Offset.
				if (Vector3.Distance(RT.localPosition, (StartPos + Offset)) > maxDistance)
				{
					directLeft = true;
				}
			}
		}
	}
}
