/*
 * Holds a sprite array, assigned in the Inspector, for other code to read.
 */
using UnityEngine;

public class IcoQuest : AresBehaviour<IcoQuest>
{
	public Sprite[] QuestSprites;
}
