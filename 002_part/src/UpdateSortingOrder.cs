/*
 * In Awake, sets this object's TrailRenderer sorting layer to SortingLayerName, which defaults to
 * "FX".
 */
using UnityEngine;

public class UpdateSortingOrder : MonoBehaviour {
	public string SortingLayerName = "FX";
	void Awake () {
		this.GetComponent<TrailRenderer>().sortingLayerName = SortingLayerName;
	}
}
