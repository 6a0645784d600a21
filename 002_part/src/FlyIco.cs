/*
 * Shows a sprite that drifts along -z while fading, then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyIco : MonoBehaviour
{
	SpriteRenderer spr;
	Color icoColor;
	public float SteepColor = .02f, SpeedUp = .035f;

	internal void Init(Sprite sprite)
	{
		spr = gameObject.GetComponent<SpriteRenderer>();
		spr.sprite = sprite;
		icoColor = spr.color;
		// Alpha starts at 3 and drops by SteepColor every 0.02 s, which takes 150 steps at the
		// defaults; fading is visible only below 1.
		icoColor.a = 3;
		gameObject.SetActive(true);
		StartCoroutine(FlyRoutine());
	}

	IEnumerator FlyRoutine()
	{
		while (icoColor.a > 0)
		{
			transform.Translate(0, 0, -SpeedUp);
			yield return new WaitForSeconds(.02f);
			icoColor.a -= SteepColor;
			spr.color = icoColor;
		}
		Destroy(this.gameObject);
	}
}
