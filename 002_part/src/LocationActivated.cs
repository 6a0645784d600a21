using UnityEngine;

public class LocationActivated : MonoBehaviour {

    /// <summary>
    /// номер локации
    /// </summary>
    public string NumberLocation = string.Empty;
}
