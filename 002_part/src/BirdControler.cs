/*
 * Flies a child bird object along waypoints read from a "Route" child and reports completion
 * through a callback. Init registers one running quest task, collects the waypoints and starts a
 * four-second timer, while each Update steers and moves the bird toward the first remaining
 * waypoint. The callback fires from whichever comes first, the timer or the last waypoint, and is
 * cleared right after, so the task counter is decremented once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BirdControler : MonoBehaviour
{
    MoveControler.Stop CB;
    Transform b;
    Vector3 CurPos;
    public List<Vector3> Route = new List<Vector3>();
    public float Speed = 3.3f;
    public float Root = 3.3f;

    public void Init(MoveControler.Stop cb = null)
    {
        QuestManager.Instance.TaskInProcess++;
        Transform Route = transform.Find("Route");
        for (int i = 0; i < Route.childCount; i++)
            this.Route.Add(Route.Find(i.ToString()).position);

        b = transform.Find("Bird1(anim1)");
        gameObject.SetActive(true);
        // An empty delegate replaces a null callback so the counter decrement in either completion
        // path still runs.
        CB = cb ?? delegate { };
        StartCoroutine(CallBackRoutine());
    }

    IEnumerator CallBackRoutine()
    {
        yield return new WaitForSeconds(4);
        if (CB != null)
        {
            QuestManager.Instance.TaskInProcess--;
            CB();
            CB = null;
        }
    }

    void Update()
    {
        Run();
    }

    void Run()
    {
        if (Route.Count > 0)
        {

            Vector3 lookVector = Route[0] - b.position;
            if (lookVector != Vector3.zero)
            {
                b.rotation = Quaternion.Slerp(b.rotation,
                                              Quaternion.LookRotation(lookVector),
                                              Root * Time.deltaTime);
            }
            b.position += b.forward * Speed * Time.deltaTime;
            if (Vector3.Distance(b.position, Route[0]) < 1.4f)
            {
                CurPos = Route[0];
                Route.Remove(Route[0]);
                if (Route.Count == 0)
                {
                    if (CB != null)
                    {
                        QuestManager.Instance.TaskInProcess--;
                        CB();
                        CB = null;
                    }
                    Destroy(gameObject);
                }


            }
        }
    }
}
