/*
 * On every enable, moves all children of this object under the LocationManager's Location.
 */
using UnityEngine;
using System.Collections.Generic;

public class temp : MonoBehaviour 
{
    void OnEnable()
    {
        // The children are collected first because each reparent removes a child and shifts the
        // indices that GetChild would read.
        List<Transform> lstTrChild = new List<Transform>();
        for(int i = 0; i < transform.childCount ; ++i)
        {
            lstTrChild.Add(transform.GetChild(i));        
        }

        for(int i = 0; i < lstTrChild.Count ; ++i)
        {
            lstTrChild[i].parent = BrameroBehaviour<LocationManager>.Instance.Location;
        }
    }

	void Update () {
	
	}
}
