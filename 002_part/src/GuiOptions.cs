/*
 * Tunable GUI values: the number of tiles per pick and the window opening delay in seconds.
 */
using UnityEngine;

public class GuiOptions : BrameroBehaviour<GuiOptions> {

	public int CountTilesForPick = 20;
	public float delayOpenWindow = 3;

}
