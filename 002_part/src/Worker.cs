/*
 * Places an agent on the path grid and, when autoRun is set, keeps it travelling between random
 * PathManager positions. Start waits three end-of-frame yields before Init runs. Init registers
 * workers with CityManager, positions the object and initializes the sibling MoveControler.
 * StopRun is passed as the arrival callback, so each arrival requests the next random destination.
 */
using UnityEngine;
using System.Collections;
using System;
using Random = UnityEngine.Random;
using System.Collections.Generic;

public class Worker : MonoBehaviour
{
    private MoveControler moveControler;
    public bool autoRun = true;
    public bool randomStartposition = true;

    public bool isWorker = false;
    // Use this for initialization
    void Start ()
    {
        StartCoroutine(AutoInit());
    }

    IEnumerator AutoInit()
    {
        for (int i = 0; i < 3; i++)
            yield return new WaitForEndOfFrame();
        Init();
        // When autoRun is true, Init has already set a destination, so this issues a second
        // SetDestination.
        if (autoRun)
            moveControler.SetDestination(BrameroBehaviour<PathManager>.Instance.GetRandomPosition(), StopRun, false);
    }

    /// <summary>
    /// moveControler is assigned only in Init, so calling this earlier fails.
    /// </summary>
    public void SetDestination(Vector3 pos,MoveControler.Stop stopRun = null)
    {
        moveControler.SetDestination(pos, stopRun,false);
    }
            
    public void Init( )
    {
        if (isWorker)
        {
            BrameroBehaviour<CityManager>.Instance.lstWorkers.Add(this);
        }
        if (randomStartposition)
            this.transform.position = BrameroBehaviour<PathManager>.Instance.GetRandomPosition();
        else
        {
            // A fixed start truncates x and z toward zero and sets the height to 0.1. For example,
            // (3.7, 2, -1.4) becomes (3, 0.1, -1).
            Vector3 ss = this.transform.position;
            ss.y = 0.1f;
            ss.x = (int)ss.x;
            ss.z = (int)ss.z;
            this.transform.position = ss;
 
        }
        moveControler = this.GetComponent<MoveControler>();
        moveControler.Init();
        if( autoRun)
            moveControler.SetDestination(BrameroBehaviour<PathManager>.Instance.GetRandomPosition(), StopRun,false);
    }

    /// <summary>
    /// Because this passes itself as the callback, each completed trip chains another one
    /// indefinitely.
    /// </summary>
    public void StopRun()
    {
        moveControler.SetDestination(BrameroBehaviour<PathManager>.Instance.GetRandomPosition(), StopRun,false);
    }

}
