/*
 * Forwards a press, using this GameObject's name, to the location or match-3 editor.
 */
using UnityEngine;

public class EditorPressButton : MonoBehaviour
{
	public bool isEditorLocation = true;

	public void Press()
	{
		if (isEditorLocation)
		{
			LocationEditor.Instance.PressMenuButton(name);
		}
		else
		{
			EditorMatch3.Instance.PressMenuButton(name);
		}
	}
}
