/*
 * Loads help texts from XML in streaming assets into a map from integer key to text when the
 * component wakes, and serves them through GetText. From the seventh node read on, each element
 * name becomes the current tag, and each text node is stored under the number after the tag's
 * first two characters. If reading the primary file throws at any point, the partial map is
 * cleared and a fallback file is read the same way, with no further catch.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;

public class Localization : MonoBehaviour
{
    private Dictionary<int, string> Data = new Dictionary<int, string>();

    public static Localization Instance { get; private set; }
    void Awake()
    {
        Localization.Instance = this;
        var path = Application.streamingAssetsPath + "/Localization/Helps.xml"; // Helps
        XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
        xmlDoc.XmlResolver = null;
        string Tag=null;
        try
        {
            // Parses the whole file first, so a malformed file goes to the fallback before any
            // entry is stored.
            xmlDoc.Load(path);
            
            using (var reader = new XmlTextReader(path))
            {
                reader.XmlResolver = null;
            
                int c1 = 0;
                while (reader.Read())
                {                
                    // c1 counts every node, including whitespace and the declaration, so elements
                    // among the first six nodes set no tag.
                    if (reader.NodeType == XmlNodeType.Element && c1 > 5)
                        Tag = reader.Name; // Helps
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        // Example: a tag ab12 gives key 12; a non-numeric or out-of-range suffix,
                        // or a repeated key at Data.Add, throws and sends control to the fallback.
                        int key = Convert.ToInt16(Tag.Substring(2, Tag.Length - 2));

                        Data.Add(key, reader.Value.Trim());
                    }
                    c1++;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Загрузил дефолтную xml-ку." + ex.Message);            
            // The entries of the failed read are dropped, so the fallback file is read whole.
            Data.Clear();
            path = Application.streamingAssetsPath + "/AmegamiAssets/LocResources/Helps-EN.xml";
            using (var reader = new XmlTextReader(path))
            {
                reader.XmlResolver = null;
                int c1 = 0;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && c1 > 5)
                        Tag = reader.Name;
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        int key = Convert.ToInt16(Tag.Substring(2, Tag.Length - 2));
                        Data.Add(key, reader.Value.Trim());
                    }
                    c1++;
                }
            }
        }
    }
	
	
	       
    public string GetText(int index)
    {
        // A missing index logs an error and returns the message text, so callers always get a
        // string and never null.
        if (Data.ContainsKey(index))
            return Data[index].Trim();
        else
        {
            Debug.LogError("Не найден текст с индексом !" + index + "!");
            return "Не найден текст с индексом !" + index + "!";
        }
    }	
	
}
