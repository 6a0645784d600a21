/*
 * Moves a character along a route found by a wave search on the grid held by PathManager. Init
 * copies the grid size and sets CurPos, and it must come before SetDestination. SetDestination
 * takes a fresh copy of the grid and labels the start cell 0. It floods free cells (Status -1) in
 * eight directions with growing step numbers until the finish is labelled, then walks back down
 * the numbers to fill Route. Each Update moves toward Route[0], drops points as they are reached
 * and calls the stored callback when the last one is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveControler : MonoBehaviour
{
    /// <summary>
    /// Points still to visit, nearest first; the start cell is never included and the finish is
    /// always last.
    /// </summary>
    public List<Vector3> Route = new List<Vector3>();
    /// <summary>
    /// корректировка Вектора
    /// </summary>
    public Vector3 CurPos;
    Vector3 FinPos;
    private Animator animator = null;

    /// <summary>
    /// Per-search copy of the grid whose Status values the search overwrites.
    /// </summary>
    private Point[,] arPoints;
    private int Height;
    private int Width;
    Stop StopRunCallBack;
    float speed = 1;
    /// <summary>
    /// Флаг бега
    /// </summary>
    public bool IsRuning = false;
    private string lastAnimName = string.Empty;

    /// <summary>
    /// Extra speed factor for the current route, reset to 1 when the route ends.
    /// </summary>
    public float Sp = 1;
    private float SpeedRun = 2;

    private void OnEnable()
    {
        // Expects at least one child; the Animator is taken from that child's Anim object when
        // present.
        Transform obj = transform.GetChild(0);
        if (obj != null)
        {
            Transform animObj = obj.Find("Anim");
            if (animObj != null)
                animator = animObj.GetComponent<Animator>();
        }

        StartCoroutine(UpdateAnimationRotine());
    }

    IEnumerator UpdateAnimationRotine()
    {
        yield return new WaitForEndOfFrame();
        UpdateAnimation(AnimalAnimType.Run);
    }


    void Update()
    {
        Run();
    }

    private void Run()
    {
        if (Route.Count > 0)
        {
            Vector3 direction = Route[0] - transform.position;
            if (direction != Vector3.zero)
            {
                // A slerp fraction of Speed × 2.5 × deltaTime turns the character gradually toward
                // the next point.
                transform.rotation = Quaternion.Slerp(
                  transform.rotation, Quaternion.LookRotation(direction), Speed * 2.5f * Time.deltaTime);
            }
            // At Speed 1.3, Sp 1 and a 0.02 s frame, the step is 0.026 units.
            transform.position += (Route[0] - transform.position).normalized * Speed * Time.deltaTime * Sp;
            // Within 0.1 counts as reached, and CurPos is snapped to the exact grid point so the
            // next search can find its start cell.
            if (Vector3.Distance(transform.position, Route[0]) < 0.1f)
            {
                CurPos = Route[0];
                Route.Remove(Route[0]);
                if (Route.Count == 0)
                {
                    if (Sp != 1)
                    {
                        Sp = 1;
                    }
                    // The callback fires only when a non-empty route is finished; an empty route
                    // never calls it.
                    StopRun();
                }
            }
        }
    }
    // Остановка перемещения
    private void StopRun()
    {
        StopRunCallBack();
    }
    /// <summary>
    /// Указание финишной точки
    /// </summary>
    public void SetDestination(Vector3 finishPosition, Stop stopRunCallBack, bool isRuning = false)
    {
        IsRuning = isRuning;
        // With Height and Width still 0 because Init was not called, the scans find nothing and
        // Route stays empty.
        FindPath(finishPosition);
        if (Route.Count == 0)
            Debug.Log("Путь не найден " + finishPosition);

        StopRunCallBack = stopRunCallBack;
        UpdateAnimation(AnimalAnimType.Run);
    }

    private void OnDisable()
    {
        // Cleared so the next enable fires the run trigger again.
        lastAnimName = string.Empty;
    }
    private void UpdateAnimation(AnimalAnimType t)
    {
        string animName = string.Empty;
        switch (t)
        {
            case AnimalAnimType.Run:
                // The trigger is picked by GameObject name; any other name leaves it empty and
                // nothing is set.
                if (name == "BabyBird")
                {
                    animName = "BabyBird_walk";
                }
                else if (name == "Dragon2")
                {
                    animName = "Dragon2_fly";
                }
                else if (name == "Green_bee")
                {
                    animName = "Green_bee_fly";
                }
                else if (name == "RedDragon")
                {
                    animName = "RedDragon_fly";
                }
                else if (name == "Tom_cat1")
                {
                    animName = "Tom_cave_walk1";
                }
                else if (name == "Tom_cat2")
                {
                    animName = "Tom_cave_walk1";
                }
                break;
        }

        // Skips a trigger equal to the last one, so repeated calls do not restart the animation.
        if (lastAnimName != animName && animName != string.Empty)
        {
            lastAnimName = animName;
            try
            {
                // If no Animator was found in OnEnable this throws, and the catch logs the
                // object's name instead.
                animator.SetTrigger(animName);
            }
            catch
            {
                Debug.LogError(name);
            }
        }
    }

    public delegate void Stop();

    /// <summary>
    ///Поиск  пути.
    /// </summary>
    private void FindPath(Vector3 finishPosition)
    {
        Route.Clear();
        // Works on a copy so the Status marks never reach PathManager's shared matrix.
        arPoints = AresBehaviour<PathManager>.Instance.GetTable();
        int FinFirstInd = -1, FinSecondInd = -1;
        bool PuthNotFound = false;
        int CountSteps = 0;
        // The finish is located first, then the start is marked 0, then the wave runs, and then
        // the route is traced back.
        if (SeachIndexesFinPosition(ref finishPosition, ref FinFirstInd, ref FinSecondInd))
        {
            if (SearchSelfZeroPoint())
            {
                // Still -1 when the finish cell has Status -2, because the search returned true
                // but recorded no indices.
                if (FinFirstInd != -1)
                {
                    //Создаем волновую матрицу.
                    SearchPathForward(ref FinFirstInd, ref FinSecondInd, ref PuthNotFound, ref CountSteps);
                }
                else
                {
                    Debug.Log("Не найдена конечная позиция " + finishPosition);
                    return;
                }
            }
            else
            {
                Debug.Log("Не найдена стартовая позиция " + CurPos);
                return;
            }
            //Переход в обратном порядке от конечной к начальной
            if (!PuthNotFound)
            {
                SearchPathBack(FinFirstInd, FinSecondInd, CountSteps);
            }
            else
            {
                Debug.Log("PuthNotFound");
            }

        }
        else
        {
            Debug.Log("Финишная позиция не найдена " + finishPosition);
        }
    }

    /// <summary>
    /// Найдем стартовую точку для анимала
    /// </summary>
    private bool SearchSelfZeroPoint()
    {
        ////Подготавливаем волновую матрцу заранее//////////////////////
        for (int iii = 0; iii < Height; iii++)
        {
            for (int jjj = 0; jjj < Width; jjj++)
            {
                // The first matching cell is used only if it is free; a start on a blocked cell
                // makes the search fail.
                if (CurPos == arPoints[iii, jjj].Position)
                {
                    if (arPoints[iii, jjj].Status == -1)
                    {
                        arPoints[iii, jjj].Status = 0;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    ///  Поиск финишной точки
    /// </summary>
    private bool SeachIndexesFinPosition(ref Vector3 FinPos, ref int FinFirstInd, ref int FinSecondInd)
    {
        for (int iii = 0; iii < Height; iii++)
        {
            for (int jjj = 0; jjj < Width; jjj++)
            {
                if (arPoints[iii, jjj].Position == FinPos)
                {
                    if (arPoints[iii, jjj].Status != -2)
                    {
                        FinFirstInd = iii;
                        FinSecondInd = jjj;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    //Создание волновой матрицы
    private void SearchPathForward(ref int FinFirstInd, ref int FinSecondInd, ref bool PuthNotFound, ref int CountSteps)
    {
        // Each pass scans the whole grid and labels every free neighbour (four straight, four
        // diagonal) of cells numbered step with step + 1, so a cell's number is its step count
        // from the start.
        int step = 0;
        bool boolCreateWave = true;
        while (boolCreateWave)
        {
            for (int iii = 0; iii < Height; iii++)
            {
                for (int jjj = 0; jjj < Width; jjj++)
                {
                    if (arPoints[iii, jjj].Status == step)
                    {
                        if (iii - 1 > -1 && arPoints[iii - 1, jjj].Status == -1)
                        {
                            arPoints[iii - 1, jjj].Status = step + 1;
                        }
                        if (jjj - 1 > -1 && arPoints[iii, jjj - 1].Status == -1)
                        {
                            arPoints[iii, jjj - 1].Status = step + 1;
                        }
                        if (iii + 1 < Height && arPoints[iii + 1, jjj].Status == -1)
                        {
                            arPoints[iii + 1, jjj].Status = step + 1;
                        }
                        if (jjj + 1 < Width && arPoints[iii, jjj + 1].Status == -1)
                        {
                            arPoints[iii, jjj + 1].Status = step + 1;
                        }
                        if (iii - 1 > -1 && jjj - 1 > -1 && arPoints[iii - 1, jjj - 1].Status == -1)
                        {
                            arPoints[iii - 1, jjj - 1].Status = step + 1;
                        }
                        if (iii - 1 > -1 && jjj + 1 < Width && arPoints[iii - 1, jjj + 1].Status == -1)
                        {
                            arPoints[iii - 1, jjj + 1].Status = step + 1;
                        }
                        if (iii + 1 < Height && jjj - 1 > -1 && arPoints[iii + 1, jjj - 1].Status == -1)
                        {
                            arPoints[iii + 1, jjj - 1].Status = step + 1;
                        }
                        if (iii + 1 < Height && jjj + 1 < Width && arPoints[iii + 1, jjj + 1].Status == -1)
                        {
                            arPoints[iii + 1, jjj + 1].Status = step + 1;
                        }
                    }
                }
            }
            step++;
            // Stops once the finish has a number; a finish equal to the start (0) gives CountSteps
            // 1.
            if (arPoints[FinFirstInd, FinSecondInd].Status > -1)
            {
                if (arPoints[FinFirstInd, FinSecondInd].Status != 0)
                    CountSteps = arPoints[FinFirstInd, FinSecondInd].Status;
                else
                    CountSteps = 1;
                boolCreateWave = false;
            }
            // More passes than cells means the finish cannot be labelled, so the search is marked
            // failed.
            if (step > Width * Height)
            {
                PuthNotFound = true;
                boolCreateWave = false;
            }
        }
    }

    private void SearchPathBack(int FinFirstInd, int FinSecondInd, int CountSteps)
    {
        // Trace example: a finish numbered 3 is added, then a neighbour numbered 2, then one
        // numbered 1, giving [1, 2, finish]; the 0 start cell is left out.
        Route.Add(arPoints[FinFirstInd, FinSecondInd].Position);
        CountSteps--;
        int IndeSana = 0;
        while (CountSteps > 0)
        {
            IndeSana++;
            // Caps the walk at 1500 moves and logs the object name if the cap is hit.
            if (IndeSana > 1500)
            {
                Debug.LogError("Вечный цикл name " + name);
                break;
            }

            // Straight neighbours are tried before diagonal ones, so ties favour straight moves.
            if (FinFirstInd - 1 > -1 && arPoints[FinFirstInd - 1, FinSecondInd].Status == CountSteps)
            {
                FinFirstInd -= 1;
            }
            else if (FinSecondInd - 1 > -1 && arPoints[FinFirstInd, FinSecondInd - 1].Status == CountSteps)
            {
                FinSecondInd -= 1;
            }
            else if (FinFirstInd + 1 < Height && arPoints[FinFirstInd + 1, FinSecondInd].Status == CountSteps)
            {
                FinFirstInd += 1;
            }
            else if (FinSecondInd + 1 < Width && arPoints[FinFirstInd, FinSecondInd + 1].Status == CountSteps)
            {
                FinSecondInd += 1;
            }
            else
            if (FinFirstInd - 1 > -1 && FinSecondInd - 1 > -1 && arPoints[FinFirstInd - 1, FinSecondInd - 1].Status == CountSteps)
            {
                FinFirstInd -= 1;
                FinSecondInd -= 1;
            }
            else if (FinFirstInd + 1 < Height && FinSecondInd - 1 > -1 && arPoints[FinFirstInd + 1, FinSecondInd - 1].Status == CountSteps)
            {
                FinFirstInd += 1;
                FinSecondInd -= 1;
            }
            else if (FinFirstInd + 1 < Height && FinSecondInd + 1 < Width && arPoints[FinFirstInd + 1, FinSecondInd + 1].Status == CountSteps)
            {
                FinFirstInd += 1;
                FinSecondInd += 1;
            }
            else if (FinFirstInd - 1 > -1 && FinSecondInd + 1 < Width && arPoints[FinFirstInd - 1, FinSecondInd + 1].Status == CountSteps)
            {
                FinFirstInd -= 1;
                FinSecondInd += 1;
            }
            // Inserted at the front so Route runs from the start side to the finish.
            Route.Insert(0, arPoints[FinFirstInd, FinSecondInd].Position);
            CountSteps--;
        }
    }

    public void UpdateSpeedRun(float sp)
    {
        SpeedRun = sp;
    }

    public float Speed
    {
        // With speed 1, this is 2 when running (the default SpeedRun) and 1.3 otherwise.
        get { return speed * (IsRuning ? SpeedRun : 1.3f) ; }
        set { speed = value; }
    }

    internal void Init(Vector3? pos = null)
    {
        Height = AresBehaviour<PathManager>.Instance.Height;
        Width = AresBehaviour<PathManager>.Instance.Width;
        if (pos != null)
            transform.position = pos.Value;
        // The next search looks for this exact point in the grid.
        CurPos = transform.position;
    }
}
