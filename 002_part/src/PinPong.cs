/*
 * Makes an object pulse in scale between its starting size and a larger maximum. Every started
 * instance is kept in a static list so ClearAllPongs can reset and remove them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PinPong : MonoBehaviour
{
    Vector3 StartScale;
    Vector3 MaxScale; 
    public static List<PinPong> lstPong = new List<PinPong>();
    public void Init(float MaxScaleCoef)
    {
        StartScale = transform.localScale;
        // With a coefficient of 0.2 and a start scale of 1, the maximum is 1.2.
        MaxScale = StartScale + StartScale * MaxScaleCoef;
        StartCoroutine(Pong());
        lstPong.Add(this);
    }

    private IEnumerator Pong()
    {
        bool add = true;
        Vector3 sc = StartScale;
        while (true)
        {
            yield return new WaitForSeconds(0.02f);
            sc *= add ? (1 + AresBehaviour<TileOptions>.Instance.PinPongSteep) : (1 - AresBehaviour<TileOptions>.Instance.PinPongSteep);
            transform.localScale = sc;
            // Direction flips when x overshoots the maximum or falls below the start scale.
            if ((add && sc.x > MaxScale.x) || (!add && sc.x < StartScale.x))
            {
                add = !add;
            }
        }
    }

    public static void ClearAllPongs()
    {
        for (int i = 0; i < lstPong.Count; i++)
        {
            if (lstPong[i] != null)
            {
                lstPong[i].Clear();
                // Clear removes the entry from the list, so the same index is checked again; null
                // entries are skipped and stay in the list.
                i--;
            }
        }
    }

    public void Clear()
    {
        if (this != null)
        {
            if (lstPong.Contains(this))
                lstPong.Remove(this);
            StopCoroutine(Pong());
            transform.localScale = StartScale;
            DestroyImmediate(this);
        }
    }
}
