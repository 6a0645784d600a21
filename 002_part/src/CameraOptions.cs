using UnityEngine;

/// <summary>
/// Zoom limits of the cave camera, as orthographic sizes; the zoom moves by StepChangeZoom every
/// 0.02 s, so from 5 to 9 takes 0.4 s.
/// </summary>
public class CameraOptions : AresBehaviour<CameraOptions>
{
	public float MinZoomCamera = 5;
	public float MaxZoomCamera = 9;
	public float StepChangeZoom = 0.2f;
}
