/*
 * Runs a match-three board laid over the hero's path. It builds a grid of TileCheck cells from a
 * stored level or at random, turns pointer drags into tile swaps, and finds runs of three or more.
 * It destroys those runs, drops tiles down, refills the board and ends the round once no goal
 * object remains. Update drives the loop: once every tile rests in its cell and TimeContinueGame
 * has passed, AddTiles resolves the board, and any effect that needs time pushes TimeContinueGame
 * later. Each tile object carries its cell's "column_row" name, so code that moves a tile between
 * cells must rename it. Init must build a board before Update acts, and Clear tears it down and
 * may carry bonuses to the next one.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class TileManager : AresBehaviour<TileManager>
{
    /// <summary>
    /// A bonus waiting to be placed on one cell of a run: Index is the cell's position inside the
    /// run's list, and -1 means no cell is picked yet.
    /// </summary>
    private class BonusInfo
    {
        public TileType BonusType = TileType.None;
        public int Index = -1;

        public BonusInfo(TileType bonusType)
        {
            BonusType = bonusType;
        }
    }

    /// <summary>
    /// Limits which types BinaryFormatter may create while reading the level file; any type it
    /// rejects or cannot resolve stops deserialization with a SerializationException.
    /// </summary>
    private sealed class LevelBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the type by its assembly-qualified name; a type whose assembly cannot be
            // found gives null and is rejected like a disallowed one.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Type not allowed: " + typeName);
            return type;
        }

        /// <summary>
        /// Arrays are judged by their element type and List&lt;T&gt; by T, recursively, so
        /// List&lt;int[]&gt; passes while any other generic is refused. Non-generic types pass only
        /// when they come from this class's own assembly or are primitives, enums or string.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.IsGenericType)
            {
                if (type.GetGenericTypeDefinition() != typeof(List<>))
                    return false;
                foreach (var arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                        return false;
                }
                return true;
            }
            return type.Assembly == typeof(TileManager).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string);
        }
    }

    /// <summary>
    /// Raycasts with this mask see only layer 8; the objects they hit are looked up by name through
    /// GetCheckFromName, which matches tile names.
    /// </summary>
    private const int CheckTileLayerMask = 1 << 8;

    /// <summary>
    /// Tile prefabs indexed by (int)TileType; CreateTile, the prison and underlay overlays and the
    /// blocker downgrades in DestroyBlokers all read it this way, some by a fixed index.
    /// </summary>
    public GameObject[] arTiles;
    /// <summary>
    /// Bonus prefabs indexed by (int)bonus type minus 100, so the bonus kinds used here take enum
    /// values from 100 up.
    /// </summary>
    public GameObject[] arBonuses;
    [HideInInspector]
    public GameObject Check;
    /// <summary>
    /// Charges left for DragonShot; each player run spends one. Init resets it to zero.
    /// </summary>
    private int dragonShotCount;

    /// <summary>
    /// Background plane that UpdateZeroPlaneAndLocationEffects centres and scales under the board.
    /// </summary>
    [HideInInspector]
    public Transform TileZeroPlane;

    /// <summary>
    /// Dragon object shown while DragonShot has charges; it is parented to the camera while shown
    /// and back to SkillManager when hidden.
    /// </summary>
    public GameObject RedDragonSkill;

    /// <summary>
    /// Pool of marker objects for the bomb skill preview; ShowBombPotencialTiles uses one per
    /// previewed cell, up to five.
    /// </summary>
    [HideInInspector]
    public List<GameObject> lstSkillBombSelected = new List<GameObject>();

    /// <summary>
    /// Cells of the last bomb preview, as set by ShowBombPotencialTiles.
    /// </summary>
    [HideInInspector]
    public List<TileCheck> lstSkillBombShow = new List<TileCheck>();

    /// <summary>
    /// Points goal and current points of the real-time mode; both are -1 while that mode is off.
    /// </summary>
    private float NeedPointForFinish = -1;
    private float CurPointForFinish = -1;
    /// <summary>
    /// Bonus kinds saved by Clear when ModeBonusInNextM3 is on; Init places them on the next board
    /// and removes each one it places.
    /// </summary>
    private List<TileType> LastBonuses = new List<TileType>();

    /// <summary>
    /// Prefab of the hero's shot; HeroBullitActivated does nothing while it is null.
    /// </summary>
    [HideInInspector]
    public GameObject heroBullitInst;
    /// <summary>
    /// Target position handed to the dragon's FlyKey; Init sets it one unit left of and above the
    /// top-left cell.
    /// </summary>
    private Vector3 DragonPosition = Vector3.zero;

    /// <summary>
    /// Which tile kinds may appear at random, by enum value; Init fills it from TileOptions.
    /// </summary>
    private bool[] arTileType;
    /// <summary>
    /// Position of the top-left cell; CreateTiles stacks new tiles above its y.
    /// </summary>
    private Vector2 FirstTilePosition;
    /// <summary>
    /// Board size in cells, stored as floats and cast back to int wherever an index is needed.
    /// </summary>
    private float Height;
    private float Widgth;
    /// <summary>
    /// Direction taken from the hero in Init; it sets where the board sits against the hero and
    /// which line the hero's shot walks.
    /// </summary>
    private DirectionType dt;
    /// <summary>
    /// Level entry in use, or null when the board was made at random; after Init only its
    /// UnderlayMode is read.
    /// </summary>
    private m3Level Level;
    /// <summary>
    /// True while a real-time board runs, where points drain each second and the round needs a
    /// points goal.
    /// </summary>
    public bool RealTimeMode;
    /// <summary>
    /// Levels read once from the data file and kept for later Init calls.
    /// </summary>
    private List<m3Level> lstlevels;
    /// <summary>
    /// While true, Update, the match search and the refill do nothing; Init clears it.
    /// </summary>
    bool StopGame;
    /// <summary>
    /// Set while ClearTileGame is pending, so Update stops and EndGameTesting does not start the
    /// finish twice.
    /// </summary>
    bool isClear;
    /// <summary>
    /// Count kept by DelayObjects; ClearTileGame waits until it drops to zero. Init resets it.
    /// </summary>
    public int CountDelayObjects;

    /// <summary>
    /// The location object this board belongs to; its name selects the real-time mode, the door
    /// cell and the key target, and Clear plays its finish and sets it to null.
    /// </summary>
    public GameObject Obstacle { get; set; }

    /// <summary>
    /// Makes the "ico" child sprite of arTiles[11] fully transparent; Instantiate copies the
    /// current state, so every later instance starts transparent.
    /// </summary>
    private void Start()
    {
        arTiles[11].transform.Find("ico").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// True once Init has built a board, false again after Clear.
    /// </summary>
    public bool InitTiles { get; private set; }

    internal void UpdateDragonPosition(Vector3 pos)
    {
        DragonPosition = pos;
    }

    /// <summary>
    /// Reports whether any cell still holds an underlay; false when no board exists.
    /// </summary>
    internal bool HaveUnderlay()
    {
        if (arTileCheks != null)
        {
            for (int i = 0; i < arTileCheks.Length; i++)
            {
                for (int j = 0; j < arTileCheks[i].Length; j++)
                {
                    if (arTileCheks[i][j].Underlay != null)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reports whether a Key tile is still on the board; false when no board exists.
    /// </summary>
    internal bool HaveKey()
    {
        if (arTileCheks != null)
        {
            for (int i = 0; i < arTileCheks.Length; i++)
            {
                for (int j = 0; j < arTileCheks[i].Length; j++)
                {
                    if(arTileCheks[i][j].TileType == TileType.Key)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// When shown, the dragon is placed two units left of and below the skill button's world
    /// position, at its own depth, and parented to the main camera so it stays in view. A FlyKey
    /// component is added only when the object has none yet, initialised with DragonPosition
    /// relative to the camera, and a sound plays.
    /// </summary>
    public void RedDragonSkillUpdateActive(bool active)
    {
        if (active && !RedDragonSkill.activeSelf)
        {
            Vector3 pos = AresBehaviour<FXCamera>.Instance.GetScreenPosition(AresBehaviour<CavePanel>.Instance.SkillDragon.position);
            pos = Camera.main.ScreenToWorldPoint(pos);
            pos.z = RedDragonSkill.transform.position.z;
            RedDragonSkill.transform.position = pos + new Vector3(-2, -2);
            RedDragonSkill.transform.parent = Camera.main.transform;

            RedDragonSkill.SetActive(true);
            if (RedDragonSkill.GetComponent<FlyKey>() == null)
            {
                RedDragonSkill.AddComponent<FlyKey>().Init(DragonPosition - Camera.main.transform.position);
                SoundManager.StartSound(52);
            }
        }
        // Hiding moves the dragon back under SkillManager so it no longer follows the camera.
        if (!active)
        {
            RedDragonSkill.SetActive(false);
            RedDragonSkill.transform.parent = AresBehaviour<SkillManager>.Instance.transform;
        }
    }

    /// <summary>
    /// Fires the hero's shot from her side of the board across its middle column or row.
    /// </summary>
    public void HeroBullitActivated()
    {
        // The shot is made only when a prefab is set, and starts at the hero's obstacle position.
        if (heroBullitInst != null)
        {
            var go = (GameObject)Instantiate(heroBullitInst, AresBehaviour<HeroController>.Instance.ObstaclePosition, Quaternion.identity);
            int index = 0;
            var lstBullitPositions = new List<TileCheck>();
            // The walk across the board stops after two cells that hold obstacles. For example,
            // going down, obstacles in rows 1 and 3 give targets in rows 0 to 3.
            int blockerCount = 2;
            // The walk uses the middle column or row, half the width or height rounded down by the
            // int cast: width 7 gives column 3 and width 8 gives column 4.
            switch (dt)
            {
                case DirectionType.Down:
                    index = (int)(Widgth / 2);
                    for (int i = 0; i < Height; i++)
                    {
                        if (blockerCount <= 0)
                            break;
                        lstBullitPositions.Add(arTileCheks[i][index]);
                        if (arTileCheks[i][index].Obstacle != null)
                            blockerCount--;
                    }
                    break;
                // Up walks from the last row toward row 0, Right from column 0 rightward and Left
                // from the last column leftward, each under the same stop rule.
                case DirectionType.Up:
                    index = (int)(Widgth / 2);
                    for (int i = (int)Height - 1; i >= 0 && blockerCount > 0; i--)
                    {
                        lstBullitPositions.Add(arTileCheks[i][index]);
                        if (arTileCheks[i][index].Obstacle != null)
                            blockerCount--;
                    }
                    break;
                case DirectionType.Right:
                    index = (int)(Height / 2);
                    for (int j = 0; j < Widgth && blockerCount > 0; j++)
                    {
                        lstBullitPositions.Add(arTileCheks[index][j]);
                        if (arTileCheks[index][j].Obstacle != null)
                            blockerCount--;
                    }
                    break;
                case DirectionType.Left:
                    index = (int)(Height / 2);
                    for (int j = (int)Widgth - 1; j >= 0 && blockerCount > 0; j--)
                    {
                        lstBullitPositions.Add(arTileCheks[index][j]);
                        if (arTileCheks[index][j].Obstacle != null)
                            blockerCount--;
                    }
                    break;
            }
            // Each target is destroyed 0.1 s after the one before, so the fourth goes at 0.3 s;
            // dontDestroyBlokers false lets each target hit the blockers next to it. The shot
            // object is then initialised with the last cell reached.
            for (int i = 0; i < lstBullitPositions.Count; i++)
            {
                DestroyTileIfCorrect(lstBullitPositions[i], i * 0.1f, false, false);
            }
            go.GetComponent<HeroBullit>().Init(lstBullitPositions[lstBullitPositions.Count - 1].Position);
        }
    }

    /// <summary>
    /// Hides every bomb preview marker.
    /// </summary>
    internal void ClearBombPotencialTiles()
    {
        for (int i = 0; i < lstSkillBombSelected.Count; i++)
        {
            lstSkillBombSelected[i].SetActive(false);
        }
    }

    /// <summary>
    /// Picks up to AxeCount cells for the rocket skill by priority: cave and wood blockers, then
    /// BlockerWall, imprisoned cells, underlay cells and finally plain colored tiles. Each group
    /// drops cells already chosen and is cut at random to the room left. With AxeCount 5, two
    /// blockers, one wall, no prisons and four underlay cells, the result is both blockers, the
    /// wall and two random underlay cells.
    /// </summary>
    internal List<TileCheck> GetTargetsForRocket()
    {
        var ret = new List<TileCheck>();
        for (int i = 0; i < arTileCheks.Length; i++)
        {
            for (int j = 0; j < arTileCheks[i].Length; j++)
            {
                if (isBlocker(arTileCheks[i][j].TileType.ToString()))
                {
                    ret.Add(arTileCheks[i][j]);
                }
            }
        }
        UpdateTileCount(ret, AresBehaviour<SkillOptions>.Instance.AxeCount);
        if (ret.Count == AresBehaviour<SkillOptions>.Instance.AxeCount)
            return ret;
        AddnextGroup(ret, TileType.BlockerWall);
        if (ret.Count == AresBehaviour<SkillOptions>.Instance.AxeCount)
            return ret;
        AddnextGroup(ret, TileType.Prison);
        if (ret.Count == AresBehaviour<SkillOptions>.Instance.AxeCount)
            return ret;
        AddnextGroup(ret, TileType.Underlay);
        if (ret.Count == AresBehaviour<SkillOptions>.Instance.AxeCount)
            return ret;
        AddnextGroup(ret, TileType.Blue, TileType.Red, TileType.Green, TileType.Yellow, TileType.Orange, TileType.Violet);
        if (ret.Count == AresBehaviour<SkillOptions>.Instance.AxeCount)
            return ret;
        return ret;
    }

    /// <summary>
    /// Reshuffles the board when no move is left: the plain colored tiles outside prisons are
    /// paired, the first with a random other, and each pair is swapped until fewer than two remain.
    /// With seven tiles, three pairs swap and one tile stays.
    /// </summary>
    internal void ChangePlaces()
    {
        var lstAll = GetAllTile(new TileType[] { TileType.Blue, TileType.Red, TileType.Green, TileType.Yellow, TileType.Orange, TileType.Violet });
        for (int i = 0; i < lstAll.Count; i++)
        {
            if (lstAll[i].Prison!=null)
            {
                lstAll.Remove(lstAll[i]);
                i--;
            }
        }

        while (lstAll.Count > 1)
        {
            var ch1 = lstAll[0];
            var ch2 = lstAll[UnityEngine.Random.Range(1, lstAll.Count)];
            // changeAlways true keeps the swap without a step cost or bounce-back. StartCoroutine
            // runs each swap up to its first yield at once, so its ChangeData has already written
            // arTouchesPosition before the reset below.
            ChangePositions(ch1.Tile.transform, ch2.Tile.transform, true);
            lstAll.Remove(ch1);
            lstAll.Remove(ch2);
        }
        // The reshuffle is no player's move, so lines it makes are not counted as one.
        arTouchesPosition[0] = Vector3.zero;
        arTouchesPosition[1] = Vector3.zero;
    }

    /// <summary>
    /// Adds cells of the given kinds that are not yet in ret, cut at random so that ret reaches at
    /// most AxeCount.
    /// </summary>
    private void AddnextGroup(List<TileCheck> ret, params TileType[] tType)
    {
        var lstNeibors = GetAllTile(tType);
        lstNeibors.RemoveAll(ret.Contains);
        UpdateTileCount(lstNeibors, AresBehaviour<SkillOptions>.Instance.AxeCount - ret.Count);
        for (int i = 0; i < lstNeibors.Count; i++)
        {
            ret.Add(lstNeibors[i]);
        }
    }

    /// <summary>
    /// Removes random entries in place until at most maxCount remain, and returns the same list.
    /// </summary>
    private List<TileCheck> UpdateTileCount(List<TileCheck> ret, int maxCount)
    {
        while (ret.Count > maxCount)
        {
            ret.Remove(ret[UnityEngine.Random.Range(0, ret.Count)]);
        }
        return ret;
    }

    /// <summary>
    /// Collects the cells of any listed kind, row by row. Prison and Underlay match cells that
    /// carry that overlay object, whatever their TileType; the break keeps a cell that fits several
    /// kinds from being added twice.
    /// </summary>
    private List<TileCheck> GetAllTile(TileType[] tileType)
    {
        var ret = new List<TileCheck>();
        for (int i = 0; i < arTileCheks.Length; i++)
        {
            for (int j = 0; j < arTileCheks[i].Length; j++)
            {
                for (int n = 0; n < tileType.Length; n++)
                {
                    if (tileType[n] == arTileCheks[i][j].TileType || (tileType[n] == TileType.Prison && arTileCheks[i][j].Prison != null) || (tileType[n] == TileType.Underlay && arTileCheks[i][j].Underlay != null))
                    {
                        ret.Add(arTileCheks[i][j]);
                        break;
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Puts bomb preview markers on the cell whose tile has this name and on its direct neighbours:
    /// GetNeibors gives the 3x3 area, and cells sharing neither x nor y position with the centre,
    /// the corners, are dropped. Key, EmptyWall and Universal cells keep their marker hidden, and
    /// markers past the list are hidden too. Nothing changes when no tile has that name.
    /// </summary>
    internal void ShowBombPotencialTiles(string name)
    {
        var ch = GetCheckFromName(name);
        if (ch!=null)
        {
            var ch_ind=ch.Position;
            var lstNeibors = GetNeibors(ch, null, true);
            lstNeibors.Add(ch);
            for (int i = 0; i < lstNeibors.Count; i++)
            {
                if (lstNeibors[i].Position.x!=ch_ind.x && lstNeibors[i].Position.y != ch_ind.y)
                {
                    lstNeibors.Remove(lstNeibors[i]);
                    i--;
                }
            }
            // The list is stored as it is; the loop below maps its order onto the marker pool by
            // index.
            lstSkillBombShow = lstNeibors;

            for (int i = 0; i < lstNeibors.Count; i++)
            {
                switch (lstNeibors[i].TileType)
                {
                    case TileType.Key:
                    case TileType.EmptyWall:
                    case TileType.Universal:
                        lstSkillBombSelected[i].SetActive(false);
                        break;
                    default:
                        lstSkillBombSelected[i].SetActive(true);
                        break;
                }
                var pos = lstNeibors[i].Position;
                // The markers sit at z -5 rather than at the cell's own depth.
                pos.z = -5;
                lstSkillBombSelected[i].transform.position = pos;
            }
            for (int i = lstNeibors.Count; i < lstSkillBombSelected.Count; i++)
            {
                lstSkillBombSelected[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The board, indexed [row][column], with row 0 at the top. Null before Init and after Clear.
    /// </summary>
    public TileCheck[][] arTileCheks { get; private set; }

    /// <summary>
    /// Starts the board for a level number. The level file is read on first use only; if no level
    /// has that NumLevel, an error is logged and a random board sized by TileOptions is built with
    /// Level left null.
    /// </summary>
    public void Init(int numberSave)
    {
        // Tutorial hints are picked by the location number string.
        if (AresBehaviour<LocationManager>.Instance.NumLocation == "2")
        {
            AresBehaviour<HelpManager>.Instance.InitIfNotActivated(HelpManager.HelpType.UnderblockBombinMatch3);
        }
        if (lstlevels == null)
            LoadFromFile();
        if (!UpdateLevel(numberSave))
        {
            Debug.LogError("Не найден Match3Save " + numberSave + " загружаю рандомную");
            Init(AresBehaviour<TileOptions>.Instance.Widgth, AresBehaviour<TileOptions>.Instance.Height);
        }

    }
    /// <summary>
    /// Keeps the first level whose NumLevel matches and builds its board from the stored element
    /// list. Returns false and clears Level when none matches.
    /// </summary>
    private bool UpdateLevel(int numberSave)
    {
        for (int i = 0; i < lstlevels.Count; i++)
        {
            if (numberSave == lstlevels[i].NumLevel)
            {
                Level = lstlevels[i];
                Init(Level.Widgth, Level.Height, Level.lstElements);
                return true;
            }
        }
        Level = null;
        return false;
    }

    /// <summary>
    /// Adds count to the real-time points, not going below zero, and sets the slider to points over
    /// goal: 30 of 120 points gives 0.25. A goal of zero is only logged.
    /// </summary>
    void UpdateProgressPoint(float count)
    {
        CurPointForFinish += count;
        if (CurPointForFinish < 0)
            CurPointForFinish = 0;
        if (NeedPointForFinish != 0)
            AresBehaviour<CavePanel>.Instance.UpdatePointSlider(CurPointForFinish / NeedPointForFinish);
        else
            Debug.LogError("NeedPointForFinish == 0");
    }

    /// <summary>
    /// Builds the board: sets the mode and direction from the hero, fills arTileCheks row by row
    /// with positioned cells, markers and tiles, places carried bonuses and starts the hint
    /// routine. When ar is given, it holds one element per cell without a location obstacle in
    /// row-major order, plus one for the door cell being opened; cells under other obstacles use
    /// none. It returns at once while this object is inactive.
    /// </summary>
    public void Init(int widgth, int height, List<m3Element> ar = null)
    {
        if (!this.gameObject.activeSelf)
            return;

        AresBehaviour<HelpManager>.Instance.InitIfNotActivated(HelpManager.HelpType.ChoiseMatch3);
        if (AresBehaviour<LocationManager>.Instance.NumLocation == "2")
        {
            AresBehaviour<HelpManager>.Instance.InitIfNotActivated(HelpManager.HelpType.UnderblockBomb);
        }
        if (AresBehaviour<LocationManager>.Instance.NumLocation == "3")
        {
            AresBehaviour<HelpManager>.Instance.InitIfNotActivated(HelpManager.HelpType.LockedChest);
        }
        if (AresBehaviour<LocationManager>.Instance.NumLocation == "17")
        {
            AresBehaviour<HelpManager>.Instance.InitIfNotActivated(HelpManager.HelpType.AxeLocation);
        }
        if (AresBehaviour<LocationManager>.Instance.NumLocation == "20")
        {
            AresBehaviour<HelpManager>.Instance.InitIfNotActivated(HelpManager.HelpType.PetMap);
        }
        // Clear turned this child off; the new board turns it back on.
        transform.Find("DontDestroyObjects").gameObject.SetActive(true);
        CountDelayObjects = 0;
        AresBehaviour<SkillPanel>.Instance.Init(true);
        AresBehaviour<LocationManager>.Instance.UpdateListActivArrows(true);
        RealTimeMode = false;
        // A board opened from the "Debry1" obstacle runs in real time against a points goal read
        // from its Match3Activated component.
        if (Obstacle != null && Obstacle.name == "Debry1")
        {
            RealTimeMode = true;
            CurPointForFinish = 0;
            NeedPointForFinish = Obstacle.GetComponent<Match3Activated>().CountPointForFinish;
            UpdateProgressPoint(0);
            AresBehaviour<CavePanel>.Instance.ActivatedPointSlider(true);
            StartCoroutine(RealTimeModeRoutine());
        }
        else
        {
            NeedPointForFinish = -1;
            CurPointForFinish = -1;
            AresBehaviour<CavePanel>.Instance.ActivatedPointSlider(false);
        }

        var lstArrows = new List<TileCheck>();
        // TimeContinueGame -1 lets the first Update resolve the board without waiting.
        OpenGame = true;
        TimeContinueGame = -1;
        StopGame = false;
        // The camera is set up along the same direction as the board.
        dt = AresBehaviour<HeroController>.Instance.GetDirectType();
        AresBehaviour<CameraControler>.Instance.Init(dt, AresBehaviour<HeroController>.Instance.ObstaclePosition);
        Height = height;
        Widgth = widgth;
        // Index n holds the flag for enum value n, since GetRandomTitle casts a random 0 to 5 to
        // TileType and reads arTileType by that value.
        arTileType = new bool[arTiles.Length];
        if (AresBehaviour<TileOptions>.Instance.Blue) arTileType[0] = true;
        if (AresBehaviour<TileOptions>.Instance.Orange) arTileType[1] = true;
        if (AresBehaviour<TileOptions>.Instance.Red) arTileType[2] = true;
        if (AresBehaviour<TileOptions>.Instance.Violet) arTileType[3] = true;
        if (AresBehaviour<TileOptions>.Instance.Yellow) arTileType[4] = true;
        if (AresBehaviour<TileOptions>.Instance.Green) arTileType[5] = true;
        if (AresBehaviour<TileOptions>.Instance.Blocker) arTileType[6] = true;
        if (AresBehaviour<TileOptions>.Instance.Underlay) arTileType[7] = true;
        if (AresBehaviour<TileOptions>.Instance.Key) arTileType[8] = true;

        var HeroPosition = new Vector2(AresBehaviour<HeroController>.Instance.ObstaclePosition.x, AresBehaviour<HeroController>.Instance.ObstaclePosition.y);
        int iElements = 0;
        arTileCheks = new TileCheck[height][];

        for (int i = 0; i < height; i++)
        {
            // Horizontal spacing grows with the row index, so lower rows spread wider. With
            // CoefScaleCheck 1, ScaleCheckX 1 and 4 rows, row 0 gets 1/4·1+1 = 1.25 and row 3 gets
            // 1/4·4+1 = 2.
            float coef = (AresBehaviour<TileOptions>.Instance.CoefScaleCheck / height) * (i * AresBehaviour<TileOptions>.Instance.ScaleCheckX + AresBehaviour<TileOptions>.Instance.ScaleCheckX) + AresBehaviour<TileOptions>.Instance.ScaleCheckX;
            arTileCheks[i] = new TileCheck[widgth];
            // By default the row is centred on the hero; the direction cases below replace this.
            float TileX = -((widgth - 1) * coef * 0.5f) + HeroPosition.x;
            float TileY = (HeroPosition.y);

            // Right starts the row at the hero and Left ends it there; Up and Down centre it,
            // nudged half a cell for odd widths, and put the board above or below the hero. Odd
            // heights raise side boards by half a cell.
            switch (dt)
            {
                case DirectionType.Right:
                    TileX = HeroPosition.x;
                    if (Height % 2 != 0)
                        TileY += 0.5f;
                    break;
                case DirectionType.Left:
                    TileX = HeroPosition.x - ((widgth - 1) * coef);
                    if (Height % 2 != 0)
                        TileY += 0.5f;
                    break;
                case DirectionType.Down:
                    TileX = HeroPosition.x - ((widgth - 1) * coef * 0.5f) - 0.5f;
                    TileY += -height * 0.5f + 1;
                    if (Widgth % 2 != 0)
                        TileX += 0.5f;
                    break;
                case DirectionType.Up:
                    TileX = HeroPosition.x - ((widgth - 1) * coef * 0.5f) - 0.5f;
                    TileY += height * 0.5f;
                    if (Widgth % 2 != 0)
                        TileX += 0.5f;
                    break;
            }

            float distX = coef;

            for (int j = 0; j < widgth; j++)
            {
                var ch = new TileCheck();
                // Each row lies ScaleCheckY below the one above; the height*0.5 - 1 term shifts
                // the whole board together.
                ch.Position = new Vector3(TileX, 0 - i * AresBehaviour<TileOptions>.Instance.ScaleCheckY + TileY + (height * 0.5f - 1));
                // Cell names are 1-based "column_row": i 2 and j 4 give "5_3", which
                // GetIndexexForName turns back into (4, 2). Tiles take the same name, and that is
                // how cells are found later.
                ch.Name = (j + 1) + "_" + (i + 1);
                TileX += distX;
                arTileCheks[i][j] = ch;
                CreateCheck(ch.Position, coef);
                TileType bonusType = TileType.None;
                // A cave or wood blocker obstacle at this position becomes the cell's tile, its
                // type parsed from the object name; its scene object is hidden for the Editor
                // player name and destroyed otherwise.
                ch.Obstacle = AresBehaviour<LocationManager>.Instance.GetObstacle(ch.Position);
                if (ch.Obstacle != null && isBlocker(ch.Obstacle.name))
                {
                    bonusType = (TileType)Enum.Parse(typeof(TileType), ch.Obstacle.name);
                    if (AresBehaviour<PlayerManager>.Instance.PlayerData.PlayerName == PlayerName.Editor.ToString())
                        ch.Obstacle.SetActive(false);
                    else
                        Destroy(ch.Obstacle);
                }
                // The types above and to the left go to GetRandomTitle, which avoids both, so no
                // two random tiles start side by side with the same type and the board opens with
                // no run.
                var t1 = i > 0 ? arTileCheks[i - 1][j].TileType : TileType.None;
                var t2 = j > 0 ? arTileCheks[i][j - 1].TileType : TileType.None;
                var arNoneType = new TileType[]
                {
                    TileType.Underlay,
                    TileType.Key
                };
                if (bonusType == TileType.None)
                    bonusType = AresBehaviour<TileOptions>.Instance.Key && i == 0 ? TileType.Key : TileType.None;
                // Level data fills only cells without an obstacle and its type wins over the key
                // default; prison and underlay overlays are placed at z offsets -2.1 and -1.9 from
                // the cell.
                if (ar != null && ch.Obstacle == null)
                {
                    bonusType = ar[iElements].Type;
                    if (ar[iElements].HavePrison)
                    {
                        ch.Prison = (GameObject)Instantiate(arTiles[(int)TileType.Prison], ch.Position + new Vector3(0, 0, -2.1f), Quaternion.identity);
                        ch.Prison.name = TileType.Prison.ToString();
                    }
                    if (ar[iElements].HaveUnderlay)
                    {
                        ch.Underlay = (GameObject)Instantiate(arTiles[(int)TileType.Underlay], ch.Position + new Vector3(0, 0, -1.9f), Quaternion.identity);
                        ch.Underlay.name = TileType.Underlay.ToString();
                    }
                    iElements++;
                }

                // A "DoorQuets" cell never keeps its obstacle reference. If it is the door this
                // board opens, the cell becomes an EmptyWall, the hero's door obstacle is cleared
                // and one level element is skipped.
                if (ch.Obstacle != null && ch.Obstacle.name == "DoorQuets")
                {
                    if (Obstacle != null && Obstacle.Equals(ch.Obstacle))
                    {
                        bonusType = TileType.EmptyWall;
                        AresBehaviour<HeroController>.Instance.ClearDoorObstacle();
                        iElements++;
                    }
                    ch.Obstacle = null;
                }
                CreateTile(ch.Position, ch, t1, t2, arNoneType, bonusType);
                // Unity defers Destroy to the end of the frame, so a blocker obstacle destroyed
                // above still compares non-null here, and its cave tile gets one of three shake
                // triggers at random.
                if (ch.Obstacle!= null && isBlocker(ch.Obstacle.name))
                {
                    if (ch.Obstacle.name == TileType.BlockerCave.ToString() || ch.Obstacle.name == TileType.BlockerCave2.ToString() || ch.Obstacle.name == TileType.BlockerCave3.ToString())
                    {
                        string[] shakeAnim = new string[]
                        {
                            "Shake1",
                            "Shake2",
                            "Shake3"
                        };
                        ch.Tile.transform.Find("Anim").GetComponent<Animator>().SetTrigger(shakeAnim[UnityEngine.Random.Range(0, shakeAnim.Length)]);
                    }
                }
                // Plain random cells without an obstacle become candidates for carried bonuses;
                // the list is only built while bonuses wait.
                if (LastBonuses.Count > 0 && bonusType == TileType.None && ch.Obstacle == null)
                {
                    lstArrows.Add(ch);
                }
            }
        }
        // This needs the finished grid, as it reads the middle and corner cells.
        UpdateZeroPlaneAndLocationEffects();
        //bonuses
        while (LastBonuses.Count > 0)
        {
            // Each carried bonus goes to a random candidate, which is then removed so no cell gets
            // two. ColorBomb and Universal replace the tile, Horizontal and Vertical add an
            // overlay child named after the kind, and other kinds are dropped. Bonuses left when
            // candidates run out stay in LastBonuses.
            if (lstArrows.Count > 0)
            {
                var ch = lstArrows[UnityEngine.Random.Range(0, lstArrows.Count)];
                switch (LastBonuses[0])
                {
                    case TileType.ColorBomb:
                    case TileType.Universal:
                        Destroy(ch.Tile);
                        ch.Tile = GameObject.Instantiate(arBonuses[(int)LastBonuses[0] - 100]);
                        ch.Tile.transform.parent = transform;
                        ch.Tile.transform.position = ch.Position;
                        ch.Tile.name = ch.Name;
                        ch.TileType = LastBonuses[0];
                        ch.BonusType = LastBonuses[0];
                        break;
                    case TileType.Horizontal:
                    case TileType.Vertical:
                        var go = GameObject.Instantiate(arBonuses[(int)(LastBonuses[0]) - 100]);
                        go.transform.position = ch.Tile.transform.position;
                        go.transform.SetParent(ch.Tile.transform);
                        ch.BonusType = LastBonuses[0];
                        go.name = LastBonuses[0].ToString();
                        break;
                    default:
                        break;
                }
                lstArrows.Remove(ch);
                LastBonuses.Remove(LastBonuses[0]);
            }
            else
            {
                break;
            }
        }

        // CreateTiles stacks new tiles above this top-left y.
        FirstTilePosition = (Vector2)arTileCheks[0][0].Position;
        StartCoroutine(HaveVariantsControler());
        InitTiles = true;
        // Dragon target one unit left of and above the top-left cell.
        UpdateDragonPosition(arTileCheks[0][0].Position + new Vector3(-1, 1));
        DragonShotCount = 0;
    }

    /// <summary>
    /// Centres TileZeroPlane on the board, scales it to the board plus a margin, then hides
    /// location obstacles in the rectangle from the first to the last cell. An odd row count uses
    /// the middle row's y; an even one, such as 6, uses row 3's y plus 0.5. Columns work the same
    /// way with x minus 0.5.
    /// </summary>
    private void UpdateZeroPlaneAndLocationEffects()
    {
        var v = Vector3.zero;
        var s = new Vector3(Widgth + 0.5f, Height + 1, 0.1f);
        if (Height % 2 == 1)
        {
            v.y = arTileCheks[(int)(Height * 0.5f)][0].Position.y;
        }
        else
        {
            v.y = arTileCheks[(int)(Height * 0.5f)][0].Position.y + 0.5f;
        }
        if (Widgth % 2 == 1)
        {
            v.x = arTileCheks[0][(int)(Widgth * 0.5f)].Position.x;
        }
        else
        {
            v.x = arTileCheks[0][(int)(Widgth * 0.5f)].Position.x - 0.5f;
        }
        TileZeroPlane.position = v;
        TileZeroPlane.localScale = s;
        AresBehaviour<LocationManager>.Instance.UpdateVisibleObstacles(false, arTileCheks[0][0].Position, arTileCheks[(int)Height - 1][(int)Widgth - 1].Position);
    }

    /// <summary>
    /// True only for the six cave and wood blocker names. Callers pass TileType.ToString() or
    /// object names, so these enum names and object names are compared as text; Blocker and
    /// BlockerWall are not in the list.
    /// </summary>
    public bool isBlocker(string nameObj)
    {
        switch (nameObj)
        {
            case "BlockerCave":
            case "BlockerCave2":
            case "BlockerCave3":
            case "BlockerWood":
            case "BlockerWood2":
            case "BlockerWood3":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Drains RealTimeStepPoint points each second until the goal is met or the mode ends. With a
    /// step of 2 and 5 points per destroyed tile, the player gains only by destroying more than one
    /// tile every 2.5 s.
    /// </summary>
    private IEnumerator RealTimeModeRoutine()
    {
        while(RealTimeMode && CurPointForFinish < NeedPointForFinish)
        {
            yield return new WaitForSeconds(1);
            UpdateProgressPoint(-AresBehaviour<TileOptions>.Instance.RealTimeStepPoint);
        }
    }

    /// <summary>
    /// Reads all levels once from Match3.dat under StreamingAssets with BinaryFormatter, with
    /// LevelBinder refusing types outside its list. A missing file, a refused type or a stream that
    /// is not a List&lt;m3Level&gt; throws out of Init.
    /// </summary>
    private void LoadFromFile()
    {
        lstlevels = new List<m3Level>();
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new LevelBinder();

        string url = string.Empty + Application.streamingAssetsPath + "/BribefenAssets/Match3/Match3.dat";
        using (Stream fs = File.Open(url, FileMode.Open))
        { lstlevels = (List<m3Level>)bf.Deserialize(fs); }
    }

    /// <summary>
    /// Runs for the life of the board. Every HelpTime seconds, when play is not stopped and nothing
    /// was clicked or moving for 2 s, it tries each horizontal and then each vertical neighbour
    /// pair in data only, searches, and swaps back. The first pair that would match marks both
    /// tiles with PinPong. If no pair matches, the board is reshuffled and LastClickTime is set 3 s
    /// ahead, so the next check waits at least 5 s.
    /// </summary>
    private IEnumerator HaveVariantsControler()
    {
        while (true)
        {
            yield return new WaitForSeconds(AresBehaviour<TileOptions>.Instance.HelpTime);
            if (!StopGame && LastClickTime + 2 < Time.time)
            {
                bool haveVariant = false;

                //horizontal
                for (int i = 0; i < Height; i++)
                {
                    for (int j = 0; j < Widgth - 1; j++)
                    {
                        TileCheck firstCheck = arTileCheks[i][j];
                        TileCheck secondCheck = arTileCheks[i][j + 1];

                        // Pairs with an empty cell, any blocker, a wall, an EmptyWall or a prison
                        // are not tried.
                        if (firstCheck.Tile != null && secondCheck.Tile != null && !isBlocker(firstCheck.TileType.ToString()) && !isBlocker(secondCheck.TileType.ToString())
                            && firstCheck.TileType != TileType.Blocker && secondCheck.TileType != TileType.Blocker && firstCheck.TileType != TileType.BlockerWall && secondCheck.TileType != TileType.BlockerWall
                            && firstCheck.TileType != TileType.EmptyWall && secondCheck.TileType != TileType.EmptyWall
                            && firstCheck.Prison == null && secondCheck.Prison == null)
                        {
                            // ChangeData swaps only cell data and names, so nothing moves on
                            // screen, and SearchCombination(true) only reports. The out arguments
                            // are looked up by cell name, so both variables keep pointing at the
                            // same cells.
                            ChangeData(firstCheck.Tile.transform, secondCheck.Tile.transform, out firstCheck, out secondCheck);
                            if (SearchCombination(true))
                            {
                                if (firstCheck.Tile.GetComponent<PinPong>() == null)
                                {
                                    firstCheck.Tile.AddComponent<PinPong>().Init(AresBehaviour<TileOptions>.Instance.PinPongCoef);
                                    secondCheck.Tile.AddComponent<PinPong>().Init(AresBehaviour<TileOptions>.Instance.PinPongCoef);
                                }
                                haveVariant = true;
                                // The pair is swapped back before leaving, so the board data is as
                                // it was.
                                ChangeData(secondCheck.Tile.transform, firstCheck.Tile.transform, out secondCheck, out firstCheck);
                                break;
                            }
                            ChangeData(secondCheck.Tile.transform, firstCheck.Tile.transform, out secondCheck, out firstCheck);
                        }
                    }
                    if (haveVariant)
                        break;
                }

                //vertical
                if (!haveVariant)
                {
                    for (int i = 0; i < Widgth; i++)
                    {
                        for (int j = 0; j < Height - 1; j++)
                        {
                            TileCheck firstCheck = arTileCheks[j][i];
                            TileCheck secondCheck = arTileCheks[j + 1][i];

                            // Same filter as the horizontal pass, written as a skip.
                            if (firstCheck.Tile == null || secondCheck.Tile == null || isBlocker(firstCheck.TileType.ToString()) || isBlocker(secondCheck.TileType.ToString())
                                || firstCheck.TileType == TileType.Blocker || secondCheck.TileType == TileType.Blocker || firstCheck.TileType == TileType.BlockerWall || secondCheck.TileType == TileType.BlockerWall
                                || firstCheck.TileType == TileType.EmptyWall || secondCheck.TileType == TileType.EmptyWall
                                || firstCheck.Prison != null || secondCheck.Prison != null)
                                continue;
                            ChangeData(firstCheck.Tile.transform, secondCheck.Tile.transform, out firstCheck, out secondCheck);

                            if (SearchCombination(true))
                            {
                                if (firstCheck.Tile.GetComponent<PinPong>() == null)
                                {
                                    firstCheck.Tile.AddComponent<PinPong>().Init(AresBehaviour<TileOptions>.Instance.PinPongCoef);
                                    secondCheck.Tile.AddComponent<PinPong>().Init(AresBehaviour<TileOptions>.Instance.PinPongCoef);
                                }
                                haveVariant = true;
                                ChangeData(secondCheck.Tile.transform, firstCheck.Tile.transform, out secondCheck, out firstCheck);
                                break;
                            }
                            ChangeData(secondCheck.Tile.transform, firstCheck.Tile.transform, out secondCheck, out firstCheck);
                        }
                        if (haveVariant)
                            break;
                    }
                }
                if (!haveVariant)
                {
                    ChangePlaces();
                    LastClickTime = Time.time + 3;
                }
            }
        }
    }

    /// <summary>
    /// Ends the board: stops every coroutine of this component (moves, hints, drain), restores
    /// location obstacles, destroys prisons, underlays and all children except
    /// "DontDestroyObjects", and plays the finish of the board's Obstacle. With ModeBonusInNextM3
    /// on, bonus kinds on occupied cells go to LastBonuses for the next Init. With no board, only
    /// SkillPanel and NumberMatch3Location are reset.
    /// </summary>
    public void Clear()
    {
        StopAllCoroutines();
        AresBehaviour<SkillPanel>.Instance.Init(false);
        if (arTileCheks != null)
        {
            AresBehaviour<LocationManager>.Instance.UpdateVisibleObstacles(true, arTileCheks[0][0].Position, arTileCheks[(int)Height - 1][(int)Widgth - 1].Position);
            AresBehaviour<LocationManager>.Instance.UpdateListActivArrows(false);
            // Bonuses still waiting from the last board are dropped before the new ones are
            // collected.
            LastBonuses.Clear();
            for (int i = 0; i < arTileCheks.Length; i++)
            {
                for (int j = 0; j < arTileCheks[i].Length; j++)
                {
                    if (arTileCheks[i][j].Prison != null)
                        Destroy(arTileCheks[i][j].Prison);
                    if (arTileCheks[i][j].Underlay != null)
                        Destroy(arTileCheks[i][j].Underlay);
                }
            }

            if (AresBehaviour<TileOptions>.Instance.ModeBonusInNextM3)
            {
                for (int i = 0; i < arTileCheks.Length; i++)
                {
                    for (int j = 0; j < arTileCheks[i].Length; j++)
                    {
                        if (arTileCheks[i][j].Tile != null && arTileCheks[i][j].BonusType != TileType.None)
                        {
                            LastBonuses.Add(arTileCheks[i][j].BonusType);
                        }
                    }
                }
            }
            // Destroy is deferred, so the child count stays the same while this loop runs.
            Transform go = null;
            for (int i = 0; i < transform.childCount; i++)
            {
                go = transform.GetChild(i);
                if (go.name != "DontDestroyObjects")
                    Destroy(go.gameObject);
            }
            transform.Find("DontDestroyObjects").gameObject.SetActive(false);
            // Setting Tile to null also clears the selection in TileSelected and the pressed tile.
            arTileCheks = null;
            Tile = null;
            // Door obstacles play their open effect and add the door score; "Debry1" plays its
            // action, adds its score and plays a sound. Any other obstacle is just let go.
            if (Obstacle != null)
            {
                if (Obstacle.name == "DoorQuets" || Obstacle.name == "DoorQuetsWater")
                {
                    if (Obstacle.name == "DoorQuets")
                    {
                        Obstacle.GetComponent<Animator>().SetTrigger("Door1_trigger");
                        AresBehaviour<LocationManager>.Instance.UpdateTask("DoorQuets");
                    }
                    else
                    {
                        Obstacle.transform.Find("FX_WaterFall").gameObject.SetActive(false);
                    }
                    AresBehaviour<PlayerManager>.Instance.AddScore(AresBehaviour<Score>.Instance.Door);
                }
                else
                if (Obstacle.name == "Debry1")
                {
                    Obstacle.transform.Find("Debry1_object").GetComponent<Animator>().SetTrigger("Debry1_action1");
                    AresBehaviour<PlayerManager>.Instance.AddScore(AresBehaviour<Score>.Instance.Debry);
                    AresBehaviour<LocationManager>.Instance.UpdateTask("Debry1");
                    SoundManager.StartSound(27);
                }
                Obstacle = null;
            }
            InitTiles = false;
            TimeCombo = -1;
            CountDestroyedInCombo = 0;
            IndexComboMessage = 0;
        }
        AresBehaviour<TileOptions>.Instance.NumberMatch3Location = -1;
    }

    /// <summary>
    /// Places one cell marker as a child, stretched on x by the row's spacing so markers cover the
    /// wider lower rows.
    /// </summary>
    private void CreateCheck(Vector3 vector3, float x)
    {
        GameObject checkTile = (GameObject)Instantiate(Check, vector3, Quaternion.identity);
        checkTile.transform.parent = transform;
        var v = checkTile.transform.localScale;
        v.x = x;
        checkTile.transform.localScale = v;
    }

    /// <summary>
    /// Sets the cell's type from SetThisTile, or at random when it is None, and puts an instance of
    /// the matching prefab under this object with the cell's name.
    /// </summary>
    private void CreateTile(Vector3 initPos, TileCheck ch, TileType neibor1Type, TileType neibor2Type, TileType[] arNonTile = null, TileType SetThisTile = TileType.None)
    {
        ch.TileType = SetThisTile == TileType.None ? GetRandomTitle(neibor1Type, neibor2Type, arNonTile) : SetThisTile;
        ch.Tile = (GameObject)Instantiate(arTiles[(int)ch.TileType], initPos, Quaternion.identity);
        ch.Tile.transform.parent = transform;
        ch.Tile.name = ch.Name;
    }

    /// <summary>
    /// Draws up to 10000 values from the first six enum values and returns the first that is
    /// enabled in arTileType, differs from both given neighbour types and is not in arNoneTipes. If
    /// none is found, an error is logged and None is returned.
    /// </summary>
    private TileType GetRandomTitle(TileType t1, TileType t2, TileType[] arNoneTipes = null)
    {
        for (int i = 0; i < 10000; i++)
        {
            var r = (TileType)UnityEngine.Random.Range(0, 6);
            if (arTileType[(int)r] && r != t1 && r != t2)
            {
                bool Return = true;
                if (arNoneTipes != null)
                {
                    for (int n = 0; n < arNoneTipes.Length; n++)
                    {
                        if (arNoneTipes[n] == r)
                        {
                            Return = false;
                            break;
                        }
                    }
                }
                if (Return)
                    return r;
            }
        }
        Debug.LogError("Не найден подходящий тайл. Вероятно нет подходящих тайлов в опциях");
        return TileType.None;
    }

    /// <summary>
    /// The selected tile. Setting it clears every PinPong and informs TileSelected; null also drops
    /// the pressed tile.
    /// </summary>
    public Transform Tile
    {
        set
        {
            PinPong.ClearAllPongs();
            tile = value;
            AresBehaviour<TileSelected>.Instance.Init(tile);
            if (tile == null)
            {
                pressDownTile = null;
            }
        }
        get
        {
            return tile;
        }
    }


    Transform tile = null;
    RaycastHit hit;
    RaycastHit hit2;
    /// <summary>
    /// Tile under the pointer at mouse down; releasing over the same tile deselects it.
    /// </summary>
    Transform pressDownTile = null;
    /// <summary>
    /// The "Ico" child of the selected tile that follows the drag; IcoRunHome sends it back.
    /// </summary>
    Transform IcoRun;
    /// <summary>
    /// Last hovered tile, so a Scaler is added only on entering a new one.
    /// </summary>
    Transform lastScale = null;

    /// <summary>
    /// Set when a press selects a tile and cleared once a drag reaches another tile; while set,
    /// holding keeps the drag handling running.
    /// </summary>
    bool MousePressed = false;
    /// <summary>
    /// Time of the last click or tile movement; the hint routine waits 2 s after it.
    /// </summary>
    float LastClickTime;
    /// <summary>
    /// Each frame it resolves the board when all tiles rest and the wait has passed, then, unless
    /// the Explosive skill is active, handles hover, selection and drag-to-swap.
    /// </summary>
    void Update()
    {
        if (StopGame || isClear)
            return;
        if (arTileCheks == null)
            return;
        // The next pass is held 0.2 s, and effects still playing push TimeContinueGame later
        // through UpdateTimeContinueGame.
        if (TimeContinueGame < Time.time && AllTilesInPosition())
        {
            TimeContinueGame = Time.time + 0.2f;
            StopGame = false;
            AddTiles();
        }

        if (AresBehaviour<SkillManager>.Instance.Skill == SkillType.Explosive)
            return;

        EndTimeComboChecking();
        // A fresh press resets the hint timer, removes hints and holds the next resolve pass for
        // 0.3 s.
        if (Input.GetMouseButtonDown(0))
        {
            LastClickTime = Time.time;
            PinPong.ClearAllPongs();
            UpdateTimeContinueGame(0.3f);
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Hovering a new tile gives it a small Scaler unless it already has one or a PinPong.
        if (Physics.Raycast(ray, out hit,float.MaxValue, CheckTileLayerMask) && lastScale != hit.transform)
        {
            lastScale = hit.transform;
            if (lastScale.gameObject.GetComponent<Scaler>() == null && lastScale.gameObject.GetComponent<PinPong>() == null)
                lastScale.gameObject.AddComponent<Scaler>().Init(0.05f);
        }
        if (arTileCheks != null && Tile != null)
        {
            if (Input.GetMouseButtonDown(0)  || Input.GetMouseButtonUp(0) || (MousePressed && Input.GetKey(KeyCode.Mouse0)))
            {
                if (Input.GetMouseButtonUp(0) && Tile != null && IcoRun != null)
                {
                    IcoRunHome();
                }
                if (Input.GetMouseButtonDown(0))
                {
                    if (Physics.Raycast(ray, out hit, float.MaxValue, CheckTileLayerMask))
                    {
                        pressDownTile = hit.transform;
                    }
                }
                // Pressing and releasing on the same tile is a tap that deselects it.
                if (pressDownTile != null && Input.GetMouseButtonUp(0))
                {
                    if (Physics.Raycast(ray, out hit, float.MaxValue, CheckTileLayerMask) && pressDownTile.Equals(hit.transform))
                    {
                        Tile = null;
                        return;
                    }
                }
                // While the button is held over a cell, the selected tile's icon is nudged toward
                // the pointer's hit point on any layer.
                if (Tile != null && Input.GetKey(KeyCode.Mouse0) && Physics.Raycast(ray, out hit, float.MaxValue, CheckTileLayerMask))
                {
                    if ((IcoRun = Tile.transform.Find("Ico")) != null)
                    {
                        if (Physics.Raycast(ray, out hit2,float.MaxValue))
                        {
                            Vector3 newPoint = hit2.point;
                            newPoint.z = IcoRun.position.z;
                            var sh = (newPoint - IcoRun.position).normalized * 0.0005f * AresBehaviour<TileOptions>.Instance.SpeedIco;
                            var st = IcoRun.position;
                            if(Vector3.Distance(st, IcoRun.position + sh)<0.3f)
                                IcoRun.position += sh;
                        }
                    }

                    // The pointer has reached another cell, so the drag ends here and a swap or
                    // bonus use is tried. A prison or blocker target is ignored and the selection
                    // kept.
                    if (Tile.name != hit.transform.name)
                    {
                        IcoRunHome();
                        MousePressed = false;
                        TileCheck firstCheck = GetCheckFromName(Tile.name);
                        TileCheck secondCheck = GetCheckFromName(hit.transform.name);
                        // secondCheck.Prison uses Unity's object-to-bool test, which is true for a
                        // live prison.
                        if (secondCheck.Prison || isBlocker(secondCheck.TileType.ToString()) || secondCheck.TileType == TileType.Blocker || secondCheck.TileType == TileType.BlockerWall)
                            return;
                        // Dragging a universal tile onto a non-universal tile uses a step. The
                        // swap runs only if the target is a direct neighbour; the 1.3 limit allows
                        // one cell apart but not a diagonal. The universal copies the target 0.4 s
                        // after the swap, which is forced so it cannot turn back once the copy is made.
                        if (firstCheck.BonusType == TileType.Universal && secondCheck.BonusType != TileType.Universal)
                        {
                            AresBehaviour<PlayerManager>.Instance.StepActivatedifCorrect(-1);
                            if (firstCheck.BonusType == TileType.Universal)
                            {
                                if (Vector3.Distance(firstCheck.Position, secondCheck.Position) < 1.3f)
                                {
                                    ChangePositions(Tile, hit.transform, true);
                                    var scaler = Tile.gameObject.GetComponent<Scaler>();
                                    if (scaler != null)
                                        scaler.Clear();
                                    scaler = hit.transform.gameObject.GetComponent<Scaler>();
                                    if (scaler != null)
                                        scaler.Clear();
                                    Tile.gameObject.AddComponent<Scaler>().Init(0.5f);
                                    hit.transform.gameObject.AddComponent<Scaler>().Init(-0.5f);
                                    UniversalActivated(firstCheck, secondCheck, 0.4f);
                                    if (secondCheck.BonusType == TileType.ColorBomb)
                                    {
                                        // A color bomb target fires too, with the universal as its
                                        // neighbour.
                                        secondCheck.NeiborForColorBombAndUniversal = firstCheck;
                                        BonusActivated(secondCheck);
                                    }
                                }
                            }
                            else
                            {
                                secondCheck.NeiborForColorBombAndUniversal = firstCheck;
                                BonusActivated(secondCheck);
                                if (firstCheck.BonusType == TileType.ColorBomb)
                                {
                                    firstCheck.NeiborForColorBombAndUniversal = secondCheck;
                                    BonusActivated(firstCheck);
                                }
                            }
                        }
                        else
                            if (firstCheck.BonusType == TileType.ColorBomb && secondCheck.BonusType != TileType.ColorBomb)
                        {
                            // Dragging a color bomb onto a tile that is not one costs a step and
                            // fires at once, with no swap and no distance check, the target giving
                            // the color. A universal target is fired first with the bomb as its
                            // neighbour.
                            AresBehaviour<PlayerManager>.Instance.StepActivatedifCorrect(-1);
                            if (secondCheck.TileType == TileType.ColorBomb)
                            {
                                if (firstCheck.TileType == TileType.Universal)
                                {
                                    firstCheck.NeiborForColorBombAndUniversal = secondCheck;
                                    BonusActivated(firstCheck);
                                }
                                secondCheck.NeiborForColorBombAndUniversal = firstCheck;
                                BonusActivated(secondCheck);
                            }
                            else
                            {
                                if (secondCheck.TileType == TileType.Universal)
                                {
                                    secondCheck.NeiborForColorBombAndUniversal = firstCheck;
                                    BonusActivated(secondCheck);
                                }
                                firstCheck.NeiborForColorBombAndUniversal = secondCheck;
                                BonusActivated(firstCheck);
                            }
                        }
                        else
                        if (firstCheck.TileType != TileType.Universal && firstCheck.TileType != TileType.ColorBomb)
                        {
                            // A normal tile swaps only with a direct neighbour while both tiles
                            // rest in their cells, unless ChangeTileAlways is set. Otherwise the
                            // hovered tile becomes the selection and the drag goes on from it.
                            if (Vector3.Distance(firstCheck.Position, secondCheck.Position) < 1.3f && firstCheck.Tile.transform.position == firstCheck.Position && secondCheck.Tile.transform.position == secondCheck.Position || AresBehaviour<PlayerOptions>.Instance.ChangeTileAlways)
                                ChangePositions(Tile, hit.transform);
                            else
                            {
                                Tile = hit.transform;
                                pressDownTile = null;
                                return;
                            }
                        }
                        // Any handled drag ends the selection.
                        Tile = null;
                        return;
                    }
                }
            }
        }

        // A press that no drag has handled selects the cell's tile unless it is imprisoned, a
        // blocker, a wall or a key.
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, float.MaxValue, CheckTileLayerMask))
        {
            TileCheck checkPress = GetCheckFromName(hit.transform.name);
            if (checkPress.Prison == null && !isBlocker(checkPress.TileType.ToString()) && checkPress.TileType != TileType.Blocker && checkPress.TileType != TileType.BlockerWall && checkPress.TileType!=TileType.Key)
            {
                Tile = hit.transform;
                MousePressed = true;
            }
        }
    }

    /// <summary>
    /// Fires ch2's bonus after the delay with ch1 as its neighbour, so the universal copies ch1
    /// only after the swap has moved.
    /// </summary>
    void UniversalActivated(TileCheck ch1, TileCheck ch2, float delay)
    {
        StartCoroutine(UniversalActivatedRoutine(ch1, ch2, delay));
    }

    IEnumerator UniversalActivatedRoutine(TileCheck ch1, TileCheck ch2, float delay)
    {
        yield return new WaitForSeconds(delay);
        ch2.NeiborForColorBombAndUniversal = ch1;
        BonusActivated(ch2);
    }

    /// <summary>
    /// Starts the icon's return and forgets it, so the next drag looks the icon up again.
    /// </summary>
    void IcoRunHome()
    {
        StartCoroutine(IcoHomeRoutine(IcoRun));
        IcoRun = null;
    }

    /// <summary>
    /// Moves the icon toward local (0, 0, -2) by 0.1·SpeedIcoBack every 0.02 s. It stops within
    /// 0.01 of home, or once it is farther from its start than its start was from home, which
    /// catches an overshoot, and then snaps home. A destroyed icon ends the routine.
    /// </summary>
    IEnumerator IcoHomeRoutine(Transform ico)
    {
        if (ico == null)
            yield break;
        Vector3 fin = Vector3.zero;
        fin.z = -2;
        var start = ico.localPosition;
        var maxDist = Vector3.Distance(ico.localPosition, fin);
        while (ico != null && (Vector3.Distance(ico.localPosition, fin) > 0.01f) && Vector3.Distance(ico.localPosition,start)< maxDist)
        {
            yield return new WaitForSeconds(0.02f);
            if (ico == null)
                yield break;
            ico.localPosition += (fin - ico.localPosition).normalized * 0.1f * AresBehaviour<TileOptions>.Instance.SpeedIcoBack;
        }
        if(ico!=null)
            ico.localPosition = fin;
        yield break;
    }

    void ChangePositions(Transform firstTile, Transform secondTile, bool changeAlways = false, float delay = 0)
    {
        StartCoroutine(ChangePositionsRoutine(firstTile, secondTile, changeAlways, delay));
    }

    /// <summary>
    /// Swaps the two tiles in data at once, so SearchCombination sees the new layout, then slides
    /// both to their new cells. A swap with no match is undone by a forced swap back once the
    /// incoming tile is within 0.7 of its cell, unless changeAlways, ChangeTileAlways or a
    /// universal on the target side keeps it. A matching swap costs a step unless forced; a failed
    /// one plays a sound. The runs themselves are resolved later by Update.
    /// </summary>
    IEnumerator ChangePositionsRoutine(Transform firstTile, Transform secondTile, bool changeAlways, float delay = 0)
    {
        if (delay != 0)
            yield return new WaitForSeconds(delay);
        TileCheck firstCheck;
        TileCheck secondCheck;

        ChangeData(firstTile, secondTile, out firstCheck, out secondCheck);
        bool goodChangePlaces = SearchCombination(true);
        yield return new WaitForEndOfFrame();
        Vector3 StartPos = firstCheck.Position;
        Vector3 FinishPos = secondCheck.Position;
        Vector3 dir = Vector3.Normalize(StartPos - firstCheck.Tile.transform.position);
        Vector3 dir2 = Vector3.Normalize(FinishPos - secondCheck.Tile.transform.position);
        float maxDistance = Vector3.Distance(StartPos, firstCheck.Tile.transform.position);
        float maxDistance2 = Vector3.Distance(FinishPos, secondCheck.Tile.transform.position);
        var center = (StartPos + firstCheck.Tile.transform.position) * 0.5f;
        var center2 = (FinishPos + secondCheck.Tile.transform.position) * 0.5f;
        float maxDist = Vector3.Distance(StartPos, firstCheck.Tile.transform.position);
        float maxDist2 = Vector3.Distance(FinishPos, secondCheck.Tile.transform.position);
        while (true)
        {
            yield return new WaitForSeconds(0.02f);
            if (firstCheck == null || secondCheck == null || firstCheck.Tile == null || secondCheck.Tile == null)
                yield break;
            // The speed factor eases the slide: for a gap of 1 it is 1 at the start, 2 at the
            // midpoint and 1 again at the end, clamped to 0.05 to 3.5.
            var distance = (maxDist - Vector3.Distance(firstCheck.Tile.transform.position, center)) * 2;
            if (distance < 0.05f) distance = 0.05f;
            if (distance > 3.5f) distance = 3.5f;

            firstCheck.Tile.transform.position += dir * AresBehaviour<TileOptions>.Instance.Speed * distance;
            distance = (maxDist2 - Vector3.Distance(secondCheck.Tile.transform.position, center2)) * 2;
            if (distance < 0.05f) distance = 0.05f;
            if (distance > 3.5f) distance = 3.5f;

            secondCheck.Tile.transform.position += dir2 * AresBehaviour<TileOptions>.Instance.Speed * distance;
            // The forced swap back runs its own routine, so this one ends.
            if (!goodChangePlaces && Vector3.Distance(StartPos, firstCheck.Tile.transform.position) < 0.7f && !changeAlways && !AresBehaviour<PlayerOptions>.Instance.ChangeTileAlways && secondCheck.BonusType != TileType.Universal)
            {
                yield return new WaitForSeconds(0.05f);
                ChangePositions(secondTile, firstTile, true);
                yield break;
            }
            // The slide is done when either tile has gone past its new cell, judged by its
            // distance from its own start against the gap; both then snap into place and a key
            // reaching the last row is released.
            if (maxDistance < Vector3.Distance(StartPos, secondCheck.Tile.transform.position) || maxDistance2 < Vector3.Distance(FinishPos, firstCheck.Tile.transform.position))
            {
                if (goodChangePlaces)
                {
                    if (!changeAlways)
                        AresBehaviour<PlayerManager>.Instance.StepActivatedifCorrect(-1);
                }
                else
                {
                    SoundManager.StartSound(37);
                }
                firstCheck.Tile.transform.position = firstCheck.Position;
                secondCheck.Tile.transform.position = secondCheck.Position;
                KeyControler(firstCheck);
                KeyControler(secondCheck);
                Debug.Log("AddTiles");
                yield break;
            }
        }
    }

    /// <summary>
    /// In underlay mode, spreads underlay to one more cell: random underlay cells are tried until
    /// one has a 3x3 neighbour without underlay that is not a wall, key or blocker, and a random
    /// such neighbour is covered. Nothing happens when no underlay can spread.
    /// </summary>
    private void AddUnderlayIfCorrect()
    {
        if (Level != null && Level.UnderlayMode)
        {
            var lstUnderlay = new List<TileCheck>();
            for (int i = 0; i < arTileCheks.Length; i++)
            {
                for (int j = 0; j < arTileCheks[i].Length; j++)
                {
                    if (arTileCheks[i][j].Underlay != null)
                    {
                        lstUnderlay.Add(arTileCheks[i][j]);
                    }
                }
            }
            var neibor = new List<TileCheck>();
            while (lstUnderlay.Count > 0 && neibor.Count == 0)
            {
                var un = lstUnderlay[UnityEngine.Random.Range(0, lstUnderlay.Count)];
                var arTType = new TileType[]
                {
                    TileType.EmptyWall,
                    TileType.Key,
                    TileType.Blocker,
                    TileType.BlockerCave,
                    TileType.BlockerCave2,
                    TileType.BlockerCave3,
                    TileType.BlockerWood,
                    TileType.BlockerWood2,
                    TileType.BlockerWood3
                };
                neibor = GetNeibors(un, arTType, false);
                if (neibor.Count == 0)
                {
                    lstUnderlay.Remove(un);
                }
            }
            if (neibor.Count > 0)
            {
                var n = neibor[UnityEngine.Random.Range(0, neibor.Count)];
                n.Underlay = (GameObject)Instantiate(arTiles[(int)TileType.Underlay], n.Position + new Vector3(0, 0, -1.9f), Quaternion.identity);
                n.Underlay.name = TileType.Underlay.ToString();
            }
            else
                return;

        }
    }

    /// <summary>
    /// Swaps tile object, type and bonus between the two cells found by tile name, records both
    /// cell positions as the current touch, and renames the tiles after their new cells. Prison,
    /// underlay and obstacle stay with their cells.
    /// </summary>
    private void ChangeData(Transform firstTile, Transform secondTile, out TileCheck firstCheck, out TileCheck secondCheck)
    {
        firstCheck = GetCheckFromName(firstTile.name);
        secondCheck = GetCheckFromName(secondTile.name);
        arTouchesPosition[0] = firstCheck.Position;
        arTouchesPosition[1] = secondCheck.Position;

        var t = firstCheck.Tile;
        var tt = firstCheck.TileType;
        var bt = firstCheck.BonusType;
        firstCheck.Tile = secondCheck.Tile;
        firstCheck.TileType = secondCheck.TileType;
        firstCheck.BonusType = secondCheck.BonusType;
        secondCheck.Tile = t;
        secondCheck.TileType = tt;
        secondCheck.BonusType = bt;
        firstCheck.Tile.name = firstCheck.Name;
        secondCheck.Tile.name = secondCheck.Name;
    }

    /// <summary>
    /// Positions of the two cells of the last swap, both Vector3.zero when cleared; a run touching
    /// either counts as the player's.
    /// </summary>
    private Vector3[] arTouchesPosition = new Vector3[2];
    /// <summary>
    /// SearchCombination fills these and clears them before it returns, so they hold data only
    /// during one call.
    /// </summary>
    List<List<TileCheck>> lstCombinationThree = new List<List<TileCheck>>();
    List<List<TileCheck>> lstCombinationFour = new List<List<TileCheck>>();
    List<List<TileCheck>> lstCombinationFiveAndMore = new List<List<TileCheck>>();

    /// <summary>
    /// Scans rows, then columns, for runs of three or more of one matchable type and sorts them by
    /// length. A column run sharing a cell with a run found earlier merges with it into the
    /// five-and-more group, minus the shared cell, so an L or T of 3 and 3 counts as 5. Unless
    /// searchOnly is set, each group is then destroyed and its bonuses made. Returns whether any
    /// run was found, and false whenever StopGame is set.
    /// </summary>
    private bool SearchCombination(bool searchOnly = false)
    {
        bool ret = false;

        if (StopGame)
            return ret;

        List<TileCheck> lstCombination = new List<TileCheck>();
        lstCombinationThree.Clear();
        lstCombinationFour.Clear();
        lstCombinationFiveAndMore.Clear();

        //Horizontal
        int h = arTileCheks.Length;
        int w = arTileCheks[0].Length;
        for (int i = 0; i < h; i++)
        {
            lstCombination.Clear();
            // The first cell of a row starts the run without the filter; a blocker there gets no
            // neighbour added after it, so its run stays at one cell.
            lstCombination.Add(arTileCheks[i][0]);
            for (int j = 1; j < w; j++)
            {
                TileCheck th = arTileCheks[i][j];
                // Empty, key, blocker, wall, underlay and EmptyWall cells never extend a run.
                if (th.TileType != TileType.None && th.TileType != TileType.Blocker && th.TileType != TileType.Key && !isBlocker(th.TileType.ToString()) && th.TileType != TileType.BlockerWall && th.TileType != TileType.Underlay && th.TileType != TileType.EmptyWall)
                {
                    if (th.TileType == lstCombination[lstCombination.Count - 1].TileType)
                        lstCombination.Add(th);
                }
                // A run closes at a type change or at the row's last cell, which is already in the
                // run when it matched; runs of 5 or more, 4 and 3 go to their groups, and the
                // closing cell starts the next run. For B B B R, R closes the three Bs.
                if (lstCombination.Count > 0)
                    if (j + 1 == w || th.TileType != lstCombination[lstCombination.Count - 1].TileType)
                    {
                        if (lstCombination.Count > 2)
                            ret = true;
                        if (lstCombination.Count > 4)
                            lstCombinationFiveAndMore.Add(lstCombination);
                        else
                        if (lstCombination.Count > 3)
                            lstCombinationFour.Add(lstCombination);
                        else
                        if (lstCombination.Count > 2)
                            lstCombinationThree.Add(lstCombination);

                        lstCombination = new List<TileCheck>();
                        lstCombination.Add(th);
                    }
            }
        }

        //Vertical
        for (int j = 0; j < w; j++)
        {
            lstCombination.Clear();
            lstCombination.Add(arTileCheks[0][j]);
            for (int i = 1; i < h; i++)
            {
                TileCheck th = arTileCheks[i][j];
                if (th.TileType != TileType.None && th.TileType != TileType.Blocker && th.TileType != TileType.Key && !isBlocker(th.TileType.ToString()) && th.TileType != TileType.BlockerWall && th.TileType != TileType.Underlay && th.TileType != TileType.EmptyWall)
                {
                    if (th.TileType == lstCombination[lstCombination.Count - 1].TileType)
                        lstCombination.Add(th);
                }

                // Column runs of three or more are reversed, bottom cell first, and then checked
                // by SearchFiveAndMore against every group; a column run merged there is not added
                // on its own.
                if (i + 1 == h || th.TileType != lstCombination[lstCombination.Count - 1].TileType)
                {
                    if (lstCombination.Count > 2)
                    {
                        ret = true;
                        lstCombination.Reverse();
                    }
                    if (lstCombination.Count > 4)
                    {
                        if (!SearchFiveAndMore(lstCombination, lstCombinationThree) && !SearchFiveAndMore(lstCombination, lstCombinationFour) && !SearchFiveAndMore(lstCombination, lstCombinationFiveAndMore))
                            lstCombinationFiveAndMore.Add(lstCombination);
                    }
                    else if (lstCombination.Count > 3)
                    {
                        if (!SearchFiveAndMore(lstCombination, lstCombinationThree) && !SearchFiveAndMore(lstCombination, lstCombinationFour) && !SearchFiveAndMore(lstCombination, lstCombinationFiveAndMore))
                            lstCombinationFour.Add(lstCombination);
                    }
                    else if (lstCombination.Count > 2 && !SearchFiveAndMore(lstCombination, lstCombinationThree) && !SearchFiveAndMore(lstCombination, lstCombinationFour) && !SearchFiveAndMore(lstCombination, lstCombinationFiveAndMore))
                        lstCombinationThree.Add(lstCombination);

                    lstCombination = new List<TileCheck>();
                    lstCombination.Add(th);
                }
            }
        }

        if (!searchOnly)
        {
            DestroyCombinationsAndCreateBonus(lstCombinationThree);
            DestroyCombinationsAndCreateBonus(lstCombinationFour);
            DestroyCombinationsAndCreateBonus(lstCombinationFiveAndMore);
        }
        if (lstCombinationThree.Count > 0 || lstCombinationFour.Count > 0 || lstCombinationFiveAndMore.Count > 0)
        {
            ret = true;
        }
        else
        {
            ret = false;
        }
        lstCombinationThree.Clear();
        lstCombinationFour.Clear();
        lstCombinationFiveAndMore.Clear();
        return ret;
    }

    /// <summary>
    /// If a list in lstGroup shares a cell position with lstCombination, a merged list of that list
    /// plus the run minus the shared cell goes to the five-and-more group, the old list is removed
    /// and true is returned. Only the first overlap merges: a row run of 3 and a column run of 3
    /// crossing at one cell give 5 cells.
    /// </summary>
    private bool SearchFiveAndMore(List<TileCheck> lstCombination, List<List<TileCheck>> lstGroup)
    {
        for (int i = 0; i < lstGroup.Count; i++)
        {
            var lst = lstGroup[i];
            for (int j = 0; j < lst.Count; j++)
            {
                for (int j2 = 0; j2 < lstCombination.Count; j2++)
                {
                    if (lst[j].Position == lstCombination[j2].Position)
                    {
                        var lstFive = new List<TileCheck>();
                        for (int n = 0; n < lst.Count; n++)
                        {
                            lstFive.Add(lst[n]);
                        }
                        for (int n = 0; n < lstCombination.Count; n++)
                        {
                            if (n != j2)
                            {
                                lstFive.Add(lstCombination[n]);
                            }
                        }
                        // The merged list is added before the old one is removed, so when lstGroup
                        // is the five-and-more group itself, index i still points at the old list.
                        lstCombinationFiveAndMore.Add(lstFive);
                        lstGroup.Remove(lstGroup[i]);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Refills each column from above: new tiles stack one unit apart above the top row's y, the
    /// lowest empty cell getting the nearest spot, and each falls to its cell. With the two top
    /// cells empty, row 1's tile starts at top y+1 and row 0's at top y+2. If a column's top tile
    /// is still more than one unit above the top row, the whole refill waits and the next pass is
    /// held 1 s.
    /// </summary>
    private void CreateTiles()
    {
        if (StopGame)
            return;
        if (arTileCheks == null)
            return;
        for (int i = 0; i < Widgth; i++)
        {
            float y = FirstTilePosition.y;

            for (int j = 0; j < Height; j++)
            {
                if (arTileCheks[j][i].Tile != null)
                {
                    if (y + 1 < arTileCheks[j][i].Tile.transform.position.y)
                    {
                        y = arTileCheks[j][i].Tile.transform.position.y;
                        UpdateTimeContinueGame(1);
                        return;
                    }
                    else break;
                }
            }

            for (int j = arTileCheks.Length - 1; j > -1; j--)
            {
                TileCheck th;
                if ((th = arTileCheks[j][i]).Tile == null)
                {
                    Vector3 pos = th.Position;
                    y++;
                    pos.y = y;
                    CreateTile(pos, th, TileType.None, TileType.None, new TileType[]{
                        TileType.Blocker,
                    TileType.Underlay,
                    TileType.Key}, TileType.None);
                    StartCoroutine(ChangePositionsRoutine(th));
                }
            }
        }
    }
    /// <summary>
    /// Applies gravity, walking rows from the bottom: each empty cell takes the nearest movable
    /// tile above it, and the emptied source is handled when its own row comes. Imprisoned cells,
    /// blockers and empty cells are passed over, so tiles fall past them; EmptyWalls are passed
    /// over too unless a BlockerWall sits higher in the column. Reaching a BlockerWall, or an
    /// EmptyWall below one, instead makes the empty cell an EmptyWall.
    /// </summary>
    private void UpdateTiles()
    {
        if (StopGame)
            return;
        if (arTileCheks == null)
            return;
        for (int i = arTileCheks.Length - 1; i > -1; i--)
        {
            for (int j = 0; j < arTileCheks[i].Length; j++)
            {
                if (arTileCheks[i][j].Tile == null)
                {
                    bool EmptyWall = false;
                    for (int index = i - 1; index > -1; index--)//search blocker wall
                        if (arTileCheks[index][j].TileType == TileType.BlockerWall)
                        {
                            EmptyWall = true;
                            break;
                        }
                    for (int index = i - 1; index > -1; index--)
                    {
                        if (arTileCheks[index][j].Prison != null || !EmptyWall && arTileCheks[index][j].TileType == TileType.EmptyWall)
                            continue;
                        if (arTileCheks[index][j].Tile != null && arTileCheks[index][j].TileType != TileType.Blocker && !isBlocker(arTileCheks[index][j].TileType.ToString()))
                        {
                            if (arTileCheks[index][j].TileType == TileType.BlockerWall || arTileCheks[index][j].TileType == TileType.EmptyWall && EmptyWall)
                            {
                                CreateEmptyWall(arTileCheks[i][j], false);
                            }
                            else
                            {
                                arTileCheks[i][j].Tile = arTileCheks[index][j].Tile;
                                arTileCheks[i][j].TileType = arTileCheks[index][j].TileType;
                                arTileCheks[i][j].Tile.name = arTileCheks[i][j].Name;
                                arTileCheks[i][j].NeiborForColorBombAndUniversal = arTileCheks[index][j].NeiborForColorBombAndUniversal;
                                arTileCheks[i][j].BonusType = arTileCheks[index][j].BonusType;
                                arTileCheks[index][j].Tile = null;
                            }
                            break;
                        }
                    }
                    // With nothing to pull down, the cell is marked None and CreateTiles fills it.
                    if (arTileCheks[i][j].Tile == null)
                    {
                        arTileCheks[i][j].TileType = TileType.None;
                    }
                    if (arTileCheks[i][j].Tile != null)
                        StartCoroutine(ChangePositionsRoutine(arTileCheks[i][j]));
                }
            }
        }
    }

    /// <summary>
    /// Moves a falling or new tile toward its cell by SpeedDown every 0.02 s. It stops when it
    /// lands exactly or when the direction to the cell flips, meaning it overshot, then snaps into
    /// place and checks for a key in the last row.
    /// </summary>
    IEnumerator ChangePositionsRoutine(TileCheck tileCheck)
    {
        Vector3 dir = Vector3.Normalize(tileCheck.Position - tileCheck.Tile.transform.position);
        while (true)
        {
            yield return new WaitForSeconds(0.02f);
            if (tileCheck.Tile == null)
                yield break;
            tileCheck.Tile.transform.position += dir * AresBehaviour<TileOptions>.Instance.SpeedDown;
            if (tileCheck.Position == tileCheck.Tile.transform.position || (tileCheck.Position - tileCheck.Tile.transform.position).normalized != dir)
            {
                tileCheck.Tile.transform.position = tileCheck.Position;
                KeyControler(tileCheck);
                yield break;
            }
        }
    }

    /// <summary>
    /// A key resting in the last row leaves the board after 0.5 s; DestroyTileRoutine is called
    /// directly because DestroyTileIfCorrect ignores keys.
    /// </summary>
    void KeyControler(TileCheck tileCheck)
    {
        if (tileCheck.TileType == TileType.Key)
            if (tileCheck.GetIndexexForName().y + 1 == Height)
                StartCoroutine(DestroyTileRoutine(tileCheck, 0.5f));
    }

    /// <summary>
    /// True when every tile sits exactly on its cell; a moving tile also refreshes LastClickTime,
    /// so hints wait until the board settles.
    /// </summary>
    private bool AllTilesInPosition()
    {
        for (int i = 0; i < arTileCheks.Length; i++)
        {
            for (int j = arTileCheks[i].Length - 1; j > -1; j--)
            {
                if (arTileCheks[i][j].Tile != null)
                {
                    if (arTileCheks[i][j].Tile.transform.position != arTileCheks[i][j].Position)
                    {
                        LastClickTime = Time.time;
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Destroys each run and may leave bonuses in it. A run of 4 gets a line bonus with value 100
    /// when the two touched cells share x and 101 otherwise; with both touches cleared to zero it
    /// gets 100. A run of 5 or more gets a ColorBomb when straight and a Bomb when merged from a
    /// row and a column. A player's run also fires a dragon shot, may spread underlay and adds a
    /// Universal when its type repeats the player's previous run.
    /// </summary>
    private void DestroyCombinationsAndCreateBonus(List<List<TileCheck>> lstCombination)
    {
        for (int i = 0; i < lstCombination.Count; i++)
        {
            SoundManager.StartSound(36);
            var lstBonus = new List<BonusInfo>();
            if (lstCombination[i].Count == 4)
            {
                lstBonus.Add(new BonusInfo((TileType)(arTouchesPosition[0].x == arTouchesPosition[1].x ? 100 : 101)));
            }
            else if (lstCombination[i].Count > 4)
            {
                bool ColorBomb = true;
                Vector3 p = lstCombination[i][0].Position;
                // Straightness is judged along the axis set by the first two cells, by world
                // position.
                bool x = lstCombination[i][1].Position.x == p.x;
                for (int j = 1; j < lstCombination[i].Count; j++)
                {
                    if (x)
                    {
                        if (lstCombination[i][j].Position.x != p.x)
                        {
                            ColorBomb = false;
                            break;
                        }
                    }
                    else
                    {
                        if (lstCombination[i][j].Position.y != p.y)
                        {
                            ColorBomb = false;
                            break;
                        }
                    }
                }
                if (ColorBomb)
                    lstBonus.Add(new BonusInfo(TileType.ColorBomb));
                else
                    lstBonus.Add(new BonusInfo(TileType.Bomb));
            }

            if (isPlayerMatch(lstCombination[i]))
            {
                DragonShot();
                // Underlay spreads only from player runs that touch neither an underlay nor a
                // bonus.
                if (Level != null && Level.UnderlayMode)
                {
                    bool haveBonusOrUnderlay = false;
                    for (int n = 0; n < lstCombination[i].Count; n++)
                    {
                        if (lstCombination[i][n].Underlay != null || lstCombination[i][n].BonusType != TileType.None)
                        {
                            haveBonusOrUnderlay = true;
                        }
                    }
                    if (!haveBonusOrUnderlay)
                        AddUnderlayIfCorrect();
                }
                if (LastCombinationType == lstCombination[i][0].TileType)
                {
                    lstBonus.Add(new BonusInfo(TileType.Universal));
                }
                LastCombinationType = lstCombination[i][0].TileType;
            }
            // The first bonus goes to the first touched cell of the run that holds no bonus yet.
            if (lstBonus.Count > 0)
            {
                AresBehaviour<HelpManager>.Instance.InitIfNotActivated(HelpManager.HelpType.MatchBombFor4);
                for (int j = 0; j < lstCombination[i].Count; j++)
                {
                    if (isTileCheckPlayerMatch(lstCombination[i][j]) && lstCombination[i][j].BonusType == TileType.None)
                    {
                        lstBonus[0].Index = j;
                        break;
                    }
                }
            }
            // Touches are cleared so later runs in this pass and cascades do not count as the
            // player's.
            if (isPlayerMatch(lstCombination[i]))
            {
                arTouchesPosition[0] = Vector3.zero;
                arTouchesPosition[1] = Vector3.zero;
            }
            // Remaining bonuses take random indices that hold no bonus and are not taken by
            // another; after 1000 tries in all, every bonus of this run is dropped. For a run of 4
            // with both a line bonus and a Universal, the Universal lands on a random other cell.
            int iii = 0;
            for (int j = 0; j < lstBonus.Count; j++)
            {
                while (lstBonus[j].Index == -1)
                {
                    iii++;
                    if (iii > 1000)
                    {
                        lstBonus.Clear();
                        break;
                    }
                    int r = UnityEngine.Random.Range(0, lstCombination[i].Count);
                    bool index_free = lstCombination[i][r].BonusType == TileType.None;
                    foreach (var lb in lstBonus)
                    {
                        if (lb.Index == r)
                        {
                            index_free = false;
                            break;
                        }
                    }
                    if (index_free)
                    {
                        lstBonus[j].Index = r;
                    }
                }
            }

            // Cells given a bonus keep a tile: ColorBomb and Universal replace it with the bonus
            // prefab, while line and Bomb bonuses add an overlay child and clear the underlay. All
            // other cells are destroyed and fire any bonus they held, and each cell's obstacle is
            // removed after DestroUnderlayDelay.
            for (int j = 0; j < lstCombination[i].Count; j++)
            {
                TileCheck th = lstCombination[i][j];
                if (th.Tile != null)
                {
                    StartCoroutine(DestroyObstacle(th.Obstacle, AresBehaviour<TileOptions>.Instance.DestroUnderlayDelay));
                    th.Obstacle = null;
                    var lstB = getBonus(lstBonus, j);
                    if (lstB != null)
                    {
                        if (lstB.BonusType == TileType.ColorBomb || lstB.BonusType == TileType.Universal)
                        {
                            Destroy(th.Tile);
                            th.Tile = GameObject.Instantiate(arBonuses[(int)lstB.BonusType - 100]);
                            th.Tile.transform.parent = transform;
                            th.Tile.transform.position = th.Position;
                            th.Tile.name = th.Name;
                            th.TileType = lstB.BonusType;
                        }
                        if (lstB.BonusType == TileType.Horizontal || lstB.BonusType == TileType.Vertical || lstB.BonusType == TileType.Bomb)
                        {
                            GameObject fx = GameObject.Instantiate(arBonuses[(int)lstB.BonusType - 100]);
                            fx.transform.position = th.Tile.transform.position;
                            fx.transform.SetParent(th.Tile.transform);
                            fx.name = lstB.BonusType.ToString();
                            DestroyUnderlay(th);
                        }
                        th.BonusType = lstB.BonusType;
                        // The bonus cell still breaks adjacent blockers although its tile stays.
                        DestroyBlockerAndBlokerCave(th.Name);
                    }
                    else
                    {
                        // The destroy routine waits DestroyTileDelay before removing the tile, so
                        // BonusActivated still finds it.
                        DestroyTileIfCorrect(th, AresBehaviour<TileOptions>.Instance.DestroyTileDelay, true);
                        BonusActivated(th);
                    }
                }
            }
        }
    }

    public int DragonShotCount { get => dragonShotCount; set => dragonShotCount = value; }

    /// <summary>
    /// Spends one dragon charge per player run: the dragon is shown and one FlyFireBool object,
    /// initialised with the dragon's position and the cell, is made for each of up to
    /// SkillOptions.DragonShotCount random plain colored tiles without a bonus. With no charge left
    /// the dragon is hidden.
    /// </summary>
    public void DragonShot()
    {
        if (DragonShotCount > 0)
        {
            RedDragonSkillUpdateActive(true);
            SoundManager.StartSound(50);
            DragonShotCount--;
            var lstAll = GetAllTile(new TileType[] { TileType.Blue, TileType.Red, TileType.Green, TileType.Yellow, TileType.Orange, TileType.Violet });
            for (int i = 0; i < lstAll.Count; i++)
            {
                if (lstAll[i].BonusType != TileType.None)
                {
                    lstAll.Remove(lstAll[i]);
                    i--;
                }
            }

            UpdateTileCount(lstAll, AresBehaviour<SkillOptions>.Instance.DragonShotCount);

            foreach (var lst in lstAll)
            {
                GameObject go = GameObject.Instantiate(AresBehaviour<FXManager>.Instance.DragonShot);
                go.AddComponent<FlyFireBool>().Init(RedDragonSkill.transform.position, lst);
            }
        }
        else
        {
            RedDragonSkillUpdateActive(false);
        }
    }

    /// <summary>
    /// True when any cell of the run lies at one of the recorded touch positions.
    /// </summary>
    private bool isPlayerMatch(List<TileCheck> lst)
    {
        for (int i = 0; i < lst.Count; i++)
        {
            if (isTileCheckPlayerMatch(lst[i]))
            {
                return true;
            }
        }
        return false;
    }

    private bool isTileCheckPlayerMatch(TileCheck th)
    {
        if (th.Position == arTouchesPosition[0] || th.Position == arTouchesPosition[1])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the bonus placed at this index of the run, or null.
    /// </summary>
    private BonusInfo getBonus(List<BonusInfo> lstBonus, int index)
    {
        foreach (var v in lstBonus)
        {
            if (v.Index == index)
            {
                return v;
            }
        }
        return null;
    }

    /// <summary>
    /// After the delay, plays the underlay effect at the obstacle and removes it. A cave or wood
    /// blocker at a position not yet registered with LocationManager first leaves an inactive copy
    /// under the same parent and registers the position, so each position gets at most one copy.
    /// The win check follows.
    /// </summary>
    IEnumerator DestroyObstacle(GameObject obstacle, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (obstacle != null)
        {
            FXActivated(TileType.Underlay, obstacle.transform.position);
            if (obstacle != null)
            {
                if (isBlocker(obstacle.name))
                {
                    if (!AresBehaviour<LocationManager>.Instance.DestroyedBlockerCaves.Contains(obstacle.transform.position))
                    {
                        GameObject go = (GameObject)GameObject.Instantiate(obstacle, obstacle.transform.position, Quaternion.identity);
                        go.transform.parent = obstacle.transform.parent;
                        go.transform.localScale = obstacle.transform.localScale;
                        go.transform.localEulerAngles = obstacle.transform.localEulerAngles;
                        go.name = obstacle.name;
                        go.SetActive(false);
                        AresBehaviour<LocationManager>.Instance.RegistrationDestroyedOBlockerCaves(obstacle.transform.position);
                    }
                }
                DestroyImmediate(obstacle);
            }
            EndGameTesting();
        }
    }

    /// <summary>
    /// Ends the round once no occupied cell holds a key, an underlay, a cave or wood blocker or a
    /// non-blocker obstacle, and the points goal is met in real-time mode. debugEnd skips these
    /// checks and the wait for delay objects, and isClear lets the finish start only once.
    /// </summary>
    public void EndGameTesting(bool debugEnd = false)
    {
        if (arTileCheks == null)
            return;
        if (!debugEnd)
        {
            for (int i = 0; i < arTileCheks.Length; i++)
            {
                for (int j = 0; j < arTileCheks[i].Length; j++)
                {
                    if (arTileCheks[i][j].Tile != null)
                    {
                        if (arTileCheks[i][j].TileType == TileType.Key || arTileCheks[i][j].Underlay != null || isBlocker(arTileCheks[i][j].TileType.ToString()) || (arTileCheks[i][j].Obstacle != null && !isBlocker(arTileCheks[i][j].Obstacle.name.ToString())))
                            return;
                    }
                }
            }
            if (RealTimeMode && CurPointForFinish < NeedPointForFinish)
                return;
        }

        if (!isClear)
        {
            isClear = true;
            StartCoroutine(ClearTileGame(debugEnd));
        }
    }

    /// <summary>
    /// Type of the player's previous run; a repeat earns a Universal.
    /// </summary>
    private TileType LastCombinationType = TileType.None;
    /// <summary>
    /// True from Init until ClearTileGame finishes.
    /// </summary>
    public bool OpenGame { get; private set; }

    /// <summary>
    /// True raises the count and false lowers it; ClearTileGame waits while it is above zero.
    /// </summary>
    public void DelayObjects(bool add)
    {
        CountDelayObjects += add ? 1 : -1;
    }

    /// <summary>
    /// Waits in 0.5 s steps while delay objects remain (unless debugEnd), then 0.25 s more, clears
    /// the board, sets the hero's StopRun to false and hides the slider and the dragon.
    /// </summary>
    IEnumerator ClearTileGame(bool debugEnd)
    {
        while (CountDelayObjects > 0 && !debugEnd)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.25f);
        AresBehaviour<TileManager>.Instance.Clear();
        AresBehaviour<HeroController>.Instance.StopRun = false;
        AresBehaviour<CavePanel>.Instance.ActivatedPointSlider(false);
        OpenGame = false;
        isClear = false;
        RedDragonSkillUpdateActive(false);
        SoundManager.StartSound(43);
    }

    /// <summary>
    /// Fires a cell's bonus once: isActivatedBonus stops chains that come back to the same cell,
    /// such as a horizontal line reaching a vertical one that crosses back. Line bonuses fire other
    /// bonuses on their line and destroy every tile on it except universals and EmptyWalls,
    /// breaking adjacent blockers only when DestroyNeiborBlockers is on. A cell with no bonus does
    /// nothing.
    /// </summary>
    public void BonusActivated(TileCheck tileCheck)
    {
        if (tileCheck.BonusType != TileType.None && !tileCheck.isActivatedBonus)
        {
            tileCheck.isActivatedBonus = true;
            switch (tileCheck.BonusType)
            {
                case TileType.Bomb:
                    SoundManager.StartSound(42);
                    AresBehaviour<LocationManager>.Instance.UpdateTask("Bonus");
                    // A bomb clears its 3x3 area, underlay cells included, and then its own cell.
                    var lstNeibors = GetNeibors(tileCheck, null, true);
                    BombActivated(lstNeibors, false);
                    DestroyTileIfCorrect(tileCheck, AresBehaviour<TileOptions>.Instance.DestroyTileDelay, true);
                    break;
                case TileType.ColorBomb:
                    ColorBomb(tileCheck);
                    break;
                case TileType.Universal:
                    Universal(tileCheck);
                    break;
                case TileType.Horizontal:
                    SoundManager.StartSound(39);
                    AresBehaviour<LocationManager>.Instance.UpdateTask("Bonus");
                    var HorizontalPos = tileCheck.GetIndexexForName();
                    int x = (int)HorizontalPos.x;
                    int hy = (int)HorizontalPos.y;
                    FXActivated(TileType.Horizontal, arTileCheks[hy][x].Tile.transform.position);

                    for (int i = 0; i < arTileCheks[hy].Length; i++)
                    {
                        if (arTileCheks[hy][i].Tile != null && arTileCheks[hy][i].BonusType != TileType.Universal)
                        {
                            if (arTileCheks[hy][i].TileType == TileType.EmptyWall)
                                continue;
                            if (tileCheck.Name != arTileCheks[hy][i].Name)
                            {
                                BonusActivated(arTileCheks[hy][i]);
                            }
                            UpdateTimeContinueGame(AresBehaviour<TileOptions>.Instance.FXHorAndVertDelay);
                            var neibors = !AresBehaviour<TileOptions>.Instance.DestroyNeiborBlockers;
                            DestroyTileIfCorrect(arTileCheks[hy][i], AresBehaviour<TileOptions>.Instance.DestroyTileDelay, true, neibors);
                        }
                    }
                    break;
                case TileType.Vertical:
                    SoundManager.StartSound(39);
                    AresBehaviour<LocationManager>.Instance.UpdateTask("Bonus");
                    var VerticalPos = tileCheck.GetIndexexForName();
                    int vx = (int)VerticalPos.x;
                    int y = (int)VerticalPos.y;
                    FXActivated(TileType.Vertical, arTileCheks[y][vx].Tile.transform.position);

                    // The column is walked from the last row up.
                    for (int i = (int)Height - 1; i > -1; i--)
                    {
                        if (arTileCheks[i][vx].TileType == TileType.EmptyWall)
                            continue;
                        if (arTileCheks[i][vx].Tile != null && arTileCheks[i][vx].BonusType != TileType.Universal)
                        {
                            if (tileCheck.Name != arTileCheks[i][vx].Name)
                            {
                                BonusActivated(arTileCheks[i][vx]);
                            }
                            UpdateTimeContinueGame(AresBehaviour<TileOptions>.Instance.FXHorAndVertDelay);
                            var neibors = !AresBehaviour<TileOptions>.Instance.DestroyNeiborBlockers;
                            DestroyTileIfCorrect(arTileCheks[i][vx], AresBehaviour<TileOptions>.Instance.DestroyTileDelay, true, neibors);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Destroys every tile of one type: the neighbour's, or one of the first six enum values at
    /// random when there is no neighbour or it is None, Key or Universal. Bonuses on tiles of that
    /// type fire first in a separate pass, then all those tiles are destroyed, the bomb itself 0.01
    /// s sooner.
    /// </summary>
    private void ColorBomb(TileCheck tileCheck)
    {
        SoundManager.StartSound(41);
        AresBehaviour<LocationManager>.Instance.UpdateTask("Bonus");
        var neibor = tileCheck.NeiborForColorBombAndUniversal;
        TileType colorType = neibor == null || neibor.TileType == TileType.None || neibor.TileType == TileType.Key || neibor.TileType == TileType.Universal
            ? (TileType)UnityEngine.Random.Range(0, 6)
            : neibor.TileType;
        FXActivated(TileType.ColorBomb, tileCheck.Position);
        for (int i = (int)Height - 1; i > -1; i--)
        {
            for (int j = 0; j < Widgth; j++)
            {
                var th = arTileCheks[i][j];
                if (th.Tile != null && th.TileType == colorType && th.TileType != TileType.ColorBomb && th.BonusType != TileType.None)
                {
                    BonusActivated(th);
                }
            }
        }
        for (int i = (int)Height - 1; i > -1; i--)
        {
            for (int j = 0; j < Widgth; j++)
            {
                var th = arTileCheks[i][j];
                if (th.Tile != null && th.TileType == colorType && th.TileType != TileType.ColorBomb)
                {
                    FXActivated(TileType.ColorBomb, th.Position);
                    DestroyTileIfCorrect(th, AresBehaviour<TileOptions>.Instance.DestroyTileDelay, true);
                }
            }
        }
        DestroyTileIfCorrect(tileCheck, AresBehaviour<TileOptions>.Instance.DestroyTileDelay - 0.01f, true);
        UpdateTimeContinueGame(AresBehaviour<TileOptions>.Instance.DestroyTileDelay);
    }

    /// <summary>
    /// Turns the universal into a copy of its neighbour: a clone of the neighbour's tile without
    /// the copied Scaler and at unit scale, with its type and bonus. With no neighbour, or a None
    /// or Key one, the flag is reset so it can fire later. A color bomb neighbour is fired first,
    /// and the flag is reset at the end so a copied bonus can still fire.
    /// </summary>
    private void Universal(TileCheck tileCheck)
    {
        SoundManager.StartSound(40);
        AresBehaviour<LocationManager>.Instance.UpdateTask("Bonus");
        if (tileCheck.NeiborForColorBombAndUniversal == null)
        {
            tileCheck.isActivatedBonus = false;
            return;
        }

        switch (tileCheck.NeiborForColorBombAndUniversal.TileType)
        {
            case TileType.None:
            case TileType.Key:
                tileCheck.isActivatedBonus = false;
                return;
        }
        if (tileCheck.NeiborForColorBombAndUniversal.BonusType == TileType.ColorBomb)
        {
            BonusActivated(tileCheck.NeiborForColorBombAndUniversal);
        }
        FXActivated(TileType.Universal, tileCheck.Position);
        Destroy(tileCheck.Tile);
        tileCheck.Tile = GameObject.Instantiate(tileCheck.NeiborForColorBombAndUniversal.Tile);
        tileCheck.Tile.transform.parent = transform;
        tileCheck.Tile.transform.position = tileCheck.Position;
        tileCheck.Tile.name = tileCheck.Name;
        var s = tileCheck.Tile.GetComponent<Scaler>();
        if (s != null)
        {
            Destroy(s);
        }
        tileCheck.Tile.transform.localScale = Vector3.one;
        tileCheck.TileType = tileCheck.NeiborForColorBombAndUniversal.TileType;
        tileCheck.BonusType = tileCheck.NeiborForColorBombAndUniversal.BonusType;
        tileCheck.isActivatedBonus = false;
        UpdateTimeContinueGame(AresBehaviour<TileOptions>.Instance.FXUniversalDelay);
    }
    /// <summary>
    /// Destroys a set of cells for the Bomb bonus and the bomb skill: bonuses in the set fire
    /// first, then every tile that is not a ColorBomb, Universal or EmptyWall is destroyed without
    /// breaking adjacent blockers. isSkill picks the skill's effect, and the selection is cleared.
    /// </summary>
    public void BombActivated(List<TileCheck> lstNeibors, bool isSkill)
    {
        AresBehaviour<LocationManager>.Instance.UpdateTask("Skill");
        for (int i = 0; i < lstNeibors.Count; i++)
        {
            if (lstNeibors[i].BonusType != TileType.None && lstNeibors[i].TileType != TileType.EmptyWall)
            {
                BonusActivated(lstNeibors[i]);
            }
        }

        for (int i = 0; i < lstNeibors.Count; i++)
        {
            TileCheck th = lstNeibors[i];
            if (th.Tile != null && th.TileType != TileType.ColorBomb && th.TileType != TileType.Universal && th.TileType != TileType.EmptyWall)
            {
                if (!isSkill)
                    FXActivated(TileType.Bomb, th.Position);
                else
                    FXActivated(AresBehaviour<FXManager>.Instance.SkillBomb, th.Position);
                DestroyTileIfCorrect(th, AresBehaviour<TileOptions>.Instance.DestroyTileDelay, true, true);
            }
        }
        UpdateTimeContinueGame(AresBehaviour<TileOptions>.Instance.FXBombDelay);
        Tile = null;
    }

    /// <summary>
    /// Returns the up to eight cells around one, found by its name and clamped at the edges, minus
    /// excluded types and, when EncludeUnderlay is false, cells with underlay. A corner gives at
    /// most three; null in gives null.
    /// </summary>
    private List<TileCheck> GetNeibors(TileCheck tileCheck, IEnumerable<TileType> nonEncludeCollection = null, bool EncludeUnderlay = true)
    {
        if (tileCheck == null)
            return null;
        List<TileType> nonEncludeList = null;

        if (nonEncludeCollection != null)
        {
            nonEncludeList = new List<TileType>(nonEncludeCollection);
        }
        List<TileCheck> lstNeibors = new List<TileCheck>();
        var Index = GetIndexexForName(tileCheck.Name);
        int x = (int)Index.x;
        int y = (int)Index.y;
        int x1 = x - 1;
        if (x1 < 0)
            x1 = 0;
        int x2 = x + 2; if (x2 > Widgth)
            x2 = (int)Widgth;
        int y1 = y - 1;
        if (y1 < 0)
            y1 = 0;
        int y2 = y + 2; if (y2 > Height)
            y2 = (int)Height;
        for (int i = y1; i < y2; i++)
        {
            for (int j = x1; j < x2; j++)
            {
                if (nonEncludeList == null || !nonEncludeList.Contains(arTileCheks[i][j].TileType))
                {
                    if (EncludeUnderlay || !EncludeUnderlay && arTileCheks[i][j].Underlay == null)
                        lstNeibors.Add(arTileCheks[i][j]);
                }
            }
        }
        lstNeibors.Remove(tileCheck);
        return lstNeibors;
    }

    /// <summary>
    /// Only moves TimeContinueGame later: at time 10 with it at 10.5, a delay of 0.3 leaves 10.5
    /// and a delay of 1 makes it 11.
    /// </summary>
    public void UpdateTimeContinueGame(float delay)
    {
        if (TimeContinueGame < Time.time + delay)
            TimeContinueGame = Time.time + delay;
    }

    /// <summary>
    /// One resolve pass: destroy runs and make bonuses, pull tiles down, then refill; CreateTiles
    /// fills only cells still empty after the fall, so it comes last.
    /// </summary>
    private void AddTiles()//вызывается после уничтожения тайлов, компесирует отсутствующие тайлы.
    {
        SearchCombination();
        UpdateTiles();
        CreateTiles();
    }

    /// <summary>
    /// Spawns the given effect, plays a sound and its particle system, and destroys it after
    /// FXTimeLife seconds; the prefab needs a ParticleSystem on its root.
    /// </summary>
    public void FXActivated(GameObject fx, Vector3 pos)
    {
        GameObject instFX = Instantiate(fx, pos, Quaternion.identity) as GameObject;
        if (instFX != null)
        {
            SoundManager.StartSound(45);
            instFX.SetActive(true);
            instFX.GetComponent<ParticleSystem>().Play();
            Destroy(instFX.gameObject, FXTimeLife);
        }
    }

    /// <summary>
    /// Spawns the effect for a tile or bonus kind: line effects are turned to their axis, the
    /// universal one is moved 2.6 toward negative z, plain colors pick one of two effects at even
    /// odds (values 51 to 100 of 1 to 100), and unlisted kinds get none.
    /// </summary>
    public void FXActivated(TileType bonusType, Vector3 pos)
    {
        GameObject instFX = null;
        switch (bonusType)
        {
            case TileType.Horizontal:
                instFX = (GameObject)Instantiate(AresBehaviour<FXManager>.Instance.Horizontal, pos, Quaternion.Euler(0, 90, 0));
                break;
            case TileType.Vertical:
                instFX = (GameObject)Instantiate(AresBehaviour<FXManager>.Instance.Vertical, pos, Quaternion.Euler(90, 0, 0));
                break;
            case TileType.ColorBomb:
                instFX = (GameObject)Instantiate(AresBehaviour<FXManager>.Instance.ColorBomb, pos, Quaternion.identity);
                break;
            case TileType.Underlay:
                instFX = (GameObject)Instantiate(AresBehaviour<FXManager>.Instance.Underlay, pos, Quaternion.identity);
                break;
            case TileType.Universal:
                pos.z -= 2.6f;
                instFX = (GameObject)Instantiate(AresBehaviour<FXManager>.Instance.Universal, pos, Quaternion.identity);
                break;
            case TileType.BlockerCave:
            case TileType.BlockerWall:
            case TileType.BlockerCave2:
            case TileType.BlockerCave3:
            case TileType.BlockerWood:
            case TileType.BlockerWood2:
            case TileType.BlockerWood3:
            case TileType.Prison:
                instFX = (GameObject)Instantiate(AresBehaviour<FXManager>.Instance.BlockersDestroyed, pos, Quaternion.identity);
                break;
            case TileType.Blue:
            case TileType.Green:
            case TileType.Orange:
            case TileType.Red:
            case TileType.Violet:
            case TileType.Yellow:
                instFX = (GameObject)Instantiate(UnityEngine.Random.Range(1, 101) > 50 ? AresBehaviour<FXManager>.Instance.TileDestroyed1 : AresBehaviour<FXManager>.Instance.TileDestroyed2, pos, Quaternion.identity);
                break;
            case TileType.Bomb:
                instFX = (GameObject)Instantiate(AresBehaviour<FXManager>.Instance.Bomb, pos, Quaternion.identity);
                break;
            default:
                break;
        }
        if (instFX != null)
        {
            instFX.GetComponent<ParticleSystem>().Play();
            Destroy(instFX.gameObject, FXTimeLife);
        }
    }

    /// <summary>
    /// Entry point for destroying a cell: keys are ignored, the skill reload counts the type, and
    /// an imprisoned cell loses only its prison while its tile stays. Otherwise the routine below
    /// runs after the delay.
    /// </summary>
    public void DestroyTileIfCorrect(TileCheck ch, float delay = 0, bool addTiles = true, bool dontDestroyBlokers = false)
    {
        if (ch.TileType == TileType.Key)
            return;
        AresBehaviour<SkillManager>.Instance.AddProcReload(ch.TileType);
        if (ch.Prison != null)
        {
            FXActivated(TileType.Prison, ch.Position);
            Destroy(ch.Prison);
        }
        else
            StartCoroutine(DestroyTileRoutine(ch, delay, addTiles, dontDestroyBlokers));
    }

    private void DestroyUnderlay(TileCheck ch)
    {
        if (ch.Underlay != null)
        {
            AresBehaviour<LocationManager>.Instance.UpdateTask("Underlay");
            Destroy(ch.Underlay);
            SoundManager.StartSound(57);
        }
    }

    /// <summary>
    /// Breaks adjacent blockers and the underlay at once, then after the delay counts the tile,
    /// extends the combo, adds points and score, removes the obstacle, reports the task and removes
    /// the tile. A BlockerWall also clears EmptyWalls below it, and a key is handed to
    /// FlyKeyActivated instead of being destroyed. The win check runs last.
    /// </summary>
    IEnumerator DestroyTileRoutine(TileCheck ch, float delay = 0, bool addTiles = true, bool dontDestroyBlokers = false)
    {
        if (ch.Tile != null && !dontDestroyBlokers)
            DestroyBlockerAndBlokerCave(ch.Name);
        DestroyUnderlay(ch);

        yield return new WaitForSeconds(delay);
        TileDestroyed();
        UpdateTimeCombo();
        if (RealTimeMode)
        {
            UpdateProgressPoint(AresBehaviour<Score>.Instance.Tile);
        }
        AresBehaviour<PlayerManager>.Instance.AddScore(AresBehaviour<Score>.Instance.Tile);

        if (ch.Obstacle != null)
        {
            StartCoroutine(DestroyObstacle(ch.Obstacle, AresBehaviour<TileOptions>.Instance.DestroUnderlayDelay));
        }

        switch (ch.TileType)
        {
            case TileType.Blue:
            case TileType.Green:
            case TileType.Orange:
            case TileType.Red:
            case TileType.Violet:
            case TileType.Yellow:
            case TileType.Key:
                if (ch.TileType != TileType.Key)
                    FXActivated(ch.TileType, ch.Position);
                AresBehaviour<LocationManager>.Instance.UpdateTask(ch.TileType.ToString());
                break;
            case TileType.BlockerCave:
            case TileType.BlockerCave2:
            case TileType.BlockerCave3:
            case TileType.BlockerWood:
            case TileType.BlockerWood2:
            case TileType.BlockerWood3:
                AresBehaviour<LocationManager>.Instance.UpdateTask(TileType.BlockerCave.ToString());
                break;
        }
        if (ch.TileType != TileType.Key)
        {
            Destroy(ch.Tile);
            if (ch.TileType == TileType.BlockerWall)
            {
                DestroyEmpty(ch.GetIndexexForName());

                if (HaveUpBlockerWall(ch.GetIndexexForName()))
                {
                    CreateEmptyWall(ch);
                }
            }
        }
        else
        {
            FlyKeyActivated(ch.Tile);
        }
        // The cell is emptied even for a key, whose object lives on under FlyKey.
        ch.Tile = null;
        EndGameTesting(false);
    }

    /// <summary>
    /// The key is renamed "Key" so no name lookup finds it as a cell tile, and a FlyKey is
    /// initialised with the Obstacle's position and KeyInDoor as its callback.
    /// </summary>
    private void FlyKeyActivated(GameObject tile)
    {
        if (tile != null)
        {
            tile.name = "Key";
            tile.AddComponent<FlyKey>().Init(Obstacle.transform.position, 1, true, null, false, ResourceType.None, 0, KeyInDoor, true, true);
            SoundManager.StartSound(44);
        }
    }

    void KeyInDoor()
    {
        FXActivated(AresBehaviour<FXManager>.Instance.Key, Obstacle.transform.position);
    }

    /// <summary>
    /// Each destroyed tile restarts the combo window and counts toward it; reaching a count listed
    /// in CombinationGroup records its index and shows its message.
    /// </summary>
    private void UpdateTimeCombo()
    {
        TimeCombo = Time.time + AresBehaviour<TileOptions>.Instance.TimeCombination;
        CountDestroyedInCombo++;
        for (int i = 0; i < AresBehaviour<Score>.Instance.CombinationGroup.Length; i++)
        {
            if (CountDestroyedInCombo == AresBehaviour<Score>.Instance.CombinationGroup[i])
            {
                IndexComboMessage = i;
                ShowGroupMessage(IndexComboMessage);
                break;
            }
        }
    }

    /// <summary>
    /// Logs a fixed text for indices 1 to 4; index 0 and any other show nothing.
    /// </summary>
    private void ShowGroupMessage(int ind)
    {
        switch (ind)
        {
            case 0:
                break;
            case 1:
                Debug.Log("Отлично");
                break;
            case 2:
                Debug.Log("Превосходно");
                break;
            case 3:
                Debug.Log("Потрясающе");
                break;
            case 4:
                Debug.Log("За гранью!");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Earliest time Update may run the next resolve pass; -1 lets it run at once.
    /// </summary>
    float TimeContinueGame = -1;
    /// <summary>
    /// Seconds before a spawned effect is destroyed.
    /// </summary>
    float FXTimeLife = 5;
    /// <summary>
    /// End of the combo window, -1 while no combo runs; the next two hold the tiles counted in it
    /// and the index used for the reward factor.
    /// </summary>
    float TimeCombo = -1;
    int CountDestroyedInCombo = 0;
    int IndexComboMessage = 0;


    /// <summary>
    /// When the window runs out, computes count × tile score × the factor of the last group reached
    /// and logs it, then resets the count: 12 tiles at 10 points with factor 1.5 give 180.
    /// </summary>
    private void EndTimeComboChecking()
    {
        if (TimeCombo < Time.time && TimeCombo != -1)
        {
            var reward = CountDestroyedInCombo * AresBehaviour<Score>.Instance.Tile * AresBehaviour<Score>.Instance.CoefCombinationGroup[IndexComboMessage];
            if (reward > 0)
                Debug.Log("Комбо законченно. Начисляем " + reward);
            else
                Debug.Log("Комбо законченно.");
            TimeCombo = -1;
            CountDestroyedInCombo = 0;
        }
    }

    private void TileDestroyed()
    {
        AresBehaviour<CavePanel>.Instance.UpdateCountTileDetroyed(1);
    }

    /// <summary>
    /// Breaks blockers next to the named cell; does nothing without a board.
    /// </summary>
    private void DestroyBlockerAndBlokerCave(string Name)
    {
        if (arTileCheks == null)
            return;

        var pos = GetIndexexForName(Name);
        SearchAndDestroyBlokers(pos);
    }

    /// <summary>
    /// Parses a "column_row" name into 0-based (x, y): "5_3" gives (4, 2). A name without '_' gives
    /// (0, 0).
    /// </summary>
    private Vector2 GetIndexexForName(string Name)
    {
        Vector2 pos = Vector2.zero;
        for (int i = 0; i < Name.Length; i++)
        {
            if (Name[i] == '_')
            {
                pos.x = (float)Convert.ToDouble(Name.Substring(0, i)) - 1;
                pos.y = (float)Convert.ToDouble(Name.Substring(i + 1, Name.Length - i - 1)) - 1;
                break;
            }
        }
        return pos;
    }

    /// <summary>
    /// Hits the four direct neighbours inside the board, not the diagonals.
    /// </summary>
    private void SearchAndDestroyBlokers(Vector2 pos)
    {
        int x = (int)pos.x;
        int y = (int)pos.y;

        if (x > 0)
        {
            DestroyBlokers(arTileCheks[y][x - 1]);
        }
        if (y > 0)
        {
            DestroyBlokers(arTileCheks[y - 1][x]);
        }
        if (x < arTileCheks[0].Length - 1)
        {
            DestroyBlokers(arTileCheks[y][x + 1]);
        }
        if (y < arTileCheks.Length - 1)
        {
            DestroyBlokers(arTileCheks[y + 1][x]);
        }
    }

    /// <summary>
    /// Damages a blocker tile by one level. Level-one cave and wood blockers, plain Blockers and
    /// Underlay tiles are destroyed with a chance of coins, while level-two and level-three ones
    /// are swapped for the prefab one level lower. A BlockerWall clears the EmptyWalls below it and
    /// is destroyed; with another wall above, CreateEmptyWall removes only its tile object.
    /// </summary>
    public void DestroyBlokers(TileCheck th)
    {
        if (th.Tile != null)
        {
            if (isBlocker(th.TileType.ToString()) || th.TileType == TileType.Blocker || th.TileType == TileType.BlockerWall || th.TileType == TileType.Underlay)
            {
                switch (th.TileType)
                {
                    case TileType.Blocker:
                    case TileType.Underlay:
                    case TileType.BlockerCave:
                    case TileType.BlockerWood:
                        if (th.TileType != TileType.Underlay)
                            SoundManager.StartSound(38);
                        if (th.TileType == TileType.BlockerCave || th.TileType == TileType.BlockerWood)
                            FXActivated(th.TileType, th.Position);
                        DestroyTileIfCorrect(th, AresBehaviour<TileOptions>.Instance.DestroyTileDelay, true, true);
                        CreateCoinsIfCorrect(th);
                        break;
                    case TileType.BlockerCave2:
                        SoundManager.StartSound(38);
                        Destroy(th.Tile);
                        FXActivated(th.TileType, th.Position);
                        th.TileType = TileType.BlockerCave;
                        th.Tile = (GameObject)Instantiate(arTiles[9], th.Position, Quaternion.identity);
                        th.Tile.transform.parent = transform;
                        th.Tile.name = th.Name;
                        break;
                    case TileType.BlockerCave3:
                        SoundManager.StartSound(38);
                        Destroy(th.Tile);
                        FXActivated(th.TileType, th.Position);
                        th.TileType = TileType.BlockerCave2;
                        th.Tile = (GameObject)Instantiate(arTiles[12], th.Position, Quaternion.identity);
                        th.Tile.transform.parent = transform;
                        th.Tile.name = th.Name;
                        break;
                    case TileType.BlockerWood2:
                        SoundManager.StartSound(38);
                        Destroy(th.Tile);
                        FXActivated(th.TileType, th.Position);
                        th.TileType = TileType.BlockerWood;
                        th.Tile = (GameObject)Instantiate(arTiles[14], th.Position, Quaternion.identity);
                        th.Tile.transform.parent = transform;
                        th.Tile.name = th.Name;
                        break;
                    case TileType.BlockerWood3:
                        SoundManager.StartSound(38);
                        Destroy(th.Tile);
                        FXActivated(th.TileType, th.Position);
                        th.TileType = TileType.BlockerWood2;
                        th.Tile = (GameObject)Instantiate(arTiles[15], th.Position, Quaternion.identity);
                        th.Tile.transform.parent = transform;
                        th.Tile.name = th.Name;
                        break;
                    case TileType.BlockerWall:
                        DestroyEmpty(th.GetIndexexForName());
                        FXActivated(th.TileType, th.Position);
                        if (HaveUpBlockerWall(th.GetIndexexForName()))
                        {
                            CreateEmptyWall(th);
                        }
                        else
                        {
                            DestroyTileIfCorrect(th, AresBehaviour<TileOptions>.Instance.DestroyTileDelay, true, true);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Drops a coin with ChanceDropCoins percent odds: Range(1, 101) yields 1 to 100, so a chance
    /// of 30 passes on 30 values. Only cave and wood types drop, read while the cell still holds
    /// its type.
    /// </summary>
    private void CreateCoinsIfCorrect(TileCheck th)
    {
        if (UnityEngine.Random.Range(1, 101) > AresBehaviour<TileOptions>.Instance.ChanceDropCoins)
            return;
        if (th.TileType == TileType.BlockerCave || th.TileType == TileType.BlockerWood)
        {
            AresBehaviour<LocationManager>.Instance.CreateObjAndFly(th.Position, "Coin_bonus1");
        }
    }

    /// <summary>
    /// Destroys the cell's tile object, and with retu true that is all. With false, as UpdateTiles
    /// passes, the cell becomes an EmptyWall tile with no obstacle and no bonus.
    /// </summary>
    private void CreateEmptyWall(TileCheck th, bool retu = true)
    {
        Destroy(th.Tile);
        if (retu)
            return;
        th.TileType = TileType.EmptyWall;
        th.Tile = (GameObject)Instantiate(arTiles[(int)th.TileType], th.Position, Quaternion.identity);
        th.Tile.transform.parent = transform;
        th.Tile.name = th.Name;
        th.Obstacle = null;
        th.BonusType = TileType.None;
    }

    /// <summary>
    /// True when the cell directly above holds a live BlockerWall.
    /// </summary>
    private bool HaveUpBlockerWall(Vector2 pos)
    {
        int x = (int)pos.x;
        int y = (int)pos.y;

        int y2 = y - 1;
        if (y2 > -1 && arTileCheks[y2][x].Tile != null && arTileCheks[y2][x].TileType == TileType.BlockerWall)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Destroys every EmptyWall from this row down in the column at once, without touching adjacent
    /// blockers.
    /// </summary>
    private void DestroyEmpty(Vector2 pos)
    {
        int x = (int)pos.x;
        int y = (int)pos.y;

        for (int iy = y; iy < arTileCheks.Length; iy++)
        {
            if (arTileCheks[iy][x].Tile != null && arTileCheks[iy][x].TileType == TileType.EmptyWall)
            {
                DestroyTileIfCorrect(arTileCheks[iy][x], 0, true, true);
            }
        }
    }

    /// <summary>
    /// Finds a cell by the name of its tile object; cells without a tile are skipped, so a
    /// destroyed tile or a key renamed by FlyKeyActivated gives null.
    /// </summary>
    public TileCheck GetCheckFromName(string nameTile)
    {
        for (int i = 0; i < arTileCheks.Length; i++)
        {
            for (int j = 0; j < arTileCheks[i].Length; j++)
            {
                if (arTileCheks[i][j].Tile != null && arTileCheks[i][j].Tile.name == nameTile)
                {
                    return arTileCheks[i][j];
                }
            }
        }
        return null;
    }
}
