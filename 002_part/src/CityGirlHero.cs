/*
 * Drives the heroine: animation triggers, movement through a MoveControler, a flying effect and a
 * bird helper. Init must run first, since it finds the Animator and MoveControler and places her
 * at the first dialog position. SetDestination waits one frame, sets the run or walk trigger and
 * hands StopRun to the MoveControler; on arrival StopRun sets the idle trigger when asked to and
 * fires the caller's callback once. FXFly starts a straight flight of effect 0, which Update
 * advances until it lands and then shows effect 1 there.
 */
using UnityEngine;

public class CityGirlHero : BrameroBehaviour<CityGirlHero>
{
    public Sprite[] FlyIcoSprites;
    public GameObject FlyIco;
    public MoveControler moveControler;
    public Animator animator;
    /// <summary>
    /// Remembers the last trigger so that repeated requests for the same animation are not sent to
    /// the Animator again.
    /// </summary>
    string lastNameTrigger = string.Empty;
    private bool NeedStopAnimation = true;
    public void UpdateAnimation(string nameTrigger)
    {
        if (lastNameTrigger != nameTrigger)
        {
            lastNameTrigger = nameTrigger;
            animator.SetTrigger(nameTrigger);
        }
    }

    void Start()
    {
    }

    internal void UpdatePosition(Vector3 pos)
    {
        moveControler.Init(pos);
    }


    #region FX

    /// <summary>
    /// Эффекты героини
    /// </summary>
    public GameObject[] FX = new GameObject[0];


    public GameObject FXShow(int index = 0)
    {
        FX[index].SetActive(true);
        return FX[index];
    }

    GameObject FXControler;

    /// <summary>
    /// Интерполяция с двух активных позиций 0 -1 -> target
    /// </summary>
    Vector3 startMarker;
    Vector3 endMarker;
    float startTime;
    float speed = 150.0f;
    float journeyLength;
    public void FXFly(Vector3 target)
    {
        FXControler = FX[0];
        startTime = Time.time;
        startMarker = FXControler.transform.position;
        endMarker = target;
         journeyLength = Vector3.Distance(startMarker, endMarker);
    }

    void Update()
    {
        if (FXControler != null)
        {
            // Fraction of the path covered at a fixed 150 units per second: with journeyLength
            // 300, one second in gives 0.5 and two seconds give 1, where Lerp clamps to the end
            // marker and the arrival branch runs.
            float distCovered = (Time.time - startTime) * speed;
            float fracJourney = distCovered / journeyLength;
            FXControler.transform.position = Vector3.Lerp(startMarker, endMarker, fracJourney);
            if (FXControler.transform.position == endMarker)
            {
                GameObject ff = FX[1];
                ff.transform.position = FXControler.transform.position;
                ff.SetActive(true);
                FX[0].SetActive(false);
                FXControler = null;
            }
        }
    }

    /// <summary>
    /// Удалить все эффекты
    /// </summary>
    public void FXHide()
    {
        for (int i = 0; i < FX.Length; i++)
        {
            if (FX[i].activeSelf)
            {
                FX[i].SetActive(false);
            }
        }
    }
    #endregion


    /// <summary>
    /// Выбор при создании эфбукта
    /// </summary>
    internal void FlyIcoActivated(int v)
    {

        // Each call spawns a new copy of the FlyIco template at the template's position, tilted 45
        // degrees about x, showing sprite v.
        GameObject g = (GameObject)Instantiate(FlyIco, FlyIco.transform.position, Quaternion.Euler(new Vector3(45, 0, 0)));
        g.GetComponent<FlyIco>().Init(FlyIcoSprites[v]);
    }

    public void Init()
    {
        animator = transform.Find("Girl_hero_core").GetComponent<Animator>();
        transform.position = HoldPositions.addYPosition(HoldPositions.Instance.FirstDialogHeroPosition);
        moveControler = GetComponent<MoveControler>();
        moveControler.Init();
        transform.parent = null;
        moveControler.UpdateSpeedRun(2.5f);
    }
    public void SetDestination(Vector3 pos, MoveControler.Stop stopRun = null, bool isRunning = true,bool needStopAnimation = true)
    {
        if (BrameroDebug.DebugMode)
            return;

        StartCoroutine(SetDestinationRoutine(pos, stopRun, isRunning, needStopAnimation));
    }

    System.Collections.IEnumerator SetDestinationRoutine(Vector3 pos, MoveControler.Stop stopRun, bool isRunning, bool needStopAnimation)
    {
        yield return null;
        NeedStopAnimation = needStopAnimation;
        UpdateAnimation(isRunning ? "is_running" : "is_walking");
        // The caller's callback is kept here and StopRun is passed instead, so the idle animation
        // is handled before the caller is told.
        CB = stopRun;
        moveControler.SetDestination(pos, StopRun, isRunning);
    }
    MoveControler.Stop CB;
    public void StopRun()
    {
        if (NeedStopAnimation)
        {
            UpdateAnimation("is_standing_idle");
        }
        if (CB != null)
        {
            CB();
            CB = null;
        }
    }

    internal void BirdActivated(MoveControler.Stop cb)
    {
        transform.Find("Bird").GetComponent<BirdControler>().Init(cb);
    }

    internal void UpdateVisible(bool v)
    {
        transform.Find("Girl_hero_core").gameObject.SetActive(v);
    }
}
