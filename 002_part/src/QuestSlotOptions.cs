/*
 * Exposes tunable slot spacing, tooltip offset, hover delay and speed through a shared singleton.
 */
using UnityEngine;

public class QuestSlotOptions : BrameroBehaviour<QuestSlotOptions>
{
    public float StepBetweenSlots = 0.15f; 
	public Vector3 DescriptionCloudOffset = new Vector3(0,3,0); 
	public float delayOnEnterRoutine =0.3f;
	public float Speed= 1.1f;
    
}
