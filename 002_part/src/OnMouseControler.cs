/*
 * Turns a sprite with a collider into a press button. Pressing shows sprites[1] and plays a click,
 * and moving off restores sprites[0]. Releasing while still armed tells CavePanel and
 * LocationManager to use the road numbered Arrow.
 */
using UnityEngine;

public class OnMouseControler : MonoBehaviour
{
    SpriteRenderer spr;
    [HideInInspector]
    public Sprite[] sprites = new Sprite[2];
    public int Arrow;
    bool isPressedDown = false;
    void Awake()
    {
        spr = transform.Find("ico").GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        isPressedDown = false;
        spr.sprite = sprites[0];
    }

    private void OnMouseDown()
    {
        spr.sprite = sprites[1];
        SoundManager.StartSound((int)GameSound.ClickStone, false, SoundManager.SoundType.GameEvent);
        isPressedDown = true;
    }

    private void OnMouseExit()
    {
        spr.sprite = sprites[0];
        // OnMouseUp fires even after the pointer leaves, so disarming here stops a release outside
        // from counting.
        isPressedDown = false;
    }
    private void OnMouseUp()
    {
        if (isPressedDown)
        {
            AresBehaviour<CavePanel>.Instance.SetDown();
            AresBehaviour<LocationManager>.Instance.DisableArrows();
            AresBehaviour<LocationManager>.Instance.UpdateRoad(Arrow);
        }
    }
}
