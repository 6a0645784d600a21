/*
 * Slides this object from an off-screen start, chosen by directType, to a finish point given in
 * viewport coordinates or passed in as a screen point. Init activates the object, resolves both
 * points through FXCamera's camera, stores their distance and starts Run. Every 0.02 seconds Run
 * moves the object by a step that grows over the first half of the distance and shrinks over the
 * second half. It then walks back over any overshoot and finally snaps to the finish.
 */
using UnityEngine;
using System.Collections;

public class WindowRun : MonoBehaviour {

    public DirectType directType;
    public Vector3 ViewportFinishPosition = Vector3.zero;
    
    /// <summary>
    /// Added to the step each tick in the first half and subtracted at three quarters of its value
    /// in the second half. With 2.5 the steps run 3.5, 6, 8.5 and so on, then fall by 1.875 per
    /// tick.
    /// </summary>
    public  float stepAcceleration = 2.5f;
    /// <summary>
    /// When nonzero, the forward loop may pass the finish and the second loop then walks back this
    /// far per tick. When zero, a step that would pass the finish lands exactly on it instead.
    /// </summary>
    public float stepBack = 2.5f;
    


    Vector2 StartPosition;
    Vector2 FinishPosition;

    float MaxDistace;

    /// <summary>
    /// A passed position replaces ViewportFinishPosition, and the Vector2 cast drops its z. Each
    /// call starts another Run coroutine without stopping one that is already running.
    /// </summary>
    internal void Init(Vector3? position = null)
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        // Offsets are in viewport units, so -0.5 starts half a screen beyond the left edge and 1.5
        // half a screen beyond the right or top edge; any other direction keeps the last start.
        switch(directType)
        {
            case DirectType.Left:
                StartPosition = FXCamera.Instance.cam.ViewportToScreenPoint(new Vector3(-0.5f,0f,0f));
                break;
            case DirectType.Right:
                StartPosition = FXCamera.Instance.cam.ViewportToScreenPoint(new Vector3(1.5f, 0f, 0f));
                break;
            case DirectType.Up:
                StartPosition = FXCamera.Instance.cam.ViewportToScreenPoint(new Vector3(0f, 1.5f, 0f));
                break;
            case DirectType.Down:
                StartPosition = FXCamera.Instance.cam.ViewportToScreenPoint(new Vector3(0f, -0.5f, 0f));
                break;
            case DirectType.LeftUp:
                StartPosition = FXCamera.Instance.cam.ViewportToScreenPoint(new Vector3(-0.5f, 1.5f, 0f));
                break;
            case DirectType.RightUp:
                StartPosition = FXCamera.Instance.cam.ViewportToScreenPoint(new Vector3(1.5f, 1.5f, 0f));
                break;
            case DirectType.RightDown:
                StartPosition = FXCamera.Instance.cam.ViewportToScreenPoint(new Vector3(1.5f, -0.5f, 0f));
                break;
            case DirectType.LeftDown:
                StartPosition = FXCamera.Instance.cam.ViewportToScreenPoint(new Vector3(-0.5f, -0.5f, 0f));
                break;
        }
       
        FinishPosition = FXCamera.Instance.cam.ViewportToScreenPoint(ViewportFinishPosition);
        if (position!=null)
        {
            FinishPosition = (Vector2)position.Value;
        }
        // Both points are Vector2, so this distance ignores z.
        MaxDistace = Vector3.Distance(StartPosition, FinishPosition);
        StartCoroutine(Run());
    }


       IEnumerator Run()
    {
        this.transform.position = StartPosition;
        Vector3 direct = FinishPosition - StartPosition; direct.Normalize();
        float CurDistance = 0;
        float acceleration = 1;
        while (CurDistance < MaxDistace)
        {
            // This distance is taken before the tick's move, so the loop can exit one step beyond
            // MaxDistace.
            CurDistance = Vector3.Distance( this.transform.position, StartPosition);

            if (CurDistance < MaxDistace * 0.5f)
            {
                acceleration += stepAcceleration;
            }
            else
            {
                acceleration -=stepAcceleration*0.75f;
            }

            // The floor keeps the object moving during the slowdown instead of stalling or
            // reversing.
            if (acceleration < 0.5f) acceleration = 0.5f;

            if (stepBack != 0 || Vector3.Distance(this.transform.position + direct * acceleration, StartPosition) < MaxDistace)
            {
                this.transform.position += direct * acceleration;
            }
            else
            {
                this.transform.position = FinishPosition;
            }
            yield return  new WaitForSeconds(0.02f);
        }
        // This loop runs only after an overshoot. It measures and then moves, so it ends one step
        // back inside the distance, and the snap below corrects that.
        while (CurDistance > MaxDistace)
        {
            CurDistance = Vector3.Distance(this.transform.position, StartPosition);
            this.transform.position -= direct * stepBack;
            yield return new WaitForSeconds(0.02f);
        }
        this.transform.position = FinishPosition;
    }
}
