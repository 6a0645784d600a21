/*
 * Holds one serializable pair of a string key and an integer value.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class GlobalTask
{
    public string Key;
    public int Value;

    public GlobalTask(String Key, int Value)
    {
        this.Key = Key;
        this.Value = Value;
    }
}
