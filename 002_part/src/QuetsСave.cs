using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marker of one cave task on the cave panel: the task's icon ("Ico", picked by name from
/// CavePanel.arIcoQuestСave), the count still to do ("tmCount") and a pointer ("Arrow").
/// </summary>
public class QuetsСave : MonoBehaviour
{
	/// <summary>
	/// Key of the task shown; empty while the marker is free.
	/// </summary>
	public string Name { get; private set; }

	Transform arrow;
	Vector3 arrowStartPos;
	IEnumerator arrowRoutine;

	public void Init()
	{
		Name = string.Empty;
		gameObject.SetActive(true);
		HideArrow();
	}

	public void UpdateData(int count, string name)
	{
		Name = name;
		gameObject.SetActive(true);
		transform.Find("tmCount").GetComponent<Text>().text = count.ToString();
		Transform ico = transform.Find("Ico");
		Sprite[] arIco = AresBehaviour<CavePanel>.Instance.arIcoQuestСave;
		if (ico != null && arIco != null)
		{
			for (int i = 0; i < arIco.Length; i++)
			{
				if (arIco[i] != null && arIco[i].name == name)
				{
					ico.GetComponent<Image>().sprite = arIco[i];
					break;
				}
			}
		}
	}

	public void Sleep()
	{
		HideArrow();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves the arrow to offset and back, speed times a second, for duration seconds. A sleeping
	/// marker shows no arrow.
	/// </summary>
	public void ShowArrow(Vector3 offset, float speed, float duration)
	{
		if (!gameObject.activeSelf || GetArrow() == null)
			return;
		HideArrow();
		arrowRoutine = ArrowRoutine(offset, speed, duration);
		StartCoroutine(arrowRoutine);
	}

	IEnumerator ArrowRoutine(Vector3 offset, float speed, float duration)
	{
		arrow.gameObject.SetActive(true);
		float time = 0;
		while (time < duration)
		{
			// t goes 0 to 1 and back, so the arrow bounces between its place and offset.
			float t = (time * speed) % 2f;
			if (t > 1)
				t = 2 - t;
			arrow.localPosition = arrowStartPos + offset * t;
			yield return null;
			time += Time.deltaTime;
		}
		arrowRoutine = null;
		HideArrow();
	}

	void HideArrow()
	{
		if (arrowRoutine != null)
		{
			StopCoroutine(arrowRoutine);
			arrowRoutine = null;
		}
		if (GetArrow() != null)
		{
			arrow.localPosition = arrowStartPos;
			arrow.gameObject.SetActive(false);
		}
	}

	Transform GetArrow()
	{
		if (arrow == null)
		{
			arrow = transform.Find("Arrow");
			if (arrow != null)
				arrowStartPos = arrow.localPosition;
		}
		return arrow;
	}
}
