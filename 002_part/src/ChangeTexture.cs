/*
 * Swaps the sprite on a SpriteRenderer, either by index or at random, and keeps every live
 * instance in a static list so other code can reach them all.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChangeTexture : MonoBehaviour
{
    SpriteRenderer spr;
    public Sprite[] arSprites;

    public static List<ChangeTexture> lstChangeTexture = new List<ChangeTexture>();

    void Awake()
    {
        // Each instance is registered in a static list and leaves it when destroyed.
        lstChangeTexture.Add(this);
        spr = GetComponent<SpriteRenderer>();
        // A wrong name only logs an error; the component still registers and works.
        if (name != "spr")
        {
            Debug.LogError("Обьект должен называться spr , а называется " + name + " Переименуй");
        }
    }
    void OnDestroy()
    {
        lstChangeTexture.Remove(this);
    }

    public void SetTexture(int numSprite)
    {
        // An index at or past the array length, or a null entry, leaves the current sprite
        // unchanged.
        if (arSprites != null)
        {
            if (arSprites.Length > numSprite)
            {
                if (arSprites[numSprite] != null)
                {
                    spr.sprite = arSprites[numSprite];
                }
            }
        }
    }

    public void UpdateRandomTextures()
    {
        if (arSprites != null)
        {
            if (arSprites.Length > 0)
            {
                int indexSprite = -1;
                // Up to 1000 random picks look for a non-null entry; if all of them fail, the last
                // pick is assigned anyway, even if it is null.
                for (int i = 0; i < 1000; i++)
                {
                    indexSprite = Random.Range(0, arSprites.Length);
                    if (arSprites[indexSprite] != null)
                        break;
                }
                spr.sprite = arSprites[indexSprite];
            }
        }
    }
}
