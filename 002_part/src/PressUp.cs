/*
 * Destroys its GameObject when a mouse press begun on its collider is released.
 */
using UnityEngine;

public class PressUp : MonoBehaviour
{
    private void OnMouseUp()
    {
        Destroy(gameObject);
    }
}
