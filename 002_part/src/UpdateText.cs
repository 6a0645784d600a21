/*
 * On Start, replaces the sibling Text component's content with the localized string for Number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateText : MonoBehaviour
{
    public int Number=-1;

   void Start()
    {
       // Any exception in this block, including one from GetText, logs the same missing-Text
       // message.
       try
        {
            this.GetComponent<Text>().text = Localization.Instance.GetText(Number);
        }
        catch
        {
            Debug.LogError(this.name+" Не содержит скрипт Text");
        }
    }
}
