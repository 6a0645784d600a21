/*
 * Moves the hero along a list of road checkpoints and reacts to whatever object sits on each
 * checkpoint. Update steps the transform toward NextPos, and on arrival it advances Index and
 * calls UpdateNextPosition. That method either sets the next target or handles the obstacle there:
 * rewards, chests, keys, creatures, doors, stairs and match-3 blockers. Assigning NextPos is the
 * hub: it moves the old target into LastPos, recomputes distance, direction, speed and animation,
 * and recenters the camera. StopRun and LandingAnimationActivated pause movement, and a queued
 * future road replaces the current one when it runs out. Init must run before movement, because it
 * loads the road and the Animator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroController : BrameroBehaviour<HeroController>
{
    [HideInInspector]
    public GameObject FXSpeedAcceleration;//визуальный эффект ускорения героя
    [HideInInspector]
    public GameObject FXLanding;//визуальный эффект приземление девочки при спуске

    /// <summary>
    /// Counts the remaining targets that get boosted speed. Each NextPos assignment with a value
    /// lowers it by one, and while it is above zero Speed is multiplied by
    /// SkillOptions.SpeedAcceleration. For example, 3 stays boosted for three targets, and the
    /// third assignment drops it to 0 and switches the effect off.
    /// </summary>
    private int speedAccelerationCountCheck = 0;


    public int SpeedAccelerationCountCheck
    {
        get
        {
            return speedAccelerationCountCheck;
        }

        set
        {
            speedAccelerationCountCheck = value;
        }
    }

    /// <summary>
    /// Null means there is no current target, so each Update asks UpdateNextPosition for one.
    /// </summary>
    private Vector3? nextPos = null;

    /// <summary>
    /// True for the 0.5 s landing animation, during which Update does nothing at all.
    /// </summary>
    private bool LandingAnimationActivated = false;

    /// <summary>
    /// Index of the checkpoint in lstRoad being approached or handled. It may equal lstRoad.Count,
    /// which UpdateNextPosition treats as the end of the road.
    /// </summary>
    private int Index;
    private List<RoadCheckEntity> lstRoad;
    private List<RoadCheckEntity> lstRoadInFuture;
    private Animator animator;

    internal void GoBack()
    {
        // Turning back only happens while the current target is not either end of the road, with
        // both ends compared in their offset form.
        if (NextPos != AddOffset(lstRoad[0].Position) && NextPos != AddOffset(lstRoad[lstRoad.Count - 1].Position))
        {

            // The reversal is done on a copy, so the list that was passed to UpdateRoad keeps its
            // order.
            List<RoadCheckEntity> lstNew = new List<RoadCheckEntity>(lstRoad);
            lstNew.Reverse();
            // lstRoad is not null here, so this call only drops any queued route and does not
            // start it.
            UpdateRoadInFuture(null);
            UpdateRoad(lstNew);

            for (int i = 0; i < lstNew.Count; i++)
            {
                // Only x and y are compared, because road positions lack the z shift that
                // AddOffset gives LastPos. For road A,B,C,D with the hero going from B to C, the
                // reversed list is D,C,B,A and Index becomes 2, so the hero heads back to B. With
                // no match, Index stays 0 from UpdateRoad.
                if (lstNew[i].Position.x == LastPos.x && lstNew[i].Position.y == LastPos.y)
                {
                    Index = i;
                    break;
                }

            }
            UpdateNextPosition();
        }
    }

    /// <summary>
    /// Camera focus point set when the hero stops at a pickup-type obstacle. GetDirectType compares
    /// it with LastPos.
    /// </summary>
    public Vector3 ObstaclePosition
    {
        get;
        private set;
    }
    public Vector3 LastPos
    {
        get;
        private set;
    }
    public Vector3? NextPos
    {
        get
        {
            return nextPos;
        }

        private set
        {
            // Order matters here: the previous target becomes LastPos first, so the height
            // comparison in UpdateSpeedAndAnimation and the Distance and direct values below all
            // measure from the point just reached. Assigning null is what records that point.
            if (NextPos.HasValue)
            {
                LastPos = (Vector3)nextPos;

                // The Pokemon follower is moved to the reached point only while Index is still
                // inside the road.
                if (Pokemon.Instance != null && Index < lstRoad.Count)
                {
                    Pokemon.Instance.Init(LastPos);
                }
            }

            nextPos = value;
            if (value.HasValue)
            {
                UpdateSpeedAndAnimation(value);
            }
            // The camera is re-initialised on every assignment, including null.
            CameraControler.Instance.Init(DirectionType.Center, nextPos);
            if (nextPos.HasValue)
            {
                // Distance is the segment length that Update uses to decide when the step would
                // reach or pass the target.
                Distance = Vector3.Distance((Vector3)nextPos, LastPos);
                direct = (NextPos.Value - LastPos).normalized;
            }
        }
    }



    /// <summary>
    /// Picks the base speed and animation by comparing the target height with LastPos. Equal height
    /// means running, or landing if the last trigger was falling. Higher means climbing, and lower
    /// means falling at SpeedDown. The method also spends one boost step. value must be non-null,
    /// because value.Value is read directly.
    /// </summary>
    public void UpdateSpeedAndAnimation(Vector3? value)
    {
        // With the counter at 2, the first call leaves 1 and keeps the effect shown, and the
        // second call reaches 0 and switches off the effect and both skill-panel indicators.
        if (SpeedAccelerationCountCheck > 0)
        {
            SpeedAccelerationCountCheck--;
            if (SpeedAccelerationCountCheck < 1)
            {
                SkillPanel.Instance.UpdateHasteSprite(true);
                FXSpeedAcceleration.SetActive(false);
                SkillPanel.Instance.UpdateSpeedActiveIco(false);
            }
            else
            {
                SkillPanel.Instance.UpdateHasteSprite(false);
                FXSpeedAcceleration.SetActive(true);
            }


        }
        if (LastPos.y == value.Value.y)
        {
            Speed = HeroOptions.Instance.Speed;

            if (lastNameTrigger != "is_falling")
            {

                UpdateAnimation("is_running");
            }
            else
            {//Приземление при спуске
                // lastNameTrigger still holds "is_falling" from the descent, which is how a level
                // arrival after a fall is detected. The coroutine freezes Update for half a
                // second.
                SoundManager.StartSound((int)SoundNames.se_landing, false, SoundManager.SoundType.GameEvent);
                StartCoroutine(LandingAnimation());
                FXLandingActivated();

            }
        }
        else if (LastPos.y < value.Value.y)
        {
            UpdateAnimation("is_climbing");
            Speed = HeroOptions.Instance.Speed;
        }
        else
        {
            UpdateAnimation("is_falling");
            Speed = HeroOptions.Instance.SpeedDown;
        }
    }
    private void FXLandingActivated()
    {
        // A fresh copy of the landing effect is spawned at the hero and removed after 3 seconds.
        GameObject goFX = (GameObject)Instantiate(FXLanding, transform.position, Quaternion.identity);
        goFX.SetActive(true);
        Destroy(goFX, 3);
    }

    /// <summary>
    /// Remembers the last trigger, so UpdateAnimation skips repeats. UpdateSpeedAndAnimation also
    /// reads it to detect landing.
    /// </summary>
    private string lastNameTrigger = string.Empty;

    private IEnumerator LandingAnimation()
    {
        // The trigger is set before the flag, and after 0.5 s the hero goes back to running and
        // Update resumes.
        UpdateAnimation("is_landing");
        LandingAnimationActivated = true;
        yield return new WaitForSeconds(0.5f);
        UpdateAnimation("is_running");
        LandingAnimationActivated = false;
    }

    public void UpdateRoad(List<RoadCheckEntity> road)
    {
        // Replacing the road always restarts at its first checkpoint. A null road leaves lstRoad
        // null, so UpdateNextPosition returns at once.
        Index = 0;
        lstRoad = road;
        if (lstRoad != null && lstRoad.Count > 0)
        {
            // Path arrows are built toward the road's last checkpoint.
            LocationManager.Instance.CreatePathArrowsAndUpdateDirectRoads(lstRoad[lstRoad.Count - 1].Position);
        }
    }
    //выьранный маршрут в будущем
    internal void UpdateRoadInFuture(List<RoadCheckEntity> lstNext)
    {
        // The route waits here until the current road is used up, unless there is no current road,
        // in which case it starts at once and the queue is emptied.
        lstRoadInFuture = lstNext;
        if (lstRoad == null)
        {
            UpdateRoad(lstRoadInFuture);
            lstRoadInFuture = null;
        }
    }
    public void Init()
    {
        // Needs a child named "Girl_hero_core" with an Animator, and a LocationManager road with
        // at least one checkpoint.
        animator = transform.Find("Girl_hero_core").GetComponent<Animator>();
        UpdateRoad(LocationManager.Instance.lstRoad);

        Vector3 pos = AddOffset(lstRoad[0].Position);//меняем для билда
        LastPos = pos;
        transform.position = pos;
        ObstaclePosition = pos;

        Index = 0;
        // The target equals LastPos, so Distance and direct are zero. The first Update therefore
        // snaps in place, raises Index to 1 and asks for the next checkpoint.
        NextPos = AddOffset(lstRoad[0].Position);

        CameraControler.Instance.Init(DirectionType.Center, transform.position, true);

        if (PlayerOptions.Instance.playerName == PlayerName.Editor.ToString())
        {
            gameObject.SetActive(false);
        }

        // Clearing the pause goes through the StopRun setter, which re-applies speed and animation
        // for the current target.
        StopRun = false;
    }

    public void Clear()
    {
        // The pause is set first, so Update stops before the target and the roads are dropped.
        StopRun = true;
        NextPos = null;
        lstRoad = null;
        lstRoadInFuture = null;

    }
    private bool stopRun = false;
    public bool StopRun
    {
        get
        {
            return stopRun;
        }
        set
        {
            stopRun = value;
            // Only releasing the pause has side effects. Setting true just stores the flag.
            if (!value)
            {
                if (NextPos != null)
                {
                    // The same point is set again, so the boost step it takes is given back.
                    if (SpeedAccelerationCountCheck > 0)
                        SpeedAccelerationCountCheck++;
                    UpdateSpeedAndAnimation(NextPos);
                }
            }
        }
    }

    /// <summary>
    /// Unit vector from LastPos to NextPos, set in the NextPos setter.
    /// </summary>
    Vector3 direct;
    float speed;
    public float Speed
    {
        get
        {
            // For example, a base speed of 2 with a multiplier of 1.5 gives 3 while boost steps
            // remain, and 2 otherwise.
            return speed * (SpeedAccelerationCountCheck > 0 ? SkillOptions.Instance.SpeedAcceleration : 1f);
        }

        private set
        {
            speed = value;
        }
    }
    float Distance;
    
    void Update()
    {
        // While landing, the hero neither moves nor picks new targets.
        if (LandingAnimationActivated)
            return;
        if (!StopRun)
        {

            if (NextPos.HasValue)
            {
                Vector3 diff = direct * Speed * Time.deltaTime;

                // Moves only if the new position stays short of the segment length measured from
                // LastPos. Otherwise it snaps exactly onto the target, so the hero cannot
                // overshoot. With Distance 1, the hero 0.9 along and a step of 0.2, 1.1 is not
                // less than 1, so it snaps.
                if (Distance > Vector3.Distance(LastPos, (transform.position + diff)))
                {
                    transform.position += diff;
                }
                else
                {
                    transform.position = NextPos.Value;
                    // Index advances before NextPos is cleared, so the setter's Pokemon check uses
                    // the new index. Clearing NextPos stores the reached point as LastPos before
                    // the next target is chosen.
                    Index++;
                    NextPos = null;
                    UpdateNextPosition();
                }
            }
            else
            {
                // With no target, this polls every frame. That is how a checkpoint freed later,
                // for example by ClearDoorObstacle, is picked up.
                UpdateNextPosition();
            }
        }


    }

    public void ClearDoorObstacle()
    {
        // Requires a current road and an Index inside it. The freed checkpoint is then treated as
        // a plain waypoint on the next poll.
        lstRoad[Index].Obstacle = null;
    }

    /// <summary>
    /// Location id chosen by stairs, a secret entrance or the debug panel, and consumed by
    /// EndLocation.
    /// </summary>
    public string NumberNextLocation;
    void UpdateNextPosition()
    {
        // Without a road there is nothing to do, and Update keeps calling back here.
        if ((lstRoad) == null)
            return;
        if (Index < lstRoad.Count)
        {

            // The hero faces the checkpoint before any obstacle handling.
            ScaleUpdate(AddOffset(lstRoad[Index].Position));
            if (lstRoad[Index].Obstacle != null)
            {

                // Rewards are collected on the spot. The recursive call then finds the same
                // checkpoint empty and makes it the next target, so the hero keeps walking.
                if (isRewardObstacle(lstRoad[Index].Obstacle.name))
                {
                    ActivatedReward(lstRoad[Index].Obstacle.name);
                    lstRoad[Index].Obstacle = null;
                    UpdateNextPosition();
                }
                else
                {
                    Vector3 obstaclePos = lstRoad[Index].Obstacle.transform.position;
                    DirectionType dType;
                    switch (lstRoad[Index].Obstacle.name)
                    {
                        //★
                        case "TreasureСhest":
                            // The chest pauses the hero, starts the coin flight and clears the
                            // checkpoint. The recursive call sets the target while still paused.
                            // StopRunDisable resumes movement once TileManager has no delayed
                            // objects.
                            StopRun = true;
                            lstRoad[Index].Obstacle.transform.Find("Chest1").GetComponent<Animator>().SetTrigger("OpenChest");
                            StartCoroutine(CreateCoinsRoutine(lstRoad[Index].Obstacle.transform.position));
                            LocationManager.Instance.UpdateTask("Chest");
                            SoundManager.StartSound((int)SoundNames.se_treasureChestOpen, false, SoundManager.SoundType.GameEvent);
                            lstRoad[Index].Obstacle = null;
                            UpdateNextPosition();
                            StartCoroutine(StopRunDisable());
                            break;
                        //★
                        case "KeyBlue":
                        case "KeyGreen":
                        case "KeyRed":
                            // Keys are handled without pausing: their animation plays,
                            // LocationManager gets the key name and position, and the hero
                            // continues to the freed checkpoint.
                            lstRoad[Index].Obstacle.transform.Find("anim").GetComponent<Animator>().SetTrigger("is_activate");
                            SoundManager.StartSound((int)SoundNames.se_key, false, SoundManager.SoundType.GameEvent);
                            LocationManager.Instance.KeyActivated(lstRoad[Index].Obstacle.name, lstRoad[Index].Obstacle.transform.position);
                            lstRoad[Index].Obstacle = null;
                            UpdateNextPosition();
                            break;
                        //★
                        case "Pokemon":
                        case "BabyBird":
                        case "Dragon2":
                        case "Driada":
                        case "GreenBee":
                        case "RedDragon":
                        case "Tom_cat1":
                        case "Tom_cat2":
                            {
                                // The creature gains a Pokemon component and loses its
                                // BoxCollider, and the checkpoint is cleared. No target is set
                                // here, so the next Update polls again and walks to this now-empty
                                // checkpoint.
                                SoundManager.StartSound((int)SoundNames.se_pokeball, false, SoundManager.SoundType.GameEvent);
                                BrameroBehaviour<HelpManager>.Instance.InitIfNotActivated(8);
                                LocationManager.Instance.UpdateTask("Pokemon");
                                lstRoad[Index].Obstacle.AddComponent<Pokemon>();
                                Destroy(lstRoad[Index].Obstacle.GetComponent<BoxCollider>());
                                lstRoad[Index].Obstacle = null;
                            }
                            break;
                        //★
                        case "DoorBlue":
                        case "DoorGreen":
                        case "DoorRed":
                        case "GlobalObstacle":
                            {
                                // GlobalObstacle-врата на 32, 12, 13-14,24-25,38-39
                                if(lstRoad[Index].Obstacle.name== "GlobalObstacle")
                                {
                                    // The cave arrow appears only for GlobalObstacle, and the door
                                    // colours go straight to turning back.
                                    CavePanel.Instance.ShowQuestСaveArrow(new Vector3(-14,0,0), 1.6f, 2.3f);
                                }

                                // The obstacle stays on the road, and the reversed route starts at
                                // the point the hero came from.
                                GoBack();
                            }
                            break;
                        //★          
                        default:
                            if (lstRoad[Index].Obstacle.name == "Stairs")
                            {
                                //переход на другую локацию
                                StopRun = true;
                                // The hero stops at the stairs. The finish window and the next
                                // location number are set only for players other than Editor.
                                if (PlayerManager.Instance.PlayerData.PlayerName != PlayerName.Editor.ToString())
                                {
                                    NumberNextLocation = lstRoad[Index].Obstacle.GetComponent<LocationActivated>().NumberLocation;
                                    GUI_main.Instance.UpdateWindow(WindowType.Finishlevel, true);
                                }

                            }
                            else if (lstRoad[Index].Obstacle.name == "Sectret_entrance1")
                            {//переход на другую локацию по секретному проходу 
                                // The obstacle position is passed as the secret argument, which
                                // stops EndLocation from choosing the City branch for odd numbers
                                // above 6.
                                StopRun = true;
                                LocationManager.Instance.HeroInCurLocation = true;
                                NumberNextLocation = lstRoad[Index].Obstacle.GetComponent<LocationActivated>().NumberLocation;
                                EndLocation(lstRoad[Index].Obstacle.transform.position);
                            }
                            else
                            {//при подборе предметов
                                PlayerManager.Instance.PlayerData.CountPick = 0;
                                if (PlayerManager.Instance.PlayerData.CountPick == 0)
                                {
                                    // The camera is aimed at the checkpoint holding the obstacle,
                                    // from the side the hero approaches, as worked out by
                                    // GetDirectType.
                                    ObstaclePosition = AddOffset(lstRoad[Index].Position);
                                    dType = HeroController.Instance.GetDirectType();
                                    CameraControler.Instance.Init(dType, HeroController.Instance.ObstaclePosition);
                                    switch (lstRoad[Index].Obstacle.name)
                                    {
                                        //★
                                        case "DoorQuets":
                                        case "DoorQuetsWater":
                                            UpdateAnimation("is_idle");
                                            // The match-3 level number comes from the door's
                                            // Match3Activated component, and TileManager receives
                                            // the door object.
                                            TileOptions.Instance.NumberMatch3Location = lstRoad[Index].Obstacle.GetComponent<Match3Activated>().NumberMatch3Location;
                                            TileManager.Instance.Obstacle = lstRoad[Index].Obstacle;
                                            if (lstRoad[Index].Obstacle.name != "DoorQuets")
                                            {//для врутренных дверей нужен класс Match3Activated для ручного запуска матч 3, дверь не удаляется, чтобы мы могли человека позвать матчем    
                                                lstRoad[Index].Obstacle = null;
                                                SoundManager.StartSound((int)SoundNames.se_busboardRemove, false, SoundManager.SoundType.GameEvent);
                                            }
                                            break;
                                        //★
                                        case "BlockerCave":
                                        case "BlockerCave2":
                                        case "BlockerCave3":
                                        case "BlockerWood":
                                        case "BlockerWood2":
                                        case "BlockerWood3":
                                            {
                                                UpdateAnimation("is_idle");
                                                // Blockers set the match-3 location to -1 and remain
                                                // on the road, and TileManager is not handed the
                                                // object.
                                                TileOptions.Instance.NumberMatch3Location = -1;
                                            }
                                            break;
                                        //★
                                        case "Debry1":
                                            {
                                                //помощь мелке дерево 
                                                if (LocationManager.Instance.NumLocation == "5")
                                                {
                                                    // The help tip is shown only in location "5".
                                                    BrameroBehaviour<HelpManager>.Instance.InitIfNotActivated(7);
                                                }
                                                UpdateAnimation("is_idle");
                                                TileManager.Instance.Obstacle = lstRoad[Index].Obstacle;
                                                lstRoad[Index].Obstacle = null;
                                            }
                                            break;
                                        default:
                                            break;

                                    }
                                    // Every obstacle in this branch pauses the hero. If the
                                    // obstacle is still on the road when movement resumes, the
                                    // next poll reaches the same branch again.
                                    StopRun = true;

                                }
                                else
                                {
                                    //берем предмет
                                    NextPos = AddOffset(lstRoad[Index].Position);
                                    //слышный звук подбора
                                    PlayerManager.Instance.PickActivated(-1, false);
                                    lstRoad[Index].Obstacle.SetActive(false);
                                    lstRoad[Index].Obstacle = null;
                                }
                            }
                            break;
                    }
                }


            }
            else
            {
                //просто до следующей позиции
                NextPos = AddOffset(lstRoad[Index].Position);
            }
        }
        else
        {
            // End of road. Help tip 6 appears only in location "3" and only when no route is
            // queued.
            if (LocationManager.Instance.NumLocation == "3" && lstRoadInFuture == null)
            {

                BrameroBehaviour<HelpManager>.Instance.InitIfNotActivated(6);
            }
            // lstRoad is cleared first, so UpdateRoadInFuture adopts the queued route immediately,
            // starting at Index 0.
            lstRoad = null;
            if (lstRoadInFuture != null)
            {
                UpdateRoadInFuture(lstRoadInFuture);
            }
            else
            {
                // With nothing queued, the hero sits down and stays put, because
                // UpdateNextPosition now returns at once.
                animator.StopPlayback();
                HeroController.Instance.UpdateAnimation("is_sitting");
            }
        }
    }

    IEnumerator StopRunDisable()
    {
        // Checks every 0.5 s. If the count is already zero, the pause ends within the
        // StartCoroutine call itself, before the first yield.
        while (TileManager.Instance.CountDelayObjects > 0)
        {
            yield return new WaitForSeconds(0.5f);
        }
        StopRun = false;
    }

    /// <summary>
    /// Sends four coins 0.2 s apart, then one chisel, all from the chest position.
    /// </summary>
    IEnumerator CreateCoinsRoutine(Vector3 pos)
    {
        int i = 0;
        while (i < 4)
        {
            LocationManager.Instance.CreateObjAndFly(pos, "Coin_bonus1");
            yield return new WaitForSeconds(0.2f);
            i++;
        }
        LocationManager.Instance.CreateObjAndFly(pos, "Chisel_bonus1");
    }

    public void EndLocation(Vector3? secret = null)
    {
        bool needLoadMapScene = true;

        // An empty id or "-1" falls back to the LocationManager's next location.
        if (string.IsNullOrEmpty(NumberNextLocation) || NumberNextLocation.Trim() == "-1")
        {
            NumberNextLocation = LocationManager.Instance.GetNameNextLocation();
        }

        LocationManager.Instance.SaveToFile();

        // The City-state branches apply only to players other than LanveriaCaveOnly.
        if (PlayerManager.Instance.PlayerData.PlayerName != PlayerName.LanveriaCaveOnly.ToString())
        {
            switch (NumberNextLocation)
            {// после прохождения локации 3 и 6 куст роз распускается и появливается дряная вода и загружается карта++++
                case "3":
                case "6":
                    {
                        needLoadMapScene = false;
                        BrameroBehaviour<Loader>.Instance.UpdateGameState(GameState.City);
                        LocationManager.Instance.Clear();
                    }
                    break;
                default:
                    {
                        try
                        {
                            // Convert.ToInt16 throws on non-numeric or out-of-range text, and the
                            // empty catch then leaves needLoadMapScene true.
                            int curlocationNumber = Convert.ToInt16(NumberNextLocation);

                            // Example: stairs leading to "9" gives 9 > 6, odd, and not secret, so
                            // the game goes to City. "8", or "9" reached through a secret
                            // entrance, loads the location instead, unless every location is
                            // already complete.
                            if ((curlocationNumber > 6 && (curlocationNumber % 2) == 1 && secret == null) || PlayerManager.Instance.PlayerData.AllLocationComplete)
                            {
                                needLoadMapScene = false;
                                BrameroBehaviour<Loader>.Instance.UpdateGameState(GameState.City, null, true);
                                LocationManager.Instance.Clear();

                            }
                        }
                        catch
                        {

                        }
                    }
                    break;
            }
        }

        if (needLoadMapScene)
        {
            // An id can still be empty here only if the fallback returned nothing.
            if (!string.IsNullOrEmpty(NumberNextLocation))
            {
                LocationManager.Instance.UpdateLocation(NumberNextLocation, secret);
            }
            else
            {
                PlayerManager.Instance.PlayerData.AllLocationComplete = true;
                // The integer Random.Range excludes its upper bound, so the id is between 15 and
                // 50.
                NumberNextLocation = UnityEngine.Random.Range(15, 51).ToString();
                LocationManager.Instance.UpdateLocation(NumberNextLocation);//случайная локация
                Debug.LogError("Не могу загрузить следующую локацию. Возможно эта локация последняя?");
            }
        }
        // NumLocation and the save happen on every path, including the City branches.
        LocationManager.Instance.NumLocation = NumberNextLocation;
        PlayerManager.Instance.Save();
    }

    /// <summary>
    /// The three names here must match the cases in ActivatedReward, or a reward would be cleared
    /// without being granted.
    /// </summary>
    public bool isRewardObstacle(string bonusName)
    {
        switch (bonusName)
        {
            case "Chisel_bonus1":
            case "Coin_bonus1":
            case "Turns_bonus1":
                {
                    return true;
                }
        }

        return false;

    }

    public void UpdateAnimation(string nameTrigger)
    {//1раз указанную анимацию
        // Does nothing before Init assigns the Animator, and then lastNameTrigger is not updated
        // either.
        if (lastNameTrigger != nameTrigger && animator != null)
        {
            lastNameTrigger = nameTrigger;
            animator.SetTrigger(nameTrigger);
        }
    }

    /// <summary>
    /// An x scale of -1 mirrors the hero to face left.
    /// </summary>
    Vector3 leftScale = new Vector3(-1, 1, 1);
    Vector3 rightScale = Vector3.one;
    void ActivatedReward(string bonusName)
    {
        switch (bonusName)
        {
            case "Chisel_bonus1":
            case "Coin_bonus1":
            case "Turns_bonus1":
                {
                    // The scene object is hidden or destroyed only outside the editor game, but
                    // the bonus and score are granted in every case.
                    if (EditorGame.Instance == null)
                    {
                        if (LocationManager.Instance.isRespawnObjects(bonusName))
                        {
                            lstRoad[Index].Obstacle.SetActive(false);//бонус может вернуться позже 
                        }
                        else
                        {
                            Destroy(lstRoad[Index].Obstacle);//бонусы не возращаются
                            // The fly-out starts from the raw road position, without the z offset.
                            LocationManager.Instance.CreateObjAndFly(lstRoad[Index].Position, bonusName);
                        }

                    }

                    PlayerManager.Instance.AddBonus(bonusName);
                    PlayerManager.Instance.AddScore(Score.Instance.AnyElementLocation);
                }
                break;
            default:
                break;
        }
    }

    void Wait(float delay)
    {
        // Pauses the hero for delay seconds. Resuming goes through the StopRun setter, so speed
        // and animation are re-applied.
        StartCoroutine(WaitRotine(delay));
    }

    IEnumerator WaitRotine(float delay)
    {
        StopRun = true;
        yield return new WaitForSeconds(delay);
        StopRun = false;
    }

    void ScaleUpdate(Vector3 NextPos)
    {
        // When x is equal, as on a straight climb or descent, the current facing is kept.
        if (NextPos.x > transform.position.x)
        {
            transform.localScale = rightScale;
        }
        else if (NextPos.x < transform.position.x)
        {
            transform.localScale = leftScale;
        }
    }

    Vector3 AddOffset(Vector3 posRoadCheck)
    {
        //for build
        Vector3 pos = posRoadCheck;
        // Example: a checkpoint at (3,4,0) becomes (3,4,-5). GoBack compares only x and y because
        // of this shift.
        pos.z -= 5;
        return pos;
    }

    internal DirectionType GetDirectType()
    {
        DirectionType dType = DirectionType.None;
        // x is checked before y, so a diagonal approach counts as left or right. Equal x with
        // equal or higher y gives Up.
        if (HeroController.Instance.ObstaclePosition.x < LastPos.x)
            dType = DirectionType.Left;
        else if (HeroController.Instance.ObstaclePosition.x > LastPos.x)
            dType = DirectionType.Right;
        else if (HeroController.Instance.ObstaclePosition.y < LastPos.y)
            dType = DirectionType.Down;
        else
            dType = DirectionType.Up;

        return dType;

    }
}
