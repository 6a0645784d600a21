using System.Collections;
using UnityEngine;

/// <summary>
/// A boat of the city quests: Init sails it forward for SailTime seconds. The quest task started
/// with it ends when it stops, unless FinishTask is off, as for Boat2, whose task QuestManager
/// ends itself.
/// </summary>
public class BOat1 : MonoBehaviour
{
	public float Speed = 1.5f;
	public float SailTime = 6;
	public bool FinishTask = true;

	public void Init()
	{
		gameObject.SetActive(true);
		StartCoroutine(SailRoutine());
	}

	IEnumerator SailRoutine()
	{
		float time = 0;
		while (time < SailTime)
		{
			yield return null;
			transform.position += transform.forward * Speed * Time.deltaTime;
			time += Time.deltaTime;
		}
		if (FinishTask)
			AresBehaviour<QuestManager>.Instance.TaskInProcess--;
	}
}
