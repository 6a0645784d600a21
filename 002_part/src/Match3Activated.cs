using UnityEngine;

/// <summary>
/// Match-3 data of a location obstacle: the saved level a quest door opens, and the points a
/// real-time board (Debry1) needs.
/// </summary>
public class Match3Activated : MonoBehaviour
{
	public int NumberMatch3Location = -1;
	public int CountPointForFinish = -1;
}
