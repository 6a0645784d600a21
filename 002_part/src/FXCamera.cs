using UnityEngine;

public class FXCamera : BrameroBehaviour<FXCamera>
{
    public Camera cam;
    void Start()
    {
        cam = gameObject.GetComponent<Camera>();
    }

    /// <summary>
    /// Отдать позицию для позиционирования эмиттера
    /// </summary>
    public Vector3 GetScreenPosition(Vector3 v)
    {
        // Screen pixels come from this camera. cam is set in Start, so calls before Start fail.
        return cam.WorldToScreenPoint(v);
    }

    /// <summary>
    /// Конвертация из оконной позиции
    /// </summary>
    public Vector3 ConvertWindowPosition(Vector3 v)
    {
        // v is in normalized window coordinates 0..1. The z of 10 is added after conversion, as a
        // world offset.
        Vector3 np = v;
        np.x *= Screen.width;
        np.y *= Screen.height;
        np = cam.ScreenToWorldPoint(np);
        np.z += 10;
        return np;
    }
}
