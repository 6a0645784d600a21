using UnityEngine;

/// <summary>
/// Same singleton as AresBehaviour; both spellings reach the one Instance per T.
/// </summary>
public class BrameroBehaviour<T> : AresBehaviour<T> where T : MonoBehaviour
{
}
