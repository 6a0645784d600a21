/*
 * Holds editor UI references; its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorGame : AresBehaviour<EditorGame>
{
	public GameObject Menu, uiButton, sprButton;
	public RectTransform Content;
	public Text tmCurElement;


	private void Start()
	{
	}

	private void Update()
	{
	}
}
