/*
 * Component whose Start and Update are empty, so attaching it changes nothing.
 */
using UnityEngine;

public class CheckForEditor : MonoBehaviour
{
    void Start()
    {
    }

    
    void Update()
    {
    }
}
