// Stand-in for the Standard Assets water scripts WaterBase and PlanarReflection.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public Material sharedMaterial;

	internal Transform lastTile;
	internal Camera lastCamera;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		lastTile = tr;
		lastCamera = currentCam;
	}
}

public class PlanarReflection : MonoBehaviour
{
	internal Transform lastTile;
	internal Camera lastCamera;

	/// <summary>
	/// Only records its arguments; no reflection is rendered.
	/// </summary>
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		lastTile = tr;
		lastCamera = currentCam;
	}
}
