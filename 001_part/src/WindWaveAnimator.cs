/*
 * Every frame, nudges the material's _WaveAndDistance x up and y down by random steps scaled by w,
 * leaving z and w unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class WindWaveAnimator : MonoBehaviour
{
	public void Start()
	{
	}
	public void Update()
	{
		Vector4 waveAndDistance = GetComponent<Renderer>().material.GetVector("_WaveAndDistance");
		float waveSpeed = waveAndDistance.w;
		// With w = 2 and a 0.02 s frame, each step is at most 0.004.
		waveAndDistance.x += Time.deltaTime * 0.1f * waveSpeed * UnityEngine.Random.value;
		waveAndDistance.y -= Time.deltaTime * 0.1f * waveSpeed * UnityEngine.Random.value;
		GetComponent<Renderer>().material.SetVector("_WaveAndDistance", new Vector4(waveAndDistance.x, waveAndDistance.y, waveAndDistance.z, waveAndDistance.w));
	}
}
