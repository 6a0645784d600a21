/*
 * Runs a city storyline as a numbered sequence of quest groups loaded from a binary file in
 * streaming assets. Init must run first: it loads the data and sets Group one below the starting
 * group, so the next CreateNextGroup call opens that group. CreateNextGroup saves the new Group,
 * offers its reward quests on the city panel and calls OpenNotRewardQuestGroup, whose per-group
 * script either leads back to CreateNextGroup or waits for quests started through TaskActivated.
 * Staged tasks raise the shared TaskInProcess counter and their last coroutine step lowers it,
 * while quests activated meanwhile wait in TaskList. ProgressActivated rebuilds finished buildings
 * from saved progress when play resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Object = UnityEngine.Object;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Reached by the code below both directly and through AresBehaviour&lt;QuestManager&gt;.Instance.
/// Quest definitions live in the static questData field, so they are shared by all instances rather
/// than held per component.
/// </summary>
public class QuestManager : AresBehaviour<QuestManager>
{
    #region Data
    /// <summary>
    /// Root of the quest file. Load deserializes a whole QuestData graph with BinaryFormatter,
    /// which is why this class and each nested class it reaches carry [Serializable].
    /// BinaryFormatter matches stored data to fields by name, so renaming or retyping these fields
    /// can stop an existing QuestData.dat from loading fully.
    /// </summary>
    [Serializable]
    public class QuestData
    {
        /// <summary>
        /// One step of the storyline. CreateNextGroup, QuestIsCompleted and getAllMessages address
        /// groups by list position Group - 1, so this class never uses NumberGroup for lookup.
        /// </summary>
        [Serializable]
        public class QuestGroup
        {
            public int NumberGroup;
            public Quest[] Quests;

            public QuestGroup(int number, params Quest[] quests)
            {
                NumberGroup = number;
                Quests = quests;
            }
        }

        /// <summary>
        /// Speaker or role tag for a dialog line. The dialog groups pass messages to
        /// DialogManager.Init unchanged, and the Quest constructor uses None for its placeholder
        /// message.
        /// </summary>
        public enum MessType
        {
            None, Hero, Bot, Help, Description,BotSick
        }

        [Serializable]
        public class QMessage
        {
            public string Message;
            public MessType MessType;

            public QMessage(string mess, MessType messType)
            {
                Message = mess;
                MessType = messType;
            }
        }

        /// <summary>
        /// None marks a quest without a reward. CreateNextGroup puts a quest on the city panel only
        /// when its cost type is something other than None.
        /// </summary>
        public enum CostType {None, Money, Magic }

        /// <summary>
        /// A single quest within a group. NumberQuest is the number that TaskActivated switches on
        /// and that QuestIsCompleted looks up in the player's completion list.
        /// </summary>
        [Serializable]
        public class Quest
        {
            public int NumberQuest;
            public string Title;
            public QMessage[] QuestMessage;
            public Cost QuestCost;
            public int IcoNumber = -1;
            public bool Hide;

            /// <summary>
            /// The defaults keep both fields readable without null checks. With no messages, a
            /// single empty message of type None is stored. With no reward, a Cost of None with
            /// count 0 is stored. getAllMessages and CreateNextGroup rely on this for quests built
            /// through this constructor.
            /// </summary>
            public Quest(int numberQuest,string title, QMessage[] questMessage = null, Cost questReward = null,int icoNumber = -1)
            {
                NumberQuest = numberQuest;
                Title = title;
                if (questMessage == null)
                    questMessage = new[] { new QMessage(string.Empty, MessType.None) };

                QuestMessage = questMessage;
                IcoNumber = icoNumber;

                if (questReward == null)
                    QuestCost = new Cost(CostType.None, 0);
                else
                {
                    QuestCost = questReward;
                }
            }
        }

        [Serializable]
        public class Cost
        {
            public CostType type;
            public int Count;

            public Cost(CostType type, int count)
            {
                this.type = type;
                Count = count;
            }
        }

        /// <summary>
        /// Starts empty, which is also what Load leaves behind when the file cannot be read. With
        /// an empty list, CreateNextGroup goes straight to its game-complete branch for any Group
        /// of 1 or more.
        /// </summary>
        public List<QuestGroup> lstQuestsGroup = new List<QuestGroup>();
    }
    /// <summary>
    /// Null until Load runs. CreateNextGroup and getAllMessages index into it, so neither may be
    /// reached before Init.
    /// </summary>
    public static QuestData questData = null;
    #endregion

    private void Start()
    {

    }
    /// <summary>
    /// Current quest group number, 1-based against questData.lstQuestsGroup and
    /// PlayerData.lstCompletedQuest, both indexed with Group - 1. Only Init and CreateNextGroup
    /// change it.
    /// </summary>
    public int Group { get; private set; }
    /// <summary>
    /// Инициализируем боевку с квестами.
    /// </summary>
    /// <param name="numGroup">Начальное количество групп квестов.</param>
    public void Init(int numGroup)
    {
        // Trace for Init(5): numGroup becomes 4, StartGroup is set to 5 and Group to 4. The
        // following CreateNextGroup call raises Group to 5 and finds Group == StartGroup. That
        // equality is what makes OpenNotRewardQuestGroup rebuild the scene and place the hero for
        // a resumed game.
        numGroup--;
        StartGroup = numGroup + 1;
        Group = numGroup;

        // Load must come before any CreateNextGroup call, because that method indexes
        // questData.lstQuestsGroup.
        Load();

        AresBehaviour<CityCamera>.Instance.UpdateGameControl(true);
    }
    /// <summary>
    /// Abandons all running quest coroutines and the queue. TaskList is cleared before
    /// TaskInProcess is set to 0, so the setter's queue branch cannot start a queued quest. If
    /// tasks were counted, the drop to 0 still opens the QuestFinished window and re-enables the
    /// play button.
    /// </summary>
    public void Clear()
    {
        StopAllCoroutines();
        TaskList.Clear();
        TaskInProcess = 0;
    }
    /// <summary>
    /// Count of staged tasks still running, plus one for each quest waiting in TaskList. It is
    /// written directly only inside the TaskInProcess setter.
    /// </summary>
    private int taskInProcess;
    /// <summary>
    /// Set before WaitTaskComplete starts and cleared by it just before it retries CreateNextGroup.
    /// Repeated calls made while busy therefore share one polling coroutine.
    /// </summary>
    private bool isRoutineIsRuning; //Что бы не запускать проверки одновременно в нескольких потоках.
    /// <summary>
    /// TaskActivated stores the quest number here because TaskComplete11 and TaskComplete17 run as
    /// parameterless movement callbacks. They read it to know which quest of the group sent the
    /// hero.
    /// </summary>
    private int activNumberQuest = -1;//номер квеста, которые активирован.
    /// <summary>
    /// Prefab cloned by CreateAnimatedHummer for each TaskBuild. It must have a child named
    /// FX_FinishBuild, which BuildFXActivated looks up by name.
    /// </summary>
    [HideInInspector]   public GameObject AnimatedHummer;
    /// <summary>
    /// The group at which this session began. OpenNotRewardQuestGroup, ProgressActivated,
    /// UpdateCameraAndHeroPosition1 and LookTo compare it with Group so that one-time setup runs
    /// for the first group opened. Group cases 1 and 16 overwrite it to force that setup.
    /// </summary>
    public int StartGroup = -1;
    /// <summary>
    /// Sound level captured by Night before dimming. Each of the 40 dimming steps changes the game
    /// event sound by one fortieth of it.
    /// </summary>
    private float music;
    /// <summary>
    /// Holds quest numbers in arrival order. When a running task finishes, the TaskInProcess setter
    /// activates the entry at index 0, and removes it only after that activation returns.
    /// </summary>
    private List<int> TaskList = new List<int>(); //очередь задач, что бы всегда было только одна задача.

    /// <summary>
    /// Staged tasks raise this by one when they start, and their final coroutine step lowers it by
    /// one. CreateNextGroup, TaskActivated and the play button all depend on whether it is above
    /// zero.
    /// </summary>
    public int TaskInProcess
    {
        get { return taskInProcess; }
        set
        {
            //true - когда задач закончилась.
            if (taskInProcess > value && value == 0)
            {
                // Any decrease that lands exactly on 0 opens the QuestFinished window. A plain
                // assignment of 0, as from Clear or CaveEnter, counts as well when the old value
                // was higher.
                AresBehaviour<GUI_main>.Instance.UpdateWindow(WindowType.QuestFinished, true);              
            }
            //если список с задачами не пустой, выполним следующую задачу
            if (taskInProcess > value && TaskList.Count > 0)
            {
                // Worked trace: one task is running (1), and a quest q activated meanwhile makes
                // it 2 with TaskList [q]. When the first task ends, value is 1. The field is set
                // to 0, dropping the slot reserved for q, so TaskActivated(q) sees no running task
                // and starts q. q's own case then raises the count again through the setter, and
                // those raises are kept.
                taskInProcess = value - 1;
                TaskActivated(TaskList[0]);
                // Removal happens after activation, so the dequeued number is still in TaskList
                // during TaskActivated. The TaskList.Count == 0 arguments passed in case 17
                // therefore see a non-empty list for a dequeued quest.
                TaskList.Remove(TaskList[0]);
            }
            else
                taskInProcess = value;

            // Reads the field after any nested activation. The play button is enabled only when
            // nothing is running or reserved.
            AresBehaviour<CityPanel>.Instance.UpdatePlayButton(taskInProcess==0);
            //если на данный момент идет задача -выключим кнопку начать игру
            //если задчач в процессе не было , вскл кнопку.
        }
    }
    /// <summary>
    /// Advances the story by one group. While TaskInProcess counts any task, it defers instead: one
    /// WaitTaskComplete coroutine polls and calls back here, and the isRoutineIsRuning guard stops
    /// a second poller from starting.
    /// </summary>
    public void CreateNextGroup()
    {
        if (TaskInProcess > 0)
        {
            if (!isRoutineIsRuning)
            {
                isRoutineIsRuning = true;
                StartCoroutine(WaitTaskComplete());
            }
            return;
        }

        SoundManager.StartSound(4);
        // Reached only when no task is pending, so the group never changes in the middle of a
        // staged animation. Everything below reads the new value.
        Group++;
        // The flag is true only for groups 46, 47 and 48. For example, Group 45 and Group 49 both
        // pass false.
        AresBehaviour<BlackSmithMaterial>.Instance.UpdateTexure((Group > 45 && Group < 49));
        //Обновляем у игрока номер группы
        if ((AresBehaviour<PlayerManager>.Instance!=null)&&( AresBehaviour<PlayerManager>.Instance.PlayerData != null))
        {
            // Stored and saved before the group's content runs, so the saved number is already the
            // new group while its dialog or scene plays.
            AresBehaviour<PlayerManager>.Instance.PlayerData.Group = Group;

        }
        Debug.LogWarning(Group);

        AresBehaviour<PlayerManager>.Instance.Save();
        // Enabled here even though the group's script may raise TaskInProcess right afterwards,
        // which turns it off again through the setter.
        AresBehaviour<CityPanel>.Instance.UpdatePlayButton(true);
        //открываем группу
        if (Group < questData.lstQuestsGroup.Count + 1)
        {
            // Collects the reward quests of the new group that the player has not yet finished.
            // For example, if both quests of a group carry a Money cost and quest 1 is already in
            // the completed list, only quest 2 is offered.
            List<QuestData.Quest> lstQ = new List<QuestData.Quest>();
            //получаем все квесты у которых есть достижения            
            foreach(QuestData.Quest quest in questData.lstQuestsGroup[Group - 1].Quests)    
            {
                if (quest.QuestCost.type != QuestData.CostType.None&&!QuestIsCompleted(quest.NumberQuest))
                {
                    lstQ.Add(quest);
                }
            }

            // In the test below, OpenNotRewardQuestGroup is evaluated first, so the group's script
            // always runs. It returns true when it has started something that moves on elsewhere,
            // usually a dialog or walk with CreateNextGroup as its callback. Only when it returns
            // false and no reward quest was offered does this method recurse at once. A group
            // whose case returns false and whose quests are all completed or cost-free is passed
            // straight through to the next one.
            if (lstQ.Count > 0)
            {
                //если есть задачи, создаем на панеле кнопки их запуска.
                QuestData.Quest[] lQ = new QuestData.Quest[lstQ.Count];
                lstQ.CopyTo(lQ);
                // The panel receives an exact-length array of just the unfinished reward quests.
                AresBehaviour<CityPanel>.Instance.CreateQuest(lQ);
            }

            //если есть задача с наградой , то ждем выполнения,
            //в противном случае переходим к следующей группе
            if (!OpenNotRewardQuestGroup()&&lstQ.Count==0)
                CreateNextGroup();

        }
        else
        {
            // Reached once Group exceeds the number of loaded groups. This includes Group 1 with
            // an empty list after a failed Load. The description cloud is emptied, and Group stays
            // past the end.
            AresBehaviour<CityPanel>.Instance.UpdateDescriptionCloud(null, string.Empty);
            Debug.LogWarning("game is complete");

        }
    }

    /// <summary>
    /// Looks the quest number up only in the completion list of the current group (index Group -
    /// 1). ProgressActivated therefore pairs each call with a Group == G test for the group G it
    /// means.
    /// </summary>
    private bool QuestIsCompleted(int c1)
    {

        var a = AresBehaviour<PlayerManager>.Instance.PlayerData.lstCompletedQuest[Group - 1].Contains(c1);
        return a;
    }

    /// <summary>
    /// Polls once per second rather than every frame. The guard is cleared before CreateNextGroup
    /// runs, so if a new task has started in the meantime, that call can launch a fresh poller.
    /// </summary>
    private IEnumerator WaitTaskComplete()
    {
        while (TaskInProcess != 0)
        {
            yield return new WaitForSeconds(1f);
        }
        isRoutineIsRuning = false;
        CreateNextGroup();
    }

    #region Task complete
    //Задачи, в процессе которых герои начинают делать что либо.   
    /// <summary>
    /// Задачала, адаптированая под анимацию,
    ///     группа 11, квест 1 , квест 2.
    /// </summary>
    private void TaskComplete11()
    {
        // Runs as the arrival callback for quest 1 and is called directly for quest 2. The branch
        // comes from activNumberQuest, set in TaskActivated, and each started coroutine lowers
        // TaskInProcess at its end.
        if (activNumberQuest == 1)
        {
            StartCoroutine(AnimTask1Group11());
        }
        else if(activNumberQuest == 2)
        {
            StartCoroutine(AnimTask2Group11());
        }

    }


    /// <summary>
    /// Задачала, адаптированая под анимацию,
    ///     группа 17, квест 1 , квест 2.
    /// </summary>
    private void TaskComplete17()
    {
        // Reached at the end of the walking chains that TaskActivated starts for group 17. Quest 1
        // arrives through NextPointRouteRoutine2 and only needs to sit before its count is
        // released. Quest 2 gathers items in AnimTask2Group17.
        if (activNumberQuest == 1)
        {
            AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
            TaskInProcess--;
        }
        else if (activNumberQuest == 2)
        {
            StartCoroutine(AnimTask2Group17());
        }
    }
    /// <summary>
    /// Timeline: sit, wait 1.5 s, then show icons 6 to 9, each after another 1.5 s, then a final 1
    /// s and the release. That is 8.5 s in all.
    /// </summary>
    private IEnumerator AnimTask2Group17()//соبирает ингридиенты для лекарства.
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(1.5f);
        for (int i = 6; i < 10; i++)
        {
            yield return new WaitForSeconds(1.5f);
            AresBehaviour<CityGirlHero>.Instance.FlyIcoActivated(i);

        }
        yield return new WaitForSeconds(1f);
        TaskInProcess--;

    }
    /// <summary>
    /// Sits for 2.5 s, stands, flies icon 0, and releases the count 1 s later, 3.5 s in all.
    /// </summary>
    private IEnumerator AnimTask1Group11()// получает предметы , что бы подкинуть в печь.
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(2.5f);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_standing_idle");
        AresBehaviour<CityGirlHero>.Instance.FlyIcoActivated(0);
        yield return new WaitForSeconds(1f);
        TaskInProcess--;
    }
    /// <summary>
    /// Same pattern as AnimTask2Group17 with icons 1 to 4: 1.5 s, four steps of 1.5 s, then 1 s,
    /// for 8.5 s in all.
    /// </summary>
    private IEnumerator AnimTask2Group11()//соبирает ингридиенты для лекарства в гроте.
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(1.5f);
        for (int i = 1; i < 5; i++)
        {
            yield return new WaitForSeconds(1.5f);
            AresBehaviour<CityGirlHero>.Instance.FlyIcoActivated(i);

        }
        yield return new WaitForSeconds(1f);
        TaskInProcess--;
    }
    #endregion  
    /// <summary>
    /// Starts the staged scene for quest numberQuest of the current Group. If a task is running,
    /// the quest is only queued, and TaskInProcess is raised to reserve its place; the setter
    /// starts it later. Each case raises the count once per coroutine or callback chain that will
    /// lower it, so parallel builds raise it once per build.
    /// </summary>
    internal void TaskActivated(int numberQuest)
    {
        if (TaskInProcess > 0)
        {
            TaskInProcess++;
            TaskList.Add(numberQuest);
        }
        else
        {
            // Completion is recorded and saved before any animation starts. ProgressActivated
            // therefore treats the quest as done on a later resume even if its scene was cut
            // short.
            AresBehaviour<PlayerManager>.Instance.PlayerData.AddQuestComplete(numberQuest);
            AresBehaviour<PlayerManager>.Instance.Save();
            activNumberQuest = numberQuest;

            // Groups without a case here only get the saved completion.
            switch (Group)
            {
                case 11:
                    if (numberQuest == 1)
                    {
                        TaskInProcess++;
                        // The hero walks to SearchFakel, and TaskComplete11 runs on arrival. Quest
                        // 2 below skips the walk and plays its gathering at once.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.SearchFakel), TaskComplete11);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                    else if (numberQuest == 2)
                    {
                        TaskInProcess++;
                        TaskComplete11();//карта нажата на автомате
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                    break;
                case 12:
                    // No count is raised here. CaveEnter, reached on arrival, switches to the cave
                    // state and sets TaskInProcess to 0 directly.
                    AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CavePosition), CaveEnter);
                    AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform, false, true);
                    break;
                case 15:
                    TaskInProcess++;
                    // Raised once. The GetC4Task chain ends in CaveEnter, which resets the count
                    // to 0 rather than lowering it.
                    AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition), GetC4Task);
                    AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    break;
                case 17:
                    if (numberQuest == 1)
                    {
                        TaskInProcess++;
                        // Three-leg walk through Q17Walk, Q17Walk2 and Q17Walk3, with a 2 s sit
                        // between legs (NextPointRoute, NextPointRoute2), before TaskComplete17
                        // runs. The last argument is true only when no other quest is queued.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Q17Walk), 
                            NextPointRoute,true,TaskList.Count==0);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                    else if (numberQuest == 2)
                    {
                        TaskInProcess++;
                        // Quest 2 walks straight to Q17Walk3 and gathers there through
                        // AnimTask2Group17.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Q17Walk3),
                            TaskComplete17,true, TaskList.Count==0);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                    break;
                case 20:
                    TaskInProcess++;
                    // Night dims the scene and calls ProgressActivated(true) while the overlay is
                    // dark. At Group 20, that call is what activates the workers and TomCats.
                    StartCoroutine(Night());
                    break;
                case 22:
                    TaskInProcess++;
                    // ShowdBars pans the camera over the three TomCats and back to the hero, then
                    // releases the count after 8 s.
                    StartCoroutine(ShowdBars());
                    break;
                case 24:
                    if (numberQuest == 1)
                    {
                        TaskInProcess++;

                        // Quest 1 follows a worker instead of the hero. AnimalActivating returns
                        // the Worker4 object, which must carry a Worker component. The camera
                        // tracks it until TaskComplete24Worker switches back to the hero.
                        GameObject go = AresBehaviour<CityManager>.Instance.AnimalActivating("Worker4");
                        Worker worker = go.GetComponent<Worker>();
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, worker.transform);
                        worker.Init();
                        worker.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BoardLocation), TaskComplete24Worker);

                    }
                    else if (numberQuest == 2)
                    {
                        TaskInProcess++;
                        // The hero visits TomCat1, TomCat2 and TomCat3 in turn (through NextBars
                        // and NextBars2), sitting 2 s at each stop. TaskComplete24 then releases
                        // the count.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat1), NextBars);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);

                    }
                    break;
                case 25:
                    // Raised before the quest check and released by the TaskBuild below.
                    // TomCatsRoutine only moves the cats and does not touch the count.
                    TaskInProcess++;
                    #region Старый вывод квеста
                    if (numberQuest == 1)
                    {
                        // With an index, the build swaps the sprite on House1_wrk4 to
                        // arSprites[1]. ProgressActivated picks the same index once quest 1 of
                        // group 25 is done.
                        StartCoroutine(TaskBuild("House1_wrk4", new Vector3(0.5f, 8.3f, -8), AresBehaviour<CityOptions>.Instance.TimeBuild, 1));
                    }
                    else if (numberQuest == 2)
                    {
                        // A three-argument call binds to the TaskBuild overload without optional
                        // parameters, because C# prefers a candidate that needs no default values.
                        // That overload activates the object and does not call
                        // SoundManager.StartSound itself.
                        StartCoroutine(TaskBuild("FirstAidTent", new Vector3(0, 2.2f,0), AresBehaviour<CityOptions>.Instance.TimeBuild));
                        // Runs alongside the build and waits the same TimeBuild, so the cats move
                        // as the tent appears.
                        StartCoroutine(TomCatsRoutine());
                    }
                    #endregion
                    break;
                case 27:
                    #region Старый вывод квеста
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Storage1 gets arSprites[3]. Fence below goes through the three-argument
                        // overload and is switched on.
                        StartCoroutine(TaskBuild("Storage1", new Vector3(0.5f, 8.3f, -8), AresBehaviour<CityOptions>.Instance.TimeBuild, 3));
                    }
                    else if (numberQuest == 2)
                    {
                        StartCoroutine(TaskBuild("Fence", new Vector3(0.5f, 8.3f, -8), AresBehaviour<CityOptions>.Instance.TimeBuild));
                    }
                    #endregion
                    break;
                case 28:
                    #region Старый вывод квеста
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Well1 and Vagon1 get sprites 5 and 7, matching what ProgressActivated
                        // chooses for group 28.
                        StartCoroutine(TaskBuild("Well1", new Vector3(0.5f, 8.3f, -8), AresBehaviour<CityOptions>.Instance.TimeBuild, 5));
                    }
                    else if (numberQuest == 2)
                    {

                        StartCoroutine(TaskBuild("Vagon1", new Vector3(0.5f, 8.3f, -8), AresBehaviour<CityOptions>.Instance.TimeBuild, 7));
                    }
                    #endregion
                    break;
                case 29:
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Quest 1 chain: walk to CerealFloor, then to Field6 (TaskCerealFloor),
                        // then back to CerealFloor (TaskCerealFloor2, which also shows Field6 a
                        // second later). Next is Field7 (TaskCerealFloor3), where
                        // TaskCerealComplete releases the count. Each leg starts with a 2 s sit in
                        // NextPointRoutine.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CerealFloor), TaskCerealFloor);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);

                    }
                    else if (numberQuest == 2)
                    {
                        // Quest 2 walks to BlackSmithDownPosition, then through ToGate to
                        // GateOpen. GateOpen releases the count and hides Element1_gates a second
                        // later.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BlackSmithDownPosition), ToGate);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }

                    break;
                case 30:
                    if (numberQuest == 1)
                    {
                        TaskInProcess++;
                        // was_activnated: false with no sprite index makes the build hide
                        // Pier_debry. This matches ProgressActivated, which keeps it hidden once
                        // quest 1 of group 30 is done.
                        StartCoroutine(TaskBuild("Pier_debry", new Vector3(0.5f, 8.3f, -9.5f), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: false));
                    }

                    break;
                case 31:
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        StartCoroutine(TaskBuild("BOat1_anim", new Vector3(0.5f, 8.3f, -9.5f), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true));
                    }
                    else if (numberQuest == 2)
                    {
                        StartCoroutine(TaskBuild("Pier_build1", new Vector3(0.5f, 8.3f, -9.5f), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true));
                        // Quest 2 raises the count twice in total, once at the top of the case and
                        // once here, because each of its two builds releases it.
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("Pier_build2", new Vector3(0.5f, 8.3f, -9.5f), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true));
                    }

                    break;
                case 32:
                    #region Квест со сторожевой будкой
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Quest 1 starts the BOat1 component found on the child named Boat under
                        // MainLocationObjects.
                        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Boat").gameObject.GetComponent<BOat1>().Init();
                    }
                    else if (numberQuest == 2)
                    {
                        // LightHouse2 gets arSprites[9], the index ProgressActivated uses once
                        // quest 2 of group 32 is done.
                        StartCoroutine(TaskBuild("LightHouse2", new Vector3(0.5f, 8.3f, -9.5f), AresBehaviour<CityOptions>.Instance.TimeBuild, 9));
                    }
                    #endregion
                    break;
                case 33:
                    TaskInProcess++;
                    StartCoroutine(TaskBuild("Pier_small", new Vector3(0.5f, 8.3f, -9.5f), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true));

                    break;
                case 34:
                    if (numberQuest == 1)
                    {
                        TaskInProcess++;
                        // Quest_stables1 is rebuilt in groups 34 and 35, with sprite 11 and then
                        // sprite 12. ProgressActivated mirrors this with its Group == 34 special
                        // case.
                        StartCoroutine(TaskBuild("Quest_stables1", new Vector3(0.5f, 8.3f, -8), AresBehaviour<CityOptions>.Instance.TimeBuild, 11));
                    }
                    break;
                case 35:
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        StartCoroutine(TaskBuild("Quest_stables1", new Vector3(0.5f, 8.3f, -8), AresBehaviour<CityOptions>.Instance.TimeBuild, 12));
                    }
                    break;
                case 36:
                    #region Старый вывод квеста начало
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Quest 1: sit 2.3 s at FlowerBed and hide Flowerbed. After another 0.5 s
                        // sit, move to FirstAidTent, where FirstAidTentClose sits for 2 s and
                        // releases the count.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FlowerBed), FlowerBed);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                    else if (numberQuest == 2)
                    {
                        // delay keeps the build counted for 1.5 s after the object appears, before
                        // the sound stops and the count drops.
                        StartCoroutine(TaskBuild("Sign1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true,delay:1.5f));
                    }
                    #endregion
                    break;
                case 37:
                    #region Старый вывод квеста
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {

                        // Three parallel builds get three raises. Each TaskBuild releases one, so
                        // the count returns to its earlier value only when the last of them
                        // finishes.
                        StartCoroutine(TaskBuild("MeetFeed_build 1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("MeetFeed_build 2", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("MeetFeed_build 3", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    }
                    else if (numberQuest == 2)
                    {
                        StartCoroutine(TaskBuild("BOat1_anim 1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("BOat1_anim 2", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    }
                    #endregion
                    break;
                case 38:
                    #region Старый вывод квеста
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Mine1 gets arSprites[14] here, and arSprites[18] again in group 52.
                        StartCoroutine(TaskBuild("Mine1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, 14,  delay: 1.5f));
                    }
                    else if (numberQuest == 2)
                    {
                        StartCoroutine(TaskBuild("WaterFeed_build 1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));                      
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("WaterFeed_build 2", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));           
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("WaterFeed_build 3", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    }
                    #endregion
                    break;
                case 39:
                    #region Старый вывод квеста
                    TaskInProcess++;
                    StartCoroutine(TaskBuild("Fence_Group1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    #endregion
                    break;
                case 40:
                    #region Задача 40 36
                    TaskInProcess++;
                    // TaskMine hides the hero for 3.5 s at the mine and releases the count 1.5 s
                    // after she reappears.
                    AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Mine), TaskMine);
                    AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    #endregion
                    break;
                case 42:
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Quest 1 sits 2.2 s and then sets the four flower beds to arSprites[16].
                        // Quest 2 faces the BlackSmith object and casts for 5 s.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Quest_flowerbed5), Taskflowerbed5);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                    else if (numberQuest == 2)
                    {
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BlackSmithDownPosition), TaskBlackSmith);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                    break;
                case 43:
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        StartCoroutine(TaskBuild("BarrelFeed_build 1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    }
                    else if (numberQuest == 2)
                    {
                        // Quest 2 has two stops. At Quest_flowerbed12Water she faces backward and
                        // sits for 2 s. At Quest_flowerbed12 she faces forward and casts for 5 s
                        // before the release.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Quest_flowerbed12Water), TaskQuestFlowerBed12Water);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                    break;
                case 44:
                    if (numberQuest == 1)
                    {
                        TaskInProcess++;
                        // Each of the three builds of quest 1, and each of the four of quest 2,
                        // gets its own raise.
                        StartCoroutine(TaskBuild("Storage_build 5", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("BarrelFeed_build 2", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("Storage_build 4", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    }
                    else if (numberQuest == 2)
                    {
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("WormPond_build 3", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("WormPond_build 1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("WormPond_build 2", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        TaskInProcess++;
                        StartCoroutine(TaskBuild("WormPond_build 4", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    }
                    break;
                case 45:
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // On arrival, to_feed is triggered on WaterFeed_build 2 through
                        // GameObject.Find, a scene-wide name search rather than
                        // MainLocationObjects. After 5 s she walks to BlackSmithDownPosition and
                        // sits facing BlackSmith before the release.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.WaterFeed), TaskWaterFeed);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                        
                    break;
                case 47:
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // The FireBool effect is aimed at Mine1 without advancing the group. The
                        // four bees appear 6 s in, 1.5 s after FXFly launches, and the count drops
                        // 7 s after arrival.
                        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), TaskBeeQuest);
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                    }
                        
                    break;
                case 49:
                    TaskInProcess++;
                    // Four barrels are built in parallel. ProgressActivated keeps them visible
                    // through group 51, and BarrelFeedBuildRoutine feeds them in group 51.
                    StartCoroutine(TaskBuild("BarrelFeed_build 3", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    TaskInProcess++;
                    StartCoroutine(TaskBuild("BarrelFeed_build 4", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    TaskInProcess++;
                    StartCoroutine(TaskBuild("BarrelFeed_build 5", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                    TaskInProcess++;
                    StartCoroutine(TaskBuild("BarrelFeed_build 6", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, was_activnated: true, delay: 1.5f));
                        
                    break;
                case 51:
                    if (numberQuest == 1)
                    {
                        TaskInProcess++;
                        // The camera is fixed on BarrelFeed_build 5 while the barrels feed.
                        // BarrelFeedBuildRoutine then moves it to the bees.
                        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Point, AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 5").transform.position);
                        StartCoroutine(BarrelFeedBuildRoutine());
                    }
                   
                    break;
                case 52:
                    #region Старый вывод квеста начало
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Mine1 is rebuilt once more, now with arSprites[18], the index
                        // ProgressActivated uses from group 52 on.
                        StartCoroutine(TaskBuild("Mine1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, 18, delay: 1.5f));
                    }
                   
                    #endregion
                    break;
                case 54:
                    TaskInProcess++;
                    if (numberQuest == 1)
                    {
                        // Quest_Columns1 gets arSprites[20], the after-state of its 19/20 pair in
                        // ProgressActivated.
                        StartCoroutine(TaskBuild("Quest_Columns1", new Vector3(0, 8.3f, -9), AresBehaviour<CityOptions>.Instance.TimeBuild, 20, delay: 1.5f));
                    }
                    break;
                case 56:
                    #region Квест со сторожевой будкой 2
                    TaskInProcess++;                    
                   // Starts the BOat1 component on Boat2, and the camera follows Boat2. Meanwhile
                   // NightFinish waits 5 s, fades in, shows the FinishGame window and fades out
                   // again. NightFinish lowers the count once, against the single raise here.
                   AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Boat2").gameObject.GetComponent<BOat1>().Init();
                    AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Boat2"));
                    StartCoroutine(NightFinish());
                    #endregion
                    break;

                default:

                    break;

            }
        }

    }


    #region Task Coroutine 

    /// <summary>
    /// задача 23 квест задержка.
    /// </summary>
    private void TaskComplete24Worker()
    {
        // Arrival callback of the Worker4 walk. The camera goes back to the hero, and the count
        // drops 3 s later.
        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
        StartCoroutine(TaskComplete24WorkerRoutine());

    }
    /// <summary>
    /// задача 23 квест задержка.
    /// </summary>
    private IEnumerator TaskComplete24WorkerRoutine()
    {
        yield return new WaitForSeconds(3f);
        TaskInProcess--;
    }

    /// <summary>
    /// Waits exactly as long as the concurrent FirstAidTent build, then moves the cats to their
    /// post-build spots.
    /// </summary>
    private IEnumerator TomCatsRoutine()
    {
        yield return new WaitForSeconds(AresBehaviour<CityOptions>.Instance.TimeBuild);
        UpdateTomCatsPositios(true);
    }

    /// <summary>
    /// true moves TomCat1 to TomCat3 to the positions used after quest 2 of group 25, and false
    /// moves them back to the earlier ones. ProgressActivated chooses between the two on resume.
    /// </summary>
    private void UpdateTomCatsPositios(bool nextPos)
    {
        if (nextPos)
        {
            Transform t = AresBehaviour<CityParent>.Instance.transform.Find("AnimalParent").Find("TomCat1");
            t.position = new Vector3(45.714f, 0.62f, 31.356f);

            t = AresBehaviour<CityParent>.Instance.transform.Find("AnimalParent").Find("TomCat2");
            t.position = new Vector3(46.27f, 0.7f, 32.6f);
            t.localEulerAngles = new Vector3(0f, 228.5f, 0f);

            t = AresBehaviour<CityParent>.Instance.transform.Find("AnimalParent").Find("TomCat3");
            t.position = new Vector3(47f, 0.7f, 32.0f);
            t.localEulerAngles = new Vector3(0f, 312.8f, 0f);
        }
        else
        {
            Transform t = AresBehaviour<CityParent>.Instance.transform.Find("AnimalParent").Find("TomCat1");
            if (t!=null)
            {
                t.position = new Vector3(45f, 0.1f, 48.0f);

                t = AresBehaviour<CityParent>.Instance.transform.Find("AnimalParent").Find("TomCat2");
                t.position = new Vector3(56f, 0.1f, 44.0f);
                t.localEulerAngles = new Vector3(0f, 270f, 0f);

                t = AresBehaviour<CityParent>.Instance.transform.Find("AnimalParent").Find("TomCat3");
                t.position = new Vector3(50, 0.1f, 39.0f);
                t.localEulerAngles = new Vector3(0f, 270, 0f);
            }
           
        }

    }

    /// <summary>
    /// задача 23 квест задержка.
    /// </summary>
    private IEnumerator TaskComplete()
    {
        yield return new WaitForSeconds(1f);
        TaskInProcess--;


    }

    /// <summary>
    /// Наступление ночи и включение финала
    /// </summary>
    private IEnumerator NightFinish()
    {
        // Timeline: 5 s wait, then 40 steps of +0.025 alpha every 0.05 s (about 2 s, ending near
        // 1). Then the FinishGame window, 3 s, the mirror fade-out, overlay off, 3 s, and the
        // release, about 15 s in all. Color is a struct, so col is edited and assigned back on
        // each step.
        yield return new WaitForSeconds(5f);
        Color col = AresBehaviour<CityPanel>.Instance.DayNight.color;
        col.a = 0;
        AresBehaviour<CityPanel>.Instance.DayNight.color = col;
        AresBehaviour<CityPanel>.Instance.DayNight.gameObject.SetActive(true);
        float speed = 0.05f;
        for (int i = 0; i < 40; i++)
        {
            col.a += 0.025f;
            yield return new WaitForSeconds(speed);
            AresBehaviour<CityPanel>.Instance.DayNight.color = col;
        }

        AresBehaviour<GUI_main>.Instance.UpdateWindow(WindowType.FinishGame, true);
        yield return new WaitForSeconds(3f);
        for (int i = 0; i < 40; i++)
        {
            col.a -= 0.025f;
            yield return new WaitForSeconds(speed);
            AresBehaviour<CityPanel>.Instance.DayNight.color = col;
        }

        AresBehaviour<CityPanel>.Instance.DayNight.gameObject.SetActive(false);
        yield return new WaitForSeconds(3f);
        TaskInProcess--;

    }
    /// <summary>
    /// Timeline: wait 2 s, then trigger to_feed on barrels 3 to 6, one second apart, and move the
    /// camera to Bee_quest3 shifted 2.7 on x. After 3 s, each bee gets an explosion, 1 s, hide, 1
    /// s. The count drops 17 s after the start. This agrees with ProgressActivated, which shows the
    /// bees only up to group 51.
    /// </summary>
    private IEnumerator BarrelFeedBuildRoutine()
    {
        yield return new WaitForSeconds(2);

        float delay = 1;
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 3").transform.Find("BarrelFeed_anim").GetComponent<Animator>().SetTrigger("to_feed");
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 4").transform.Find("BarrelFeed_anim").GetComponent<Animator>().SetTrigger("to_feed");
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 5").transform.Find("BarrelFeed_anim").GetComponent<Animator>().SetTrigger("to_feed");
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 6").transform.Find("BarrelFeed_anim").GetComponent<Animator>().SetTrigger("to_feed");
        yield return new WaitForSeconds(delay);

        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Point, AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest3").position + new Vector3(2.7f,0,0));

        yield return new WaitForSeconds(3);
        CreateFXExpl(AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest1").position);
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest1").gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
        CreateFXExpl(AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest2").position);
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest2").gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
        CreateFXExpl(AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest3").position);

        yield return new WaitForSeconds(delay);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest3").gameObject.SetActive(false);

        yield return new WaitForSeconds(delay);
        CreateFXExpl(AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest4").position);

        yield return new WaitForSeconds(delay);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest4").gameObject.SetActive(false);

        yield return new WaitForSeconds(delay);
        TaskInProcess--;
    }
    private void CreateFXExpl(Vector3 pos)
    {
        // Each explosion clone of CityManager.FXExpl removes itself after 5 s.
        var fxGo = (GameObject)Instantiate(AresBehaviour<CityManager>.Instance.FXExpl, pos, Quaternion.identity);
        Destroy(fxGo, 5f);
    }
    private void TaskBeeQuest()
    {
        StartCoroutine(TaskBeeQuestRoutine());
    }
    private IEnumerator TaskBeeQuestRoutine()
    {
        StartCoroutine(FireBoolRoutine(AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Mine1").position + new Vector3(0f, 0, 0), createNext: false));
        yield return new WaitForSeconds(6);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest1").gameObject.SetActive(true);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest2").gameObject.SetActive(true);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest3").gameObject.SetActive(true);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest4").gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        TaskInProcess--;
    }

    private void TaskWaterFeed()
    {
        StartCoroutine(TaskWaterFeedRoutine());
    }

    private IEnumerator TaskWaterFeedRoutine()
    {

        GameObject.Find("WaterFeed_build 2").transform.Find("WaterFeed_anim").gameObject.GetComponent<Animator>().SetTrigger("to_feed");
        yield return new WaitForSeconds(5);
        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BlackSmithDownPosition), TaskWaterFeed2);
    }
    private void TaskWaterFeed2()
    {
        StartCoroutine(TaskWaterFeed2Routine());
    }

    /// <summary>
    /// Sits 2.2 s facing BlackSmith, stands, and releases the count 1 s later.
    /// </summary>
    private IEnumerator TaskWaterFeed2Routine()
    {
        LookTo("BlackSmith");
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(2.2f);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_standing_idle");

        yield return new WaitForSeconds(1);
        TaskInProcess--;
    }
    /// <summary>
    /// Turns the hero toward pos on the horizontal plane. Replacing y with her own height keeps
    /// LookRotation from tilting her. On the session's first group she also snaps at once with
    /// LookAt.
    /// </summary>
    private void LookTo(Vector3 pos)
    {
        pos.y = AresBehaviour<CityGirlHero>.Instance.transform.position.y;
        StartCoroutine(LookToRoutine(pos));
        if (Group == StartGroup)
        {
            AresBehaviour<CityGirlHero>.Instance.transform.LookAt(pos);
        }
        else
        {
        StartCoroutine(LookToRoutine(pos));
        }
    }
    /// <summary>
    /// GameObject.Find only returns active objects, so the named object must exist and be active
    /// when this runs.
    /// </summary>
    private void LookTo(string nameObj)
    {
        Vector3 pos = GameObject.Find(nameObj).transform.position;
        LookTo(pos);
    }
    /// <summary>
    /// Runs 360 steps, each waiting at least 0.01 s, and each rotating 15% of the way from the
    /// current toward the target rotation. The remaining angle shrinks geometrically: 90 degrees
    /// becomes about 76.5 after one step and about 17.7 after ten. The direction is recomputed from
    /// the hero's current position on each step.
    /// </summary>
    private IEnumerator LookToRoutine(Vector3 pos)
    {
        for (int i = 0; i < 360; i++)
        {
            yield return new WaitForSeconds(0.01f);
            Quaternion next = Quaternion.LookRotation(pos - AresBehaviour<CityGirlHero>.Instance.transform.position);
            AresBehaviour<CityGirlHero>.Instance.transform.rotation = Quaternion.Slerp(AresBehaviour<CityGirlHero>.Instance.transform.rotation, next, 0.15f);
        }
    }
    private void TaskQuestFlowerBed12Water()
    {
        StartCoroutine(TaskQuestFlowerBedWater());
    }
    private IEnumerator TaskQuestFlowerBedWater()
    {
        AresBehaviour<CityGirlHero>.Instance.transform.LookAt(AresBehaviour<CityGirlHero>.Instance.transform.position + Vector3.back);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(2);
        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Quest_flowerbed12) ,TaskQuestFlowerBed12);
      
    }

    private void TaskQuestFlowerBed12()
    {
        StartCoroutine(TaskQuestFlowerBed12Routine());
    }
    private IEnumerator TaskQuestFlowerBed12Routine()
    {
        AresBehaviour<CityGirlHero>.Instance.transform.LookAt(AresBehaviour<CityGirlHero>.Instance.transform.position+Vector3.forward);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_casting");
        yield return new WaitForSeconds(2);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_casting");
        yield return new WaitForSeconds(3);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_standing_idle");
        TaskInProcess--;

    }
    private void TaskBlackSmith()
    {
        StartCoroutine(TaskBlackSmithRoutine());
    }
    /// <summary>
    /// Only the y of BlackSmith is replaced, so LookAt turns the hero without tilting her. Then
    /// come two casting triggers 2 s apart, idle after 5 s, and the release.
    /// </summary>
    private IEnumerator TaskBlackSmithRoutine()
    {
        Vector3 pos = GameObject.Find("BlackSmith").transform.position;
        pos.y = AresBehaviour<CityGirlHero>.Instance.transform.position.y;
        AresBehaviour<CityGirlHero>.Instance.transform.LookAt(pos);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_casting");
        yield return new WaitForSeconds(2);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_casting");
        yield return new WaitForSeconds(3);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_standing_idle");
        TaskInProcess--;
    }
	private void Taskflowerbed5()
	{
		StartCoroutine(Taskflowerbed5Routine());
	}
	/// <summary>
	/// Swaps the four flower bed sprites to arSprites[16] after the sitting. This is the same index
	/// ProgressActivated sets once quest 1 of group 42 is done.
	/// </summary>
	private IEnumerator Taskflowerbed5Routine()
	{
		AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
		yield return new WaitForSeconds(2.2f);
		AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_standing_idle");
        UpdateSprite("Quest_flowerbed5", 16);
        UpdateSprite("Quest_flowerbed6", 16);
        UpdateSprite("Quest_flowerbed11", 16);
        UpdateSprite("Quest_flowerbed12", 16);



        yield return new WaitForSeconds(1);
		TaskInProcess--;
	}
	private void TaskMine()
    {
        StartCoroutine(TaskMineRoutine());
    }
    private IEnumerator TaskMineRoutine()
    {

        AresBehaviour<CityGirlHero>.Instance.UpdateVisible(false);
        yield return new WaitForSeconds(3.5f);
        AresBehaviour<CityGirlHero>.Instance.UpdateVisible(true);
        yield return new WaitForSeconds(1.5f);
        TaskInProcess--;
    }

  
    private void FlowerBed()
    {
        StartCoroutine(FlowerBedRoutine());
    }
    private IEnumerator FlowerBedRoutine()
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(2.3f);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Flowerbed").gameObject.SetActive(false);
        StartCoroutine(NextPointRoutine(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstAidTent), 0.5f, FirstAidTentClose));

    }
    private void FirstAidTentClose()
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        StartCoroutine(FirstAidTentCloseRoutine());
    }
    private IEnumerator FirstAidTentCloseRoutine()
    {
        yield return new WaitForSeconds(2f);
        TaskInProcess--;
    }

    private void ToGate()
    {
        StartCoroutine(NextPointRoutine(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.GateOpen), 2, GateOpen));        
    }
    private void GateOpen()
    {
        // The count drops before the gate disappears, so the QuestFinished window can open while
        // the 1 s OpenGateRoutine is still pending.
        TaskInProcess--;
        StartCoroutine(OpenGateRoutine());
    }
    private IEnumerator OpenGateRoutine()
    {
        yield return new WaitForSeconds(1f);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Element").Find("Element1_gates").gameObject.SetActive(false);
    }

    private void TaskCerealFloor()
    {
        StartCoroutine(NextPointRoutine(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field6), 2, TaskCerealFloor2));
    }
    private void TaskCerealFloor2()
    {
        StartCoroutine(FieldActivated(AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Field_and_Fence").Find("Field6").gameObject));
        StartCoroutine(NextPointRoutine(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CerealFloor), 2, TaskCerealFloor3));
    }
    /// <summary>
    /// Shows the field one second after the call, independent of the walk started alongside it.
    /// </summary>
    private IEnumerator FieldActivated(GameObject go)
    {
        yield return new WaitForSeconds(1);
        go.SetActive(true);
    }

    private void TaskCerealFloor3()
    {
        StartCoroutine(NextPointRoutine(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field7), 2, TaskCerealComplete));
    }

    private void TaskCerealComplete()
    {
        StartCoroutine(FieldActivated(AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Field_and_Fence").Find("Field7").gameObject));
        // The count drops immediately, while Field7 appears a second later.
        TaskInProcess--;
    }
    private IEnumerator TaskCerealFloorRoutine2()
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(2);
        AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Field_and_Fence").Find("Field8").gameObject.SetActive(true);
        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CerealFloor), TaskCerealFloor2);
    }
    /// <summary>
    /// Строим объект, показав задачу с жемолотком.
    /// </summary>
    private IEnumerator TaskBuild(string nameObj, Vector3 offset, float timeBuild, int indexSprite = -1, bool was_activnated = false, float delay = 0)
    {
        // Builds the object named nameObj under MainLocationObjects: camera to it, a hammer clone
        // at its position plus offset, timeBuild seconds of waiting, then the finish effect. A
        // non-negative indexSprite swaps its SpriteRenderer sprite and leaves its active state
        // alone. Otherwise was_activnated sets it active or inactive. The count drops after the
        // extra delay.
        SoundManager.StartSound(0xA, true);
        Transform targ = AresBehaviour<CityParent>.Instance.MainLocationObjects.Find(nameObj);
        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Point, targ.position);
        GameObject hummer = CreateAnimatedHummer(targ, offset);

        yield return new WaitForSeconds(timeBuild);
        BuildFXActivated(hummer);
        Destroy(hummer);
        if (indexSprite > -1)
        {
            // The indices passed by the builds are the after-halves of the pairs ProgressActivated
            // chooses from, for example 1 for House1_wrk4 against 0 before.
            targ.GetComponent<SpriteRenderer>().sprite = AresBehaviour<CityParent>.Instance.arSprites[indexSprite];
        }
        else
            targ.gameObject.SetActive(was_activnated);
        yield return new WaitForSeconds(delay);
        SoundManager.StopSound(0xA);
        TaskInProcess--;
    }
    /// <summary>
    /// Строим объект, показав задачу с жемолотком.
    /// </summary>
    private IEnumerator TaskBuild(string nameObj, Vector3 offset, float timeBuild)
    {
        // Variant chosen by calls that pass no optional values. It always activates the object,
        // does not call StartSound, and stops sound 0xA after lowering the count.
        Transform targ = AresBehaviour<CityParent>.Instance.MainLocationObjects.Find(nameObj);
        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Point, targ.position);
        GameObject hummer = CreateAnimatedHummer(targ, offset);
        yield return new WaitForSeconds(timeBuild);
        BuildFXActivated(hummer);
        Destroy(hummer);
        targ.gameObject.SetActive(true);
        TaskInProcess--;
        SoundManager.StopSound(0xA);
    }
    private static void BuildFXActivated(GameObject hummer)
    {
        // FX_FinishBuild is detached first because Destroy on the hammer also destroys its
        // children. The detached effect removes itself 3 s later.
        Transform child = hummer.transform.Find("FX_FinishBuild");
        child.parent = null;
        child.gameObject.SetActive(true);
        Destroy(child.gameObject, 3f);
    }
    private GameObject CreateAnimatedHummer(Transform target, Vector3 offset)
    {
        // Clones the AnimatedHummer prefab, which must be assigned before any build runs. Each
        // clone gets the same name.
        GameObject hummer = Instantiate(AnimatedHummer);
        hummer.name = "AnimatedHummer";
        hummer.transform.position = target.position + offset;
        return hummer;
    }

    private void NextBars()
    {
        StartCoroutine(NextPointRoutine(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat2), 2, NextBars2));
    }
    private void NextBars2()
    {
        StartCoroutine(NextPointRoutine(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3), 2, TaskComplete24));
    }
    private void TaskComplete24()
    {
        StartCoroutine(TaskComplete24Routine());

    }
    private IEnumerator TaskComplete24Routine()
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(2);
        TaskInProcess--;
    }
    /// <summary>
    /// Shared walking step: sit, wait delay seconds, then walk to vector3 and run cb on arrival.
    /// The cereal, gate, flower bed and TomCat chains link several of these through their
    /// callbacks.
    /// </summary>
    private IEnumerator NextPointRoutine(Vector3 vector3, float delay, MoveControler.Stop cb)
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityGirlHero>.Instance.SetDestination(vector3, cb);
    }

    private IEnumerator ShowdBars()
    {
        float delay = 2f;
        // Each camera stop lasts 2 s. Four stops give 8 s before the release.
        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Point, AresBehaviour<CityManager>.Instance.GetPosition("TomCat1"), null, false, true);
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Point, AresBehaviour<CityManager>.Instance.GetPosition("TomCat2"), null, false, true);
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Point, AresBehaviour<CityManager>.Instance.GetPosition("TomCat3"), null, false, true);
        yield return new WaitForSeconds(delay);
        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform, false, true);
        yield return new WaitForSeconds(delay);
        TaskInProcess--;
    }

    /// <summary>
    /// Наступление ночи.
    /// </summary>
    private IEnumerator Night()
    {
        // Timeline: wait 2 s, then 40 steps 0.05 s apart. Each step raises overlay alpha by 0.025
        // and lowers the game event sound by music/40, so the sound falls by the full captured
        // level; for a Sound of 0.8, each step is 0.02. ProgressActivated(true) runs while the
        // overlay is opaque, 3 s pass, and mirror steps restore both.
        yield return new WaitForSeconds(2f);
        music = SoundManager.Sound;
        float musicStep = music / 40;
        Color col = AresBehaviour<CityPanel>.Instance.DayNight.color;
        col.a = 0;
        AresBehaviour<CityPanel>.Instance.DayNight.color = col;
        AresBehaviour<CityPanel>.Instance.DayNight.gameObject.SetActive(true);
        float speed = 0.05f;
        for (int i = 0; i < 40; i++)
        {
            col.a += 0.025f;
            yield return new WaitForSeconds(speed);
            AresBehaviour<CityPanel>.Instance.DayNight.color = col;
            SoundManager.UpdateGameEventSound(-musicStep);
        }

        // firstActivated true forces the rebuild even when Group is not StartGroup. At Group 20 it
        // also enables the workers and TomCats.
        ProgressActivated(true);
        yield return new WaitForSeconds(3f);

        for (int i = 0; i < 40; i++)
        {
            col.a -= 0.025f;
            yield return new WaitForSeconds(speed);
            AresBehaviour<CityPanel>.Instance.DayNight.color = col;
            SoundManager.UpdateGameEventSound(musicStep);

        }
        AresBehaviour<CityPanel>.Instance.DayNight.gameObject.SetActive(false);
        TaskInProcess--;
    }


    private void NextPointRoute()
    {
        // First leg of the group 17 quest 1 chain: sit 2 s at Q17Walk, then walk to Q17Walk2.
        StartCoroutine(NextPointRouteRoutine(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Q17Walk2)));
    }
    private IEnumerator NextPointRouteRoutine(Vector3 p)
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(2);
        AresBehaviour<CityGirlHero>.Instance.SetDestination(p, NextPointRoute2,true,TaskList.Count==0);
    }
    private void NextPointRoute2()
    {
        StartCoroutine(NextPointRouteRoutine2(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Q17Walk3)));
    }
    private IEnumerator NextPointRouteRoutine2(Vector3 p)
    {
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        yield return new WaitForSeconds(2);
        AresBehaviour<CityGirlHero>.Instance.SetDestination(p, TaskComplete17,true, TaskList.Count == 0);
    }
    #endregion


    /// <summary>
    /// Проверяем , есть ли задача с наградой, если есть то запускаем боевку.
    /// </summary>
    private bool OpenNotRewardQuestGroup()
    {
        //чтение вся перед запуском первой боевки, и Запускаем ее, если есть задача.
        if (StartGroup == Group)
        {
            // On the session's first group, the scene is first rebuilt from saved progress with
            // firstActivated false. At Group 20 the workers and TomCats are therefore left for
            // Night to activate.
            ProgressActivated(false);
        }

        QuestData.QMessage[] lstM;
        QuestData.QMessage[] lstM1;
        QuestData.QMessage[] lstM2;
		QuestData.QMessage[] lstM4;
		// Returning true (break) means the group started something of its own: a dialog or walk
		// with CreateNextGroup as its callback, a deferred CreateNextGroup, or a step with no
		// follow-up here. Returning false means only the hero was placed, leaving progress to
		// reward quests or to the caller's recursion.
		switch (Group)
        {
            case 1:
                #region Group 1
                StartGroup = Group;

                UpdateCameraAndHeroPosition1("is_walking", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.StartGame), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.StartGame));

                AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform, false, true);
                // The hero walks from StartGame to FirstDialogHeroPosition, and CreateNextGroup
                // runs on arrival.
                AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition), CreateNextGroup, false, true);

                #endregion
                break;
            case 2:
                #region Group 2
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));

                lstM = getAllMessages();
                // Dialog groups show all messages of the group's quests through getAllMessages.
                // The bubble anchors above the hero's dialog spot, the arrow points at the door,
                // and CreateNextGroup is the callback.
                AresBehaviour<DialogManager>.Instance.Init(lstM, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition) + new Vector3(0, 14.2f, -14.9f), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition) + AresBehaviour<HoldPositions>.Instance.DialogArrowOffset[0], 0, CreateNextGroup);
                #endregion
                break;
            case 3:
                #region Group 3

                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));

                lstM1 = getAllMessages();
                // No callback is passed here, so group 3 does not advance from the dialog. The
                // true return still stops the caller's recursion.
                AresBehaviour<DialogManager>.Instance.Init(lstM1, (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition) + new Vector3(0, 14.2f, -14.9f)), (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition) + AresBehaviour<HoldPositions>.Instance.DialogArrowOffset[0]), bubbleDirection: 0);
                #endregion
                break;
            case 4:
                #region Group 4

                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));

                // BirdActivated receives CreateNextGroup as its callback.
                AresBehaviour<CityGirlHero>.Instance.BirdActivated(CreateNextGroup);
                #endregion
                break;
            case 5://диалог
                #region Group 5
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));

                lstM2 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(lstM2, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition) + new Vector3(0, 14.2f, -14.9f), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition) + AresBehaviour<HoldPositions>.Instance.DialogArrowOffset[0],0, CreateNextGroup);

                #endregion
                break;
            case 6:
                #region Group 6
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));
                #endregion
                // Group 6 only places the hero. If it offers no reward quest, the caller moves
                // straight on to group 7.
                return false;
            case 7:
                #region Group 7
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));


                // Walk to the door. DialogQuest7 then holds TaskInProcess above zero for 3 s of
                // shaking before walking on to DialogHeroPositionAfterDoor and calling
                // CreateNextGroup.
                AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition), DialogQuest7);
                AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
                #endregion
                break;
            case 8:
                #region Group 8//диалог
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DialogHeroPositionAfterDoor), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));
                LookTo("BlackSmith");
                lstM4 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(lstM4, (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DialogHeroPositionAfterDoor) + new Vector3(0, 14.2f, -14.9f)), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition) + AresBehaviour<HoldPositions>.Instance.DialogArrowOffset[0]), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 9:
                #region Group 9//заценка кулера
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DialogHeroPositionAfterDoor), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));

                // Launches the FireBool effect at a fixed point. The coroutine's default
                // createNext opens the next group 7.5 s later.
                StartCoroutine(FireBoolRoutine(new Vector3(38.6f, 9.1f, 12)));

                #endregion
                break;
            case 10://диалог
                #region Group 10
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DialogHeroPositionAfterDoor), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));

                QuestData.QMessage[] lstM10 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(lstM10, (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DialogHeroPositionAfterDoor) + new Vector3(0, 14.2f, -14.9f)), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition) + AresBehaviour<HoldPositions>.Instance.DialogArrowOffset[0]), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 11:
                #region Group 11 //Диалог
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DialogHeroPositionAfterDoor), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));

      
                // Group 11 waits on its reward quests, which TaskActivated plays through
                // TaskComplete11.
                return false;
                #endregion
            /*3-я квест*/
            case 12:
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.SearchFakel), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.SearchFakel));
                return false;

            case 13:
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.SearchFakel), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.SearchFakel));
                // Only a session resumed at group 13 sends the hero to the cave from here. The
                // group 12 quest in TaskActivated takes the same path to CaveEnter.
                if (Group == StartGroup)
                {
                    AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CavePosition), CaveEnter);
                }
                break;
            case 14:
                #region Group 14//диалог 2
                // The hero starts turning toward the door before she is placed. Placement and the
                // instant LookAt apply only on the first group of a session.
                LookTo(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CavePosition), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));

                QuestData.QMessage[] m13 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m13, (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CavePosition) + new Vector3(0, 14.2f, -14.9f)), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition) + AresBehaviour<HoldPositions>.Instance.DialogArrowOffset[0]), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 15:
                #region Group 15 //C4
                LookTo(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CavePosition), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));
                return false;

                #endregion
            case 16:
                #region Group 16 move to cave //диалог - пробегес по стене.
                // Forcing StartGroup to 16 makes ProgressActivated and
                // UpdateCameraAndHeroPosition1 run here in any session. With Group above 15, they
                // show the trade and play buttons.
                StartGroup = Group;
                ProgressActivated(false);
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.InWall), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));
                QuestData.QMessage[] m16 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m16, (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.InWall) + new Vector3(0, 14.2f, -14.9f)), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition)), bubbleDirection: 1, callBack: CreateNextGroup);
                #endregion
                break;
            case 17://сбор лекарства
                #region Group 17 //идем за лекарствами
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.InWall), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition));
                return false;
                #endregion

            case 18://У кузнеца
                #region Group 18
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Q17Walk), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Q17Walk));

                // Walk to the Blacksmith position. SmithDialog turns her to the BlackSmith object
                // and calls CreateNextGroup after 1 s.
                AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), SmithDialog);
                #endregion
                break;
            case 19:
                #region Group 19//диалог с кузнецом
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));
                QuestData.QMessage[] m19 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m19, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith) + new Vector3(0, 0, 0)), bubbleDirection: 2, callBack: CreateNextGroup);

                #endregion
                break;
            case 20:
                #region Group 20 taskbuild 1//ж-моллоток
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));

                LookTo(GameObject.Find("BlackSmith").transform.position);
                // Plays quest 1 of group 20 (Night) without a panel button and records it as
                // complete. The CreateNextGroup that follows finds TaskInProcess above zero and
                // only starts WaitTaskComplete, so group 21 opens after the night has passed.
                TaskActivated(1);

                CreateNextGroup();
                #endregion
                break;
            case 21:
                #region Group 21//кузнец -трофейный материал
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));

                LookTo(GameObject.Find("BlackSmith").transform.position);


                QuestData.QMessage[] m21 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m21, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith) + new Vector3(0, 0, 0)), bubbleDirection: 2, callBack: CreateNextGroup);
                #endregion
                break;
            case 22:
                #region Group 22 taskbuild hammer//ж-моллоток
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));

                // Same pattern with ShowdBars: group 23 opens once the camera tour ends.
                TaskActivated(1);
                CreateNextGroup();
                #endregion
                break;
            case 23:
                #region Group 23//кузнец - плясать
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));
                QuestData.QMessage[] m23 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m23, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith) + new Vector3(0, 0, 0)), bubbleDirection: 2, callBack: CreateNextGroup);
                #endregion
                break;
            case 24:
                #region Group 24
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));
                return false;
                #endregion

            case 25:
                #region Group 25/том-категрумы
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3));

                QuestData.QMessage[] m25 = getAllMessages();
                // No dialog callback here. The help arrow points at the play button and is
                // destroyed after 10 s.
                AresBehaviour<DialogManager>.Instance.Init(m25, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3) + new Vector3(0, 0, 0)), bubbleDirection: 0, callBack: null);
                Object.Destroy(AresBehaviour<CityPanel>.Instance.ShopwHelpArrow(new Vector3(-200,27,0), AresBehaviour<CityPanel>.Instance.PlayButton.transform), 10);
                #endregion
                break;
            case 26:
                #region Group 26//том-пошлллики
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3));
                QuestData.QMessage[] m26 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m26, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3) + new Vector3(0, 0, 0)), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 27:
                #region Group 27
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3));

                return false;
                #endregion

            case 28:
                #region Group 28
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3));
                return false;
                #endregion
            case 29:
                #region Group 29
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.TomCat3));
                
                return false;
                #endregion

            /*3 квест*/
            case 30:
                #region Group 30// тренировочное поле - зерновой склад
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field7), null);
                // The help arrow points at the parent of EssenceManager's text button and is
                // removed after 10 s. EssenceManager reloads and help entry 221 is passed on. The
                // case returns true with no follow-up started here.
                Object.Destroy(AresBehaviour<CityPanel>.Instance.ShopwHelpArrow(new Vector3(-170,27,0), AresBehaviour<EssenceManager>.Instance.textButton.transform.parent ), 10);
                AresBehaviour<EssenceManager>.Instance.ReloadNow();
                AresBehaviour<HelpManager>.Instance.InitIfNotActivated(221);

            #endregion
            break;
            case 31://строительство кузницы
                #region Group 31 
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field7), null);
                return false;

            #endregion
            case 32:
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field7), null);
                return false;
            case 33: //строительство лодочной станции
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field7), null);
                return false;
            case 34://тренировочное поле - зерновой склад
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field7), null);
                AresBehaviour<HelpManager>.Instance.InitIfNotActivated(222);
                // Help entry 222 and an arrow to the trade button, removed after 10 s. The group
                // then waits on its reward quests.
                Object.Destroy(AresBehaviour<CityPanel>.Instance.ShopwHelpArrow(new Vector3(-200,27,0), AresBehaviour<CityPanel>.Instance.TradeButton.transform), 10);
                return false;
            case 35://тренировочное поле - зерновой склад
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field7), null);
                return false;
            case 36:  //тренировочное поле - типи
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Field7), null);
                return false;

            case 37:
            case 38:
            case 39:
            case 40:
                // Four groups share one placement at FirstAidTent, with no look target.
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstAidTent), null);
                return false;

            case 41://Рудник 
                #region Group 41 
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Mine), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));
                QuestData.QMessage[] m41 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m41, (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.FirstDialogHeroPosition) + new Vector3(0, 14.2f, -14.9f)), (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DoorDialogPosition) + AresBehaviour<HoldPositions>.Instance.DialogArrowOffset[0]), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 42:
                #region Group 42
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Mine), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));
                return false;
                #endregion

            case 43://кузня
                #region Group 43
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));
                return false;
                #endregion

            case 44://клумба слева
                #region Group 44
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Quest_flowerbed12), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Quest_flowerbed12));            
                return false;
                #endregion

            case 45://клумба слева
                #region Group 45
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Quest_flowerbed12), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Quest_flowerbed12));
                return false;
                #endregion

            case 46://кузнец - пояснения для фонтана
                #region Group 46 
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));              
                QuestData.QMessage[] m46 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m46, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith) + new Vector3(0, 0, 0)), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 47://строительство кузницы
                #region Group 47 
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.Blacksmith));
                return false;
                #endregion
            case 48://ПУск пчел
                #region Group 48
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));

                QuestData.QMessage[] m48 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m48, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest) + new Vector3(0, 0, 0)), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 49:
                #region Group 49
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));
                return false;
                #endregion


            case 50:
                #region Group 50 полив цветов из кузницы
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));
                QuestData.QMessage[] m50 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m50, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest) + new Vector3(0, 0, 0)), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 51:
                #region Group 51
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));
                return false;
                #endregion


            case 52:
                #region Group 52 //рудник пуск руды -Кузнец
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));
                return false;
                #endregion
            case 53:
                #region Group 53 //рудник пуск руды -Кузнец
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));
                QuestData.QMessage[] m53 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m53, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest) + new Vector3(0, 0, 0)), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 54:
                #region Group 54
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));
                return false;
                #endregion


            case 55:
                #region Group 55 //рудник пуск руды -Кузнец
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));

                QuestData.QMessage[] m55 = getAllMessages();
                AresBehaviour<DialogManager>.Instance.Init(m55, HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest) + new Vector3(0, 0, 0), hookTransform: (HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest) + new Vector3(0, 0, 0)), bubbleDirection: 0, callBack: CreateNextGroup);
                #endregion
                break;
            case 56:
                #region Group 56
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));


                return false;
                #endregion
            case 57:
                #region Group 57//последний диалог
                UpdateCameraAndHeroPosition1("is_standing_idle", HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest), HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.BeeQuest));

                return false;
                #endregion

            default:
                return false;
        }
        return true;
       
    }

    /// <summary>
    /// Arrival callback of the group 18 walk.
    /// </summary>
    private void SmithDialog()
    {
        StartCoroutine(SmithDialogRoutine());
    }

    private IEnumerator SmithDialogRoutine()
    {
        LookTo("BlackSmith");
        yield return new WaitForSeconds(1);
        CreateNextGroup();
    }

    /// <summary>
    /// пошли за С4.
    /// </summary>
    private void GetC4Task()
    {
        // Sits, then after 2.5 s flies icon 5, and 1 s later walks to the cave. CaveEnter on
        // arrival ends the task by resetting the count.
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_sitting");
        StartCoroutine(GetC4TaskRoutine());

    }
    private IEnumerator GetC4TaskRoutine()
    {
        yield return new WaitForSeconds(2.5f);
        AresBehaviour<CityGirlHero>.Instance.FlyIcoActivated(5);
        yield return new WaitForSeconds(1f);
        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.CavePosition), CaveEnter);
    }

    /// <summary>
    /// Public arrival callback shared by groups 12, 13 and 15. It switches the game to the Cave
    /// state for the current location and then sets TaskInProcess to 0 outright. Any counted tasks
    /// are dropped, and if the count was above zero, the QuestFinished window opens.
    /// </summary>
    public void CaveEnter()
    {
        AresBehaviour<Loader>.Instance.UpdateGameState(GameState.Cave, AresBehaviour<LocationManager>.Instance.NumLocation);
        TaskInProcess = 0;
    }

    /// <summary>
    /// Обновляем положения персонажа на панеле.
    /// </summary>
    /// <param name="animTrigerName">Название анимационного состояния, которое мы хотим видеть на панеле.</param>
    /// <param name="heroPosition">позиция героя, на которую его установим</param>
    /// <param name="targetPosition">положение , цели , куда мы смотрим.</param>
    private void UpdateCameraAndHeroPosition1(string animTrigerName, Vector3 heroPosition, Vector3? targetPosition)
    {
        //true- если мы первыне начали эту версию игру и сейчас мы на первом квесте
        if (StartGroup == Group)
        {
            // Teleports the hero only on the session's first group. Later groups leave her where
            // the previous walk ended.
            AresBehaviour<CityGirlHero>.Instance.UpdatePosition(heroPosition);

            if (targetPosition.HasValue)
            {

                // A null targetPosition, as in groups 30 to 40, keeps her current facing.
                AresBehaviour<CityGirlHero>.Instance.transform.LookAt(targetPosition.Value);
            }
            AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform, true);
        }
    }


    /// <summary>
    /// Обновляем фонового рабочего и Тотл Катс, а так же задний фон в случаее наступления ночи.
    /// </summary>
    /// <param name="firstActivated">Вызов активации спрайтов в случае перезапуска игры.</param>
    private void ProgressActivated(bool firstActivated = false)
    {
        // Rebuilds the city from Group and the current group's completed quests. An object built
        // by quest q of group G counts as done when Group > G, or when Group == G and quest q is
        // completed. For example, at Group 27 with quest 1 done Storage1 gets sprite 3, while at
        // Group 26 it gets sprite 2. Gates and Pier_debry are inverted: they are hidden once done.
        if (StartGroup == Group || firstActivated)
        {
            /*включаем рабочих и томкатсов*/
            if (Group > 20 || (Group == 20 && firstActivated))//Начало том катсов
                AresBehaviour<CityManager>.Instance.AnimalActivating(new[] { "Worker1", "Worker2", "Worker3", "TomCat1", "TomCat2", "TomCat3" });

            // The trade and play buttons exist from group 16 on. At group 15, both are hidden.
            AresBehaviour<CityPanel>.Instance.TradeButton.SetActive((Group > 15));
            AresBehaviour<CityPanel>.Instance.PlayButton.SetActive((Group > 15));


            /*Возвращаем первые постройки*/
            string name = "House1_wrk4";
            // Sprite indices come in before-and-after pairs; House1_wrk4 uses 0 and 1.
            int index = Group > 25 || (Group == 25 && QuestIsCompleted(1)) ? 1 : 0;
            UpdateSprite(name, index);
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("FirstAidTent").gameObject.SetActive(
                Group > 25 || (Group == 25 && QuestIsCompleted(2)));

            // The cats stand at their post-quest spots once the FirstAidTent is done.
            UpdateTomCatsPositios((Group > 25) || (Group == 25 && QuestIsCompleted(2)));

            name = "Storage1";
            index = Group > 27 || (Group == 27 && QuestIsCompleted(1)) ? 3 : 2;
            UpdateSprite(name, index);
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Fence").gameObject.SetActive(Group > 27 || (Group == 27 &&QuestIsCompleted(2)));

            name = "Well1";
            index = Group > 28 || (Group == 28 && QuestIsCompleted(1)) ? 5 : 4;
            UpdateSprite(name, index);

            name = "Vagon1";
            index = Group > 28 || (Group == 28 && QuestIsCompleted(2)) ? 7 : 6;
            UpdateSprite(name, index);

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Field_and_Fence").Find("Field7").gameObject.SetActive(Group > 29 || (Group == 29 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Field_and_Fence").Find("Field6").gameObject.SetActive(Group > 29 || (Group == 29 && QuestIsCompleted(1)));

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Element").Find("Element1_gates").gameObject.SetActive(!(Group > 29 || (Group == 29 && QuestIsCompleted(2))));/*открываем ворота*/

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Pier_debry").gameObject.SetActive(!(Group > 30 || (Group == 30 && QuestIsCompleted(1))));

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BOat1_anim").gameObject.SetActive(Group > 31 || (Group == 31 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Pier_build1").gameObject.SetActive(Group > 31 || (Group == 31 && QuestIsCompleted(2)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Pier_build2").gameObject.SetActive(Group > 31 || (Group == 31 && QuestIsCompleted(2)));


            //lhouse1
            name = "LightHouse2";
            index = Group > 32 || (Group == 32 && QuestIsCompleted(2)) ? 9 : 8;
            UpdateSprite(name, index);

            //pier_small
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Pier_small").gameObject.SetActive(Group > 33 || (Group == 33 && QuestIsCompleted(1)));

            //stables
            name = "Quest_stables1";
            // Quest_stables1 is built twice. At Group 34 it shows 11 only if quest 1 is done, else
            // 10. For other groups it shows 12 once group 35 quest 1 is done or Group exceeds 35,
            // and 10 otherwise. For example, Group 33 gives 10 and Group 36 gives 12.
            if (Group == 34)
                index = Group > 34 || (Group == 34 && QuestIsCompleted(1)) ? 11 : 10;
            else
                index = Group > 35 || (Group == 35 && QuestIsCompleted(1)) ? 12 : 10;
            UpdateSprite(name, index);

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Sign1").gameObject.SetActive(Group > 36 || (Group == 36 && QuestIsCompleted(2)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("MeetFeed_build 1").gameObject.SetActive(Group > 37 || (Group == 37 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("MeetFeed_build 2").gameObject.SetActive(Group > 37 || (Group == 37 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("MeetFeed_build 3").gameObject.SetActive(Group > 37 || (Group == 37 && QuestIsCompleted(1)));


            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BOat1_anim 1").gameObject.SetActive(Group > 37 || (Group == 37 && QuestIsCompleted(2)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BOat1_anim 2").gameObject.SetActive(Group > 37 || (Group == 37 && QuestIsCompleted(2)));

            //mine1
            name = "Mine1";
            index = Group > 38 || (Group == 38 && QuestIsCompleted(1)) ? 14 : 13;
            UpdateSprite(name, index);

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("WaterFeed_build 1").gameObject.SetActive(Group > 38 || (Group == 38 && QuestIsCompleted(2)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("WaterFeed_build 2").gameObject.SetActive(Group > 38 || (Group == 38 && QuestIsCompleted(2)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("WaterFeed_build 3").gameObject.SetActive(Group > 38 || (Group == 38 && QuestIsCompleted(2)));

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Fence_Group1").gameObject.SetActive(Group > 39 || (Group == 39 && QuestIsCompleted(1)));

            //Flower
            name = "Quest_flowerbed5";
            index = Group > 42 || (Group == 42 && QuestIsCompleted(1)) ? 16 : 15;
            UpdateSprite(name, index);
            UpdateSprite("Quest_flowerbed6", index);
            UpdateSprite("Quest_flowerbed11", index);
            UpdateSprite("Quest_flowerbed12", index);

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 1").gameObject.SetActive(Group > 43 || (Group == 43 && QuestIsCompleted(1)));

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Storage_build 5").gameObject.SetActive(Group > 44 || (Group == 44 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 2").gameObject.SetActive(Group > 44 || (Group == 44 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Storage_build 4").gameObject.SetActive(Group > 44 || (Group == 44 && QuestIsCompleted(1)));

            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("WormPond_build 3").gameObject.SetActive(Group > 44 || (Group == 44 && QuestIsCompleted(2)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("WormPond_build 1").gameObject.SetActive(Group > 44 || (Group == 44 && QuestIsCompleted(2)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("WormPond_build 2").gameObject.SetActive(Group > 44 || (Group == 44 && QuestIsCompleted(2)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("WormPond_build 4").gameObject.SetActive(Group > 44 || (Group == 44 && QuestIsCompleted(2)));

            // Bees show only from the end of group 47 through group 51. BarrelFeedBuildRoutine
            // hides them during group 51, and from 52 on this test keeps them hidden.
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest1").gameObject.SetActive((Group > 47 && Group < 52) || (Group == 47 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest2").gameObject.SetActive((Group > 47 && Group < 52) || (Group == 47 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest3").gameObject.SetActive((Group > 47 && Group < 52) || (Group == 47 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("Bee_quest4").gameObject.SetActive((Group > 47 && Group < 52) || (Group == 47 && QuestIsCompleted(1)));

            // Barrels 3 to 6 follow a similar window: built in group 49 and hidden from group 52.
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 3").gameObject.SetActive((Group > 49 && Group < 52) || (Group == 49 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 4").gameObject.SetActive((Group > 49 && Group < 52) || (Group == 49 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 5").gameObject.SetActive((Group > 49 && Group < 52) || (Group == 49 && QuestIsCompleted(1)));
            AresBehaviour<CityParent>.Instance.MainLocationObjects.Find("BarrelFeed_build 6").gameObject.SetActive((Group > 49 && Group < 52) || (Group == 49 && QuestIsCompleted(1)));

            // From group 52 on, Mine1 is reassigned after the earlier 13/14 choice, now to 17 or
            // 18.
            if (Group >= 52)
            {
                //mine1
                name = "Mine1";
                index = Group > 52 || (Group == 52 && QuestIsCompleted(1)) ? 18 : 17;
                UpdateSprite(name, index);
            }

            name = "Quest_Columns1";
            index = Group > 54 || (Group == 54 && QuestIsCompleted(1)) ? 20 : 19;
            UpdateSprite(name, index);

        }
    }

    private void UpdateSprite(string nameObj, int index)
    {
        // Transform.Find matches names among the children of MainLocationObjects. A missing name
        // is logged wrapped in exclamation marks.
        Transform child = AresBehaviour<CityParent>.Instance.MainLocationObjects.Find(nameObj);
        if (child == null)
        {
            Debug.LogError("!"+ nameObj + "!");
        }
        child.GetComponent<SpriteRenderer>().sprite = AresBehaviour<CityParent>.Instance.arSprites[index];
    }

    /// <summary>
    /// Timeline: casting with sound 6, FXShow at 1.5 s, then sound 7 and FXFly toward target at 4.5
    /// s, and idle. At 7.5 s it calls CreateNextGroup, unless createNext is false as in the bee
    /// quest.
    /// </summary>
    private IEnumerator FireBoolRoutine(Vector3 target, bool createNext = true)
    {
        SoundManager.StartSound(6);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_casting");
        yield return new WaitForSeconds(1.5f);
        AresBehaviour<CityGirlHero>.Instance.FXShow();
        yield return new WaitForSeconds(3f);
        SoundManager.StartSound(7);
        AresBehaviour<CityGirlHero>.Instance.FXFly(target);
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_standing_idle");
        yield return new WaitForSeconds(3f);   
        if(createNext)
            CreateNextGroup();
    }

    private void DialogQuest7()
    {

        // Goes through AresBehaviour<QuestManager>.Instance. Raising the count first keeps
        // CreateNextGroup calls deferred and the play button off during the 3 s shake.
        AresBehaviour<QuestManager>.Instance.TaskInProcess++;
        AresBehaviour<CityGirlHero>.Instance.UpdateAnimation("is_shaking");

        StartCoroutine(DialogQuest7Routine());
    }
    private IEnumerator DialogQuest7Routine()
    {
        yield return new WaitForSeconds(3f);



        AresBehaviour<QuestManager>.Instance.TaskInProcess--;

        AresBehaviour<CityCamera>.Instance.Init(CityCamera.ModeType.Target, null, AresBehaviour<CityGirlHero>.Instance.transform);
        AresBehaviour<CityGirlHero>.Instance.SetDestination(HoldPositions.addYPosition(AresBehaviour<HoldPositions>.Instance.DialogHeroPositionAfterDoor), CreateNextGroup);
    }



    private QuestData.QMessage[] getAllMessages()
    {
        // Flattens the messages of each quest in the current group, quest by quest in array order.
        // Two quests with 3 and 1 messages give 4 messages, with the first quest's three first. A
        // quest built through the Quest constructor contributes at least one message, an empty
        // None one by default.
        QuestData.Quest[] lst = questData.lstQuestsGroup[Group - 1].Quests;
        List<QuestData.QMessage> all = new List<QuestData.QMessage>();
        for (int i = 0; i < lst.Length; i++)
        {
            for (int j = 0; j < lst[i].QuestMessage.Length; j++)

                all.Add(lst[i].QuestMessage[j]);
        }
        QuestData.QMessage[] lstM = new QuestData.QMessage[all.Count];
        all.CopyTo(lstM);
        return lstM;

    }

    #region Data I/O

    public static string GetPathQuest()
    {
        // Folder under Unity's StreamingAssets path; Load appends QuestData.dat to it.
        return Application.streamingAssetsPath + "/BribefenAssets/QuestBase/";
    }
    public void Load()
    {
        string path = GetPathQuest();
        // The folder is created when missing, so opening the file is the only step left to fail.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        
        BinaryFormatter formatter = new BinaryFormatter();
        try
        {
            using (Stream stream = File.Open(path + "QuestData.dat", FileMode.Open, FileAccess.Read))
            {
                // BinaryFormatter rebuilds the serialized QuestData graph, which has to fit the
                // nested [Serializable] types above.
                questData = (QuestData)formatter.Deserialize(stream);
            }
            

        }
        catch
        {
            // Any failure to open or deserialize, including a missing file, leaves an empty
            // QuestData. CreateNextGroup then sees zero groups and reports the game complete.
            questData = new QuestData();
            Debug.LogError("не загрузился файл с квестами");
        }


    }
    


    #endregion
}
