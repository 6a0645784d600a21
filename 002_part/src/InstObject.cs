/*
 * Bundles a spawned GameObject with its scale, colour and save indices, where -1 means a sprite,
 * location or point count was not given.
 */
using UnityEngine;

public class InstObject
{
    public GameObject inst;
    public Vector3 localScale;
    public Vector3 localEuler;
    public Color color;
    public int NumberSprite;
    public int NumberMatch3Location;
    public string NumberLocation;
    public int CountPointForFinish;

    /// <summary>
    /// localEuler and NumberLocation are not set here and keep their defaults until assigned
    /// directly.
    /// </summary>
    public InstObject(GameObject go, Vector3 sc, Color col, int numberTexture = -1, int match3NumberSave = -1, int countPointForFinish = -1)
    {
        inst = go;
        localScale = sc;
        color = col;
        NumberSprite = numberTexture;
        NumberMatch3Location = match3NumberSave;
        CountPointForFinish = countPointForFinish;
    }
}
