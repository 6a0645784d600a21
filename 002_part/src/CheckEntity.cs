/*
 * Holds one scene object's saved state: its name, position, scale, local Euler rotation and sprite
 * color, plus sprite, location, save-key and finish-point values. The constructor splits each
 * Vector3 and the Color into separate float fields.
 */
using UnityEngine;

[System.Serializable()]
public class CheckEntity
{
    public string Name;
    public float PositionX;
    public float PositionY;
    public float PositionZ;
    public float ScaleX;
    public float ScaleY;
    public float ScaleZ;
    public float LocalEulerX;
    public float LocalEulerY;
    public float LocalEulerZ;
    public float R;
    public float G;
    public float B;
    public float A;
    /// <summary>
    /// These -1 and empty defaults never survive the constructor, because it assigns every field
    /// from its arguments.
    /// </summary>
    public int NumberSprite = -1;
    public int NumberMatch3Location = -1;
    public string LocNumberSave = string.Empty;
    public int CountPointForFinish = -1;

    /// <summary>
    /// Each argument is copied straight into its field with no checks, so a null name or save key
    /// is stored as given.
    /// </summary>
    public CheckEntity(string _Name, Vector3 _Position, Vector3 _Scale, Vector3 _LocalEuler, Color sprRGBA, int _NumberSprite, int _NumberMatch3Location, string _locNumberSave, int _countPointForFinish)
    {
        Name = _Name;
        PositionX = _Position.x;
        PositionY = _Position.y;
        PositionZ = _Position.z;
        ScaleX = _Scale.x;
        ScaleY = _Scale.y;
        ScaleZ = _Scale.z;
        LocalEulerX = _LocalEuler.x;
        LocalEulerY = _LocalEuler.y;
        LocalEulerZ = _LocalEuler.z;
        R = sprRGBA.r;
        G = sprRGBA.g;
        B = sprRGBA.b;
        A = sprRGBA.a;
        NumberSprite = _NumberSprite;
        NumberMatch3Location = _NumberMatch3Location;
        LocNumberSave = _locNumberSave;
        CountPointForFinish = _countPointForFinish;
    }
}
