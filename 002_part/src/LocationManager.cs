/*
 * Loads, builds, saves and runs one grid level. Level data is read from a per-player save file, or
 * from StreamingAssets if that fails. Each saved entry is cloned from a hidden prefab template
 * under Location. Init then turns children whose names start with Road into walkable roads and
 * attaches the obstacle objects that sit on the same cells. Roads are walked outward from the
 * single entrance and stored in lstAllRoadsLocation in both directions; four direction arrows
 * later offer them to the hero. Keys, doors and the Task quest counter feed back into those roads:
 * when the last key of a colour or the last quest goal is taken, the camera moves to the matching
 * door or global obstacle, its animation plays, and the cell's Obstacle is cleared so the cell
 * becomes passable. Load clears the previous level and must run before Init builds the roads.
 */
using System.Linq;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Other code, and this class's own methods, reach the single instance through
/// AresBehaviour&lt;LocationManager&gt;.Instance. Its state is the current level's objects, its
/// roads, its arrows and its quest counters.
/// </summary>
public class LocationManager : AresBehaviour<LocationManager>
{
    // название проекта
    public const string ProjectName = "Caves and Castles. Underworld";

    // все объекты необходимые для загрузки локаций
    [HideInInspector]
    public GameObject RoadCheckInst, UnderlayInst;

    // имя текущей локации: 0-фоновой, 1- первой и тд
    public string NumLocation
    {
        get { return numLocation; }
        set
        {
            // Assigning the name also pushes it to CavePanel, so the assignment in Load refreshes
            // the displayed level name.
            numLocation = value;
            // обновляем имя пещеры
            AresBehaviour<CavePanel>.Instance.UpdateLevelName(numLocation);
        }
    }

    public int CurCountSteps { get; set; }
    /// <summary>
    /// SaveToFile writes this as the level's step count. Load does not assign it back; it passes
    /// the file's CountSteps to PlayerManager instead.
    /// </summary>
    public int MaxCountSteps { get; set; }

    /// <summary>
    /// Holds hidden, inactive template copies, built once by Init from four Resources folders.
    /// GetCurrentObjects and GetModel search them by name, and InitCheck clones them.
    /// </summary>
    public List<InstObject> instObjects;

    // список имен рабочих элементов
    [HideInInspector]
    public List<string> lstActive, lstCave, lstFree, lstCave2;
    [HideInInspector]
    public Transform Location;
    [HideInInspector]
    public Transform InstObjectsParent;
    /// <summary>
    /// Stays null until LstLocationNames is first read; after that the sorted list is cached and
    /// not rebuilt.
    /// </summary>
    List<string> lstLocationNames;
    /// <summary>
    /// Backs EntrancePosition. Clear and Init reset it to null, and Init sets it from the first
    /// entrance object it finds.
    /// </summary>
    public Vector3? entrancePosition;
    public Vector3? EntrancePosition { get { return entrancePosition; } private set { entrancePosition = value; } }
    /// <summary>
    /// While this is true, Load does not pass the file's step count to PlayerManager.
    /// </summary>
    public bool HeroInCurLocation;
    /// <summary>
    /// DoorActivated sets this before the camera move starts, and DoorActivatedCallBack reads it
    /// only after the move ends. The callback therefore uses whichever door name was set last.
    /// </summary>
    string DoorName;
    List<GameObject> lstObstacleLocation;
    /// <summary>
    /// Init rebuilds this list for each level, and KeyActivated removes collected keys and
    /// destroyed entries from it.
    /// </summary>
    public List<GameObject> LstObstacleLocation { get { return lstObstacleLocation; } private set { lstObstacleLocation = value; } }
    /// <summary>
    /// When this has a value, Init starts the hero at the Sectret_entrance1 object at exactly this
    /// position instead of the regular entrance.
    /// </summary>
    public Vector3? SecretEntrance;    

    /// <summary>
    /// Returns true if any non-null entry in LocationOptions.RespawnObjects has exactly this name.
    /// </summary>
    internal bool isRespawnObjects(string bonusName)
    {
        for (int i = 0; i < AresBehaviour<LocationOptions>.Instance.RespawnObjects.Length; i++)
        {
            if (AresBehaviour<LocationOptions>.Instance.RespawnObjects[i] != null
                && AresBehaviour<LocationOptions>.Instance.RespawnObjects[i].name == bonusName)
                return true;
        }

        return false;
    }

    // список имен уровней из папки со StreamingAssets
    public List<string> LstLocationNames
    {
        // The list is built on first access, in level order, by UpdateLocationsNames. The
        // 8-character prefix is then stripped from each entry, which matches the "Location" prefix
        // that Load puts before NumLocation. For example, Location12_3.dat becomes 12_3.
        get
        {
            if (lstLocationNames == null)
            {
                lstLocationNames = new List<string>();
                // заполняем имена уровней из StreamingAssets
                UpdateLocationsNames();


                for (int i = 0; i < lstLocationNames.Count; i++)
                {
                    // After this loop the entries have the same form as NumLocation, which lets
                    // GetNameNextLocation compare the two directly.
                    lstLocationNames[i] = lstLocationNames[i].Substring(8, lstLocationNames[i].Length - 8);
                }
            }
            return lstLocationNames;
        }
    }

    // заполнение списка имен уровней из папки
    void UpdateLocationsNames()
    {
        DirectoryInfo dir = new DirectoryInfo(AresBehaviour<LocationManager>.Instance.GetPathBaseLocation());
        // The pattern matches any file name ending in dat. Each name must be longer than 12
        // characters, or the Substring calls below throw.
        FileInfo[] info = dir.GetFiles("*dat");

        foreach (FileInfo f in info)
        {
            // Removes the last four characters, that is ".dat", but keeps the prefix. The prefix
            // is stripped again below whenever names are compared.
            string tempName = f.Name.Substring(0, f.Name.Length - 4);

            string tempNameCompare = tempName.Substring(8, tempName.Length - 8);

            int convNumberLoc = 0;
            int convNumPart = -1;

            // Parsing starts from location 0 and part -1. A name without an underscore therefore
            // keeps part -1 and sorts before that location's numbered parts.
            ConvertNameFile(tempNameCompare, ref convNumberLoc, ref convNumPart);

            bool LocationAdded = false;

            // This is an insertion sort by location number, then part number. With 12_1 and 13
            // already in the list, 12 is inserted before 12_1 because its part, -1, is lower.
            for (int i = 0; i < lstLocationNames.Count; i++)
            {
                int convNumberCompareLoc = 0;
                int convNumberComparePart = -1;

                ConvertNameFile(lstLocationNames[i].Substring(8, lstLocationNames[i].Length - 8), ref convNumberCompareLoc, ref convNumberComparePart);

                // An equal key does not insert here, so a file whose key equals an existing entry
                // goes after it.
                if (convNumberCompareLoc > convNumberLoc)
                {
                    lstLocationNames.Insert(i, tempName);
                    LocationAdded = true;
                    break;
                }
                else if (convNumberCompareLoc == convNumberLoc)
                {
                    if (convNumberComparePart > convNumPart)
                    {
                        lstLocationNames.Insert(i, tempName);
                        LocationAdded = true;
                        break;
                    }
                }
            }

            // No existing entry sorted after this name, so it belongs at the end.
            if (!LocationAdded)
                lstLocationNames.Add(tempName);
        }
    }

    /// <summary>
    /// Characters before the first underscore form the location number and the rest form the part,
    /// with any further underscores dropped. For example, "7_2" gives 7 and 2, while "7" sets only
    /// the location to 7. Convert.ToInt16 throws on text that is not a number or is outside the
    /// 16-bit range. The catch only logs, so the ref values keep whatever was assigned before the
    /// failure.
    /// </summary>
    void ConvertNameFile(string tempName, ref int numberLoc, ref int numPart)
    {

        try
        {
            if (tempName.Contains("_"))
            {
                string numberLocConv = string.Empty;
                string numPartConv = string.Empty;
                bool StartPart = false;

                for (int i = 0; i < tempName.Length; i++)
                {
                    if (tempName[i] == '_')
                    {
                        StartPart = true;
                        continue;
                    }

                    if (!StartPart)
                        numberLocConv += tempName[i];
                    else
                        numPartConv += tempName[i];
                }

                numberLoc = Convert.ToInt16(numberLocConv);
                numPart = Convert.ToInt16(numPartConv);
            }
            else
            {
                numberLoc = Convert.ToInt16(tempName);
            }
        }
        catch
        {
            Debug.Log(tempName + "!" + numberLoc + "!" + numPart);
        }
    }

    /// <summary>
    /// Looks up NumLocation in the sorted name list and returns the entry after it. Returns null
    /// when NumLocation is last or not in the list.
    /// </summary>
    public string GetNameNextLocation()
    {
        for (int i = 0; i < LstLocationNames.Count; i++)
        {
            if (LstLocationNames[i] == NumLocation)
            {
                if (i + 1 < LstLocationNames.Count)
                    return LstLocationNames[i + 1];
                else
                    break;
            }
        }
        return null;
    }

    /// <summary>
    /// Очистка от предыдущей локации
    /// </summary>
    public void Clear()
    {
        // Resets the hero's queued road and the road lists before the objects go, so nothing can
        // keep walking roads of the old level.
        AresBehaviour<HeroController>.Instance.UpdateRoadInFuture(null);
        lstAllRoadsLocation.Clear();
        lstRoad.Clear();
        EntrancePosition = null;

        // Takes a copy of the children first and then destroys them from that copy, so the child
        // indexes used for the walk are read before any Destroy call.
        List<GameObject> lstChild = new List<GameObject>();
        for (int i = 0; i < Location.childCount; i++)
            lstChild.Add(Location.GetChild(i).gameObject);

        for (int i = 0; i < lstChild.Count; i++)
            Destroy(lstChild[i]);

        AresBehaviour<HeroController>.Instance.UpdateAnimation("is_running");
    }

    /// <summary>
    /// Путь к папке StreamingAssets
    /// </summary>
    public string GetPathBaseLocation()
    {
        // Read-only level files named Location<N>.dat are in this folder. Load falls back to them,
        // and UpdateLocationsNames lists them.
        return Application.streamingAssetsPath + "/Locations/";
    }

    /// <summary>
    /// Путь к папке с загружаемыми локациями
    /// </summary>
    public string GetPathSaveLocation()
    {
        // Per-user application data folder, created if it is missing. Callers add the player's own
        // subfolder and file name.
        string pathDocs = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DalvetraEntertainment/Bribefen/Caves and Castles. Underworld/Save/");
        if (!System.IO.Directory.Exists(pathDocs))
            System.IO.Directory.CreateDirectory(pathDocs);

        return pathDocs;
    }

    internal void UpdateLocation(string nameLocation, Vector3? secret = null)
    {
        // The old level is cleared before Loader is asked to set up the named level and the
        // optional secret entrance.
        Clear();
        AresBehaviour<Loader>.Instance.InitPlayerData(nameLocation, secret, false, false);
    }

    /// <summary>
    /// Writes every child of Location to the player's save file for NumLocation. Each entry holds
    /// the object's name, transform, tint, sprite variant and match-3 or location data, and the
    /// file also holds MaxCountSteps and the current Task list.
    /// </summary>
    public void SaveToFile()
    {
        List<CheckEntity> lstCheckEntity = new List<CheckEntity>();

        // сохраняем информацию об объектах на игровом поле
        for (int i = 0; i < AresBehaviour<LocationManager>.Instance.Location.childCount; i++)
        {
            GameObject model = AresBehaviour<LocationManager>.Instance.Location.GetChild(i).gameObject;
            // Objects with a Pokemon component are never saved. GlobalObstacle is dropped only
            // after Task was set to null, which happens when the quest is complete, so a finished
            // gate does not come back on reload.
            if ((model.name == "GlobalObstacle" && Task == null) || model.GetComponent<Pokemon>() != null)
                continue;

            Transform modelChild = model.transform.Find("spr");

            Color currentColor = Color.white;
            // texCount stays -1 unless a ChangeTexture sprite matches the one shown. InitCheck
            // treats -1 as "leave the default sprite".
            int texCount = -1;

            if (modelChild != null)
            {
                SpriteRenderer sprV = modelChild.GetComponent<SpriteRenderer>();
                currentColor = sprV.color;

                if (modelChild.GetComponent<ChangeTexture>() != null)
                {
                    string sprCurrentName = sprV.sprite.name;
                    ChangeTexture thisCTC = modelChild.GetComponent<ChangeTexture>();
                    // Finds the variant index by comparing sprite names. The first non-null entry
                    // with the same name as the displayed sprite wins.
                    for (int j = 0; j < thisCTC.arSprites.Length; j++)
                    {
                        if (thisCTC.arSprites[j] == null)
                            continue;

                        if (thisCTC.arSprites[j].name == sprCurrentName)
                        {
                            texCount = j;
                            break;
                        }
                    }
                }
            }


            // Defaults for objects that are not match-3 doors or level links. The same -1 and
            // empty values come back through Load and InitCheck.
            int NumberKey = -1;
            string LocationCount = string.Empty;
            int CountPointForFinish = -1;
            if (model.GetComponent<Match3Activated>() != null)
            {
                Match3Activated m = model.GetComponent<Match3Activated>();

                NumberKey = m.NumberMatch3Location;
                CountPointForFinish = m.CountPointForFinish;
            }

            if (model.GetComponent<LocationActivated>() != null)
            {
                LocationCount = model.GetComponent<LocationActivated>().NumberLocation;
            }

            lstCheckEntity.Add(new CheckEntity(model.name, model.transform.position, model.transform.localScale, model.transform.localEulerAngles, currentColor, texCount, NumberKey, LocationCount, CountPointForFinish));
        }

        // сохраняем информацию о кол. необходимых шагов 
        LocationEntity thisLocEn = new LocationEntity(lstCheckEntity, MaxCountSteps,Task);

        BinaryFormatter bin = new BinaryFormatter();
        // The same path Load tries first: save folder, player name, slash, then player name
        // followed by the location name and .dat.
        string path = AresBehaviour<LocationManager>.Instance.GetPathSaveLocation() + AresBehaviour<PlayerManager>.Instance.PlayerData.PlayerName + "/" 
            + AresBehaviour<PlayerManager>.Instance.PlayerData.PlayerName + AresBehaviour<LocationManager>.Instance.NumLocation + ".dat";

        // FileMode.Create replaces any earlier save of this level.
        using (Stream s = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
        {
            bin.Serialize(s, thisLocEn);
        }
    }

    /// <summary>
    /// Handles a collected coloured key at pos. Only when no other key of that colour is left in
    /// the level does it open the matching door.
    /// </summary>
    public void KeyActivated(string keyName, Vector3 pos)
    {
        switch (keyName)
        {
            case ("KeyBlue"):
            case ("KeyGreen"):
            case ("KeyRed"):
                // First pass: drop destroyed entries, which compare equal to null in Unity, and
                // remove the one key at the collected position.
                for (int i = 0; i < lstObstacleLocation.Count; i++)
                {
                    if (lstObstacleLocation[i] == null)
                    {
                        // Removing an entry shifts the rest down one place, so the index steps
                        // back so that no entry is skipped.
                        lstObstacleLocation.Remove(lstObstacleLocation[i]);
                        i--;
                    }
                    else if (lstObstacleLocation[i].name == keyName)
                    {
                        // A key of the same colour at another position stays in the list, because
                        // it has not been collected yet.
                        if (lstObstacleLocation[i].transform.position != pos)
                            continue;

                        lstObstacleLocation.Remove(lstObstacleLocation[i]);
                        break;
                    }
                }

                // Second pass: if any key with this name is still present, the door stays closed
                // for now.
                for (int i = 0; i < lstObstacleLocation.Count; i++)
                {
                    if (lstObstacleLocation[i] == null)
                    { 
                        lstObstacleLocation.Remove(lstObstacleLocation[i]);
                        i--;
                    }
                    else if (lstObstacleLocation[i].name == keyName)
                        return;
                }

                DoorActivated(keyName);
                break;
        }
    }

    /// <summary>
    /// Finds the first road cell holding the GlobalObstacle, plays a sound and moves the camera
    /// there. The opening itself runs in the callback after the camera arrives.
    /// </summary>
    void GlobalObstacleActivated()
    {
        // Vector3.zero serves as "not found yet". The outer loop stops once a position is stored.
        // If no cell matches, the camera target stays at zero.
        Vector3 targetPosition = Vector3.zero;

        for (int i = 0; i < lstAllRoadsLocation.Count; i++)
        {
            if (targetPosition != Vector3.zero)
                break;

            for (int j = 0; j < lstAllRoadsLocation[i].Count; j++)
            {
                if (lstAllRoadsLocation[i][j].Obstacle != null && lstAllRoadsLocation[i][j].Obstacle.name == "GlobalObstacle")
                {
                    if (targetPosition == Vector3.zero)
                        targetPosition = lstAllRoadsLocation[i][j].Obstacle.transform.position;

                    break;
                }
            }
        }

        SoundManager.StartSound(34, false, SoundManager.SoundType.GameEvent, 1.2f);
        StartCoroutine(CameraOrderDelay(targetPosition, 1f, GlobalObstacleActivatedCallBack));
    }

    void DoorActivated(string keyName)
    {
       
        // Maps the key name to its door name. Any other key name leaves DoorName empty, so no road
        // cell matches.
        DoorName = string.Empty;
        switch (keyName)
        {
            case ("KeyBlue"):
                DoorName = "DoorBlue";
                break;
            case ("KeyGreen"):
                DoorName = "DoorGreen";
                break;
            case ("KeyRed"):
                DoorName = "DoorRed";
                break;
        }
        Vector3 targetPosition = Vector3.zero;

        for (int i = 0; i < lstAllRoadsLocation.Count; i++)
        {            
            if (targetPosition != Vector3.zero)
                break;
            
            for (int j = 0; j < lstAllRoadsLocation[i].Count; j++)
            {
                if (lstAllRoadsLocation[i][j].Obstacle != null && lstAllRoadsLocation[i][j].Obstacle.name == DoorName)
                {
                    if (targetPosition == Vector3.zero)
                        targetPosition = lstAllRoadsLocation[i][j].Obstacle.transform.position;

                    break;
                }
            }
        }

        // The opening animation runs only from the callback, after the camera has moved to the
        // door.
        StartCoroutine(CameraOrderDelay(targetPosition, 1f, DoorActivatedCallBack));
    }

    /// <summary>
    /// The hero is stopped 0.5 seconds after the call, and the camera move starts after a further
    /// delay. With delay 1 that is 1.5 seconds in total. stopRun is passed to the camera's Init.
    /// </summary>
    IEnumerator CameraOrderDelay (Vector3 targetPosition, float delay, MoveControler.Stop stopRun = null)
    {
        yield return new WaitForSeconds(0.5f);
        AresBehaviour<HeroController>.Instance.StopRun = true;
        yield return new WaitForSeconds(delay);
        AresBehaviour<CameraControler>.Instance.Init(DirectionType.Target, targetPosition, false, true, stopRun, 1f);
    }

    void DoorActivatedCallBack()
    {
        // Uses the DoorName field because the callback delegate takes no arguments.
        StartCoroutine(DoorActivatedCallBackRoutine(DoorName));
    }

    void GlobalObstacleActivatedCallBack()
    {
        StartCoroutine(GlobalActivatedRoutine());
    }

    /// <summary>
    /// Opens every GlobalObstacle on the roads, waits for the animation, then gives camera control
    /// back and sends the camera to the hero, with HeroRun as its callback.
    /// </summary>
    IEnumerator GlobalActivatedRoutine()
    {
        for (int i = 0; i < lstAllRoadsLocation.Count; i++)
        {
            for (int j = 0; j < lstAllRoadsLocation[i].Count; j++)
            {
                if (lstAllRoadsLocation[i][j].Obstacle != null && lstAllRoadsLocation[i][j].Obstacle.name == "GlobalObstacle")
                {
                    lstAllRoadsLocation[i][j].Obstacle.GetComponent<Animator>().SetTrigger("Door1_trigger");
                    // Removes the quest effect child. This needs a Door1_center child with an
                    // FX_DoorQuest child, or Find returns null and the call throws.
                    Destroy(lstAllRoadsLocation[i][j].Obstacle.transform.Find("Door1_center").Find("FX_DoorQuest").gameObject);
                    // The forward and reversed copies of a road share the same RoadCheckEntity
                    // objects. Once the obstacle is cleared here, the later visits see null and
                    // skip this cell, and GetObstacle then treats it as open.
                    lstAllRoadsLocation[i][j].Obstacle = null;
                }
            }
        }
        yield return new WaitForSeconds(1.5f);
        AresBehaviour<CameraControler>.Instance.NotTouch = false;
        AresBehaviour<CameraControler>.Instance.Init(DirectionType.Center, AresBehaviour<HeroController>.Instance.transform.position, false, false, HeroRun, 2.5f);
    }

    /// <summary>
    /// Opens every road cell whose obstacle has targetName, then waits and gives the camera back to
    /// the player, like GlobalActivatedRoutine.
    /// </summary>
    IEnumerator DoorActivatedCallBackRoutine(string targetName)
    {
        for (int i = 0; i < lstAllRoadsLocation.Count; i++)
        {
            for (int j = 0; j < lstAllRoadsLocation[i].Count; j++)
            {
                if (lstAllRoadsLocation[i][j].Obstacle != null && lstAllRoadsLocation[i][j].Obstacle.name == targetName)
                {
                    lstAllRoadsLocation[i][j].Obstacle.GetComponent<Animator>().SetTrigger("Door1_trigger");
                    lstAllRoadsLocation[i][j].Obstacle = null;
                    // Counts once per opened door cell, because clearing Obstacle keeps the
                    // reversed copy of the road from matching the same cell again.
                    UpdateTask("DoorQuets");
                }
            }
        }

        yield return new WaitForSeconds(1.5f);
        AresBehaviour<CameraControler>.Instance.NotTouch = false;
        AresBehaviour<CameraControler>.Instance.Init(DirectionType.Target, AresBehaviour<HeroController>.Instance.transform.position, false, false, HeroRun, 2.5f);
    }

    /// <summary>
    /// Camera callback that lets the hero move again after a scripted camera move.
    /// </summary>
    void HeroRun()
    {
        AresBehaviour<HeroController>.Instance.StopRun = false;
    }

    /// <summary>
    /// Loads the named level, then builds the obstacle list, the entrance and all roads, and
    /// finally sets up the quest. Each stage depends on the one before it.
    /// </summary>
    public void Init(string numberLocation)
    {
        if (LocationEditor.Instance != null)
            LocationEditor.Instance.Init();

        // Templates are built only on the first call. Later levels reuse the same instObjects.
        if (instObjects == null)
        {      
            instObjects = new List<InstObject>();
            InitInstObjects(10, "DownElement");
            InitInstObjects(11, "UpElement");
            InitInstObjects(12, "FreeElement");
            InitInstObjects(11, "UpElement2");
        }

        // Load clears the previous level and instantiates the new one under Location. Everything
        // below reads those new children.
        Load(numberLocation);
                
        EntrancePosition = null;
        LstObstacleLocation = new List<GameObject>();
        for (int i = 0; i < Location.childCount; i++)
        {
            Transform item = Location.GetChild(i);

            // Every name starting with Road counts as a road cell. Names with no case here are
            // ignored.
            switch (item.name.StartsWith("Road") ? "Road" : item.name)
            {
                case ("Underlay"):
                case ("BlockerCave"):
                case ("BlockerCave2"):
                case ("BlockerCave3"):
                case ("BlockerWood"):
                case ("BlockerWood2"):
                case ("BlockerWood3"):
                case ("DoorQuets"):
                case ("DoorQuetsWater"):
                case ("Coin_bonus1"):
                case ("Chisel_bonus1"):
                case ("Stairs"):
                case ("Turns_bonus1"):
                case ("Sectret_entrance1"):
                case ("Debry1"):
                case ("DoorBlue"):
                case ("DoorGreen"):
                case ("DoorRed"):
                case ("GlobalObstacle"):
                case ("KeyBlue"):
                case ("KeyGreen"):
                case ("KeyRed"):
                case ("Pokemon"):
                case ("BabyBird"):
                case ("Dragon2"):
                case ("Driada"):
                case ("GreenBee"):
                case ("RedDragon"):
                case ("Tom_cat1"):
                case ("Tom_cat2"):
                case ("TreasureСhest"):
                    // заполняем список препятствий
                    LstObstacleLocation.Add(item.gameObject);
                    break;
                case ("Road"):
                    // заполняем список дорог без препятствий
                    lstRoad.Add(new RoadCheckEntity(item.position, null));
                    break;
                case ("EntranceDown"):
                case ("EntranceLeft"):
                case ("EntranceRight"):
                    // A level must contain exactly one regular entrance. A second one logs an
                    // error and aborts Init before any roads are built.
                    if (!EntrancePosition.HasValue)
                        EntrancePosition = item.transform.position;
                    else
                    {
                        Debug.LogError("Обнаружена лишняя точка входа персонажа. Удалите лишнюю " + EntrancePosition + "!" + item.transform.position);
                        return;
                    }
                    break;
                case ("ExitLeft"):
                case ("ExitRight"):
                    break;
            }
        }

        // The secret entrance search runs when the level has no regular entrance, or when a secret
        // entrance was requested.
        if (!EntrancePosition.HasValue || SecretEntrance.HasValue){            
            // получаем координаты входа
            for (int i = 0; i < LstObstacleLocation.Count; i++)
            {
                if (LstObstacleLocation[i].name == "Sectret_entrance1")
                {
                    // With a requested position, only the Sectret_entrance1 at that exact position
                    // is accepted. If none matches, the regular entrance is kept.
                    if (SecretEntrance.HasValue && SecretEntrance != LstObstacleLocation[i].transform.position)
                        continue;
                    
                    EntrancePosition = LstObstacleLocation[i].transform.position;
                    break;
                }
            }
        }

        // Without an entrance there is no start cell for building roads, so Init stops here and
        // the roads stay empty.
        if (!EntrancePosition.HasValue)
        {
            Debug.LogError(numberLocation);
            Debug.LogError("Не найдена ни одна точка входа " + numberLocation);
            return;
        }
        
        // обновляем список дорог
        for (int i = 0; i < LstObstacleLocation.Count; i++)
        {
            // ищем все препятствия, которые относятся к дорогам
            for (int j = 0; j < lstRoad.Count; j++)
            {
                // сравнение по х
                if (lstRoad[j].Position.x == LstObstacleLocation[i].transform.position.x)
                {
                    // сравнение по у
                    if (lstRoad[j].Position.y == LstObstacleLocation[i].transform.position.y)
                    {
                        // заполняем препятствия для проверки на них

                        // есть или нет препятствие на клетке
                        lstRoad[j].Obstacle = LstObstacleLocation[i];

                        // Quest doors copy their match-3 number onto the road cell, so road code
                        // can read it without looking up the component.
                        switch (LstObstacleLocation[i].name)
                        {
                            case ("DoorQuets"):
                            case ("DoorQuetsWater"):
                                lstRoad[j].NumberMatch3Location = LstObstacleLocation[i].GetComponent<Match3Activated>().NumberMatch3Location;
                                break;
                            default:
                                break;
                        }
                        // An obstacle attaches only to the first road cell at its x and y. A
                        // second obstacle on the same cell replaces the first in Obstacle.
                        break;
                    }
                }
            }
        }

        // начальная точка
        RoadCheckEntity startCheckPoint = null;
        // Finds the road cell under the entrance by exact x and y. This cell is where all road
        // walking starts.
        for (int i = 0; i < lstRoad.Count; i++)
        {
            if (lstRoad[i].Position.x == EntrancePosition.Value.x)
            {
                if (lstRoad[i].Position.y == EntrancePosition.Value.y)
                {
                    startCheckPoint = lstRoad[i];
                    break;
                }
            }
        }        

        // создаем сами дороги
        List<RoadCheckEntity> lstRoadFolk = new List<RoadCheckEntity>();
        // A work list of fork cells. Items are added while the loop below runs, so the loop keeps
        // going until no new fork has been queued.
        List<RoadCheckEntity> lstAllForkRoadInCurrentStep = new List<RoadCheckEntity>();

        lstAllForkRoadInCurrentStep.Add(startCheckPoint);

        int breakCounter = 0;

        // breakCounter starts at 0 and is checked here as an upper limit on this loop.
        for (int k = 0; k < lstAllForkRoadInCurrentStep.Count; k++)
        {
            if (breakCounter > 10000)
            {
                Debug.LogError("break");
                break;
            }

            RoadCheckEntity loopStartCheckPoint = lstAllForkRoadInCurrentStep[k];

            // One road is tried per neighbouring road cell. A cell with three neighbours gets
            // three GetCurrentRoad calls, and each call returns a road not yet recorded.
            int countRoad = GetCountRoads(lstRoad, loopStartCheckPoint);

            for (int j = 0; j < countRoad; j++)
            {
                List<RoadCheckEntity> curRoad = GetCurrentRoad(lstRoad, loopStartCheckPoint);
                // A result of just the start cell means every branch from here is already
                // recorded, so nothing is stored or queued.
                if (curRoad.Count == 1)
                    continue;

                // Each road is kept in both directions, for example [A,B,C] and [C,B,A].
                // CreatePathArrowsAndUpdateDirectRoads can then find it from either end by looking
                // at element 0.
                if (!lstAllRoadsLocation.Contains(curRoad))
                {                   
                    lstAllRoadsLocation.Add(curRoad);
                    List<RoadCheckEntity> copyCurRoad = new List<RoadCheckEntity>(curRoad);
                    copyCurRoad.Reverse();
                    lstAllRoadsLocation.Add(copyCurRoad);                    
                }

                // A road that ended at a fork queues that fork, so that the other branches from it
                // are walked later.
                if (curRoad[curRoad.Count - 1].IsRoadFolk)
                {
                    if (!lstRoadFolk.Contains(curRoad[curRoad.Count - 1]))
                        lstAllForkRoadInCurrentStep.Add(curRoad[curRoad.Count - 1]);
                }
            }
        }

        // зацикливаем одиночные обьекты на проезд 1 2 3 1 2 3
        int curLength = lstAllRoadsLocation.Count;
        // Only roads that existed before this loop are checked. When a road's first and last cells
        // are neighbours, the first cell is appended so the road closes a loop. For example, cells
        // 1 2 3 with 3 next to 1 become 1 2 3 1.
        for (int i = 0; i < curLength; i++)
        {
            Vector3 firstPos = lstAllRoadsLocation[i][0].Position;
            Vector3 lastPos = lstAllRoadsLocation[i][lstAllRoadsLocation[i].Count - 1].Position;
            Vector3 dir = firstPos - lastPos;
            if (dir == Vector3.right || dir == Vector3.left || dir == Vector3.up || dir == Vector3.down)
                lstAllRoadsLocation[i].Add(lstAllRoadsLocation[i][0]);
        }

        // The flat cell list is replaced by the first road walked from the entrance.
        // lstAllRoadsLocation is empty here if no road with more than one cell was found.
        lstRoad = lstAllRoadsLocation[0];

        TaskInit();
    }

    /// <summary>
    /// p1 is expected to be the top-left corner and p2 the bottom-right. The area is widened by one
    /// unit on each side, and the test is strict. For example, p1=(0,5) and p2=(4,1) cover x in
    /// (-1,5) and y in (0,6). Only coin and chisel bonuses are shown or hidden.
    /// </summary>
    internal void UpdateVisibleObstacles(bool vis, Vector3 p1, Vector3 p2)
    {
        Rect OurRect = new Rect();
        OurRect.xMin = p1.x - 1;
        OurRect.xMax = p2.x + 1;
        OurRect.yMin = p2.y - 1;
        OurRect.yMax = p1.y + 1;

        for (int i = 0; i < LstObstacleLocation.Count; i++)
        {
            if (LstObstacleLocation[i] == null)
                continue;

            Vector3 objPos = LstObstacleLocation[i].transform.position;
            if (objPos.x > OurRect.xMin && objPos.x < OurRect.xMax && objPos.y > OurRect.yMin && objPos.y < OurRect.yMax)
            {
                switch (AresBehaviour<LocationManager>.Instance.LstObstacleLocation[i].name)
                {
                    case ("Coin_bonus1"):
                    case ("Chisel_bonus1"):
                        LstObstacleLocation[i].SetActive(vis);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Quest counters for the current level, keyed by goal name. UpdateTask decreases them, and the
    /// list is set to null once every counter is at or below zero.
    /// </summary>
    public List<GlobalTask> Task = new List<GlobalTask>();

    /// <summary>
    /// Builds the default goal list used when a level file has none. Every counter is -1, so no
    /// goal blocks completion until a level sets a positive value.
    /// </summary>
    public List<GlobalTask> CreateBaseTask()
    {
        List<GlobalTask> temp = new List<GlobalTask>();

        temp.Add(new GlobalTask("BlockerCave", -1));
        temp.Add(new GlobalTask("Debry1", -1));
        temp.Add(new GlobalTask("DoorQuets", -1));

        temp.Add(new GlobalTask(TileType.Blue.ToString(), -1));
        temp.Add(new GlobalTask(TileType.Green.ToString(), -1));
        temp.Add(new GlobalTask(TileType.Orange.ToString(), -1));
        temp.Add(new GlobalTask(TileType.Red.ToString(), -1));
        temp.Add(new GlobalTask(TileType.Violet.ToString(), -1));
        temp.Add(new GlobalTask(TileType.Yellow.ToString(), -1));
        temp.Add(new GlobalTask(TileType.Underlay.ToString(), -1));

        temp.Add(new GlobalTask("Skill", -1));
        temp.Add(new GlobalTask("Pokemon", -1));
        temp.Add(new GlobalTask(TileType.Key.ToString(), -1));
        temp.Add(new GlobalTask("Bonus", -1));

        temp.Add(new GlobalTask("Chest", -1));

        return temp;
    }

    bool globalTaskActive;
    public bool GlobalTaskActive { get { return globalTaskActive; } private set { globalTaskActive = value; } }

    /// <summary>
    /// The quest counts as active only when CavePanel accepts the Task list. Without that,
    /// UpdateTask ignores every event for this level.
    /// </summary>
    void TaskInit()
    {
        GlobalTaskActive = false;

        AresBehaviour<CavePanel>.Instance.InitQuestCave();
        
        // The second argument is true only here, during setup. UpdateTask passes false.
        if (AresBehaviour<CavePanel>.Instance.UpdateQuestСave(Task,true))
        {
            GlobalTaskActive = true;

            
            AresBehaviour<CavePanel>.Instance.ShowQuestСaveArrow(new Vector3(-14,0,0), 1.6f, 2.3f);

            bool globalObject = false;
            // найти обьект с глобал обстаклом и засетить его на кол-во выполненых квестов и задачи  
            for (int i = 0; i < lstAllRoadsLocation.Count; i++)
            {
               
                for (int j = 0; j < lstAllRoadsLocation[i].Count; j++)
                {
                    if (lstAllRoadsLocation[i][j].Obstacle != null && lstAllRoadsLocation[i][j].Obstacle.name == "GlobalObstacle")
                    {
                        globalObject = true;
                        break;
                    }
                }
            }
            // An active quest without a GlobalObstacle on any road can never open a gate, so this
            // is logged as a level error.
            if (!globalObject)
            {
                Debug.LogError("нету ни одного GlobalObstacle. Исправь.");
            }
        }
    }

    /// <summary>
    /// Spawns a copy of the named template at position and sends it flying to the matching resource
    /// counter on screen. This happens only for Coin_bonus1 and Chisel_bonus1.
    /// </summary>
    public void CreateObjAndFly(Vector3 position, string Name)
    {
        GameObject model = Instantiate(GetModel(Name), position, Quaternion.identity) as GameObject;
        model.SetActive(true);
        var ch = model.transform.Find("Shadow");
        if (ch != null)
            Destroy(ch.gameObject);

        Vector3 endPos = Vector3.zero;

        
        if (Name == "Coin_bonus1")
        {
            SoundManager.StartSound(19, false, SoundManager.SoundType.GameEvent, 0);
            // The counter's screen position is converted to a world point at the bonus's own
            // depth. A fixed offset is then added to the target.
            endPos = AresBehaviour<FXCamera>.Instance.GetScreenPosition(AresBehaviour<CommonElement>.Instance.Count_Money.position);
            endPos = Camera.main.ScreenToWorldPoint(endPos);
            endPos.z = position.z;
            endPos += new Vector3(-1.5f, -0.8f, 0);
            // The model is about to be parented to the main camera, so the target is made relative
            // to the camera's position.
            endPos -= Camera.main.transform.position;
            
            model.transform.parent = Camera.main.transform;

            // FlyKey gets the camera-relative target, the coin speed from TileOptions, and the
            // money type and amount from LocationOptions.
            model.AddComponent<FlyKey>().Init(endPos, AresBehaviour<TileOptions>.Instance.SpeedCoins, false, AresBehaviour<CommonElement>.Instance.ResourceOperation, true, ResourceType.Money, AresBehaviour<LocationOptions>.Instance.CoinsCount, null, true, true);
        }
        else if (Name == "Chisel_bonus1")
        {
            SoundManager.StartSound(19, false, SoundManager.SoundType.GameEvent, 0);
            // The chisel template has a second shadow child. Find must succeed here, or accessing
            // gameObject throws.
            Destroy(model.transform.Find("Shadow 1").gameObject);
            endPos = AresBehaviour<FXCamera>.Instance.GetScreenPosition(AresBehaviour<CommonElement>.Instance.Count_Essence.position);
            endPos = Camera.main.ScreenToWorldPoint(endPos);
            endPos.z = position.z;
            endPos += new Vector3(-1.5f, -0.8f, 0);
            endPos -= Camera.main.transform.position;
            
            model.transform.parent = Camera.main.transform;

            model.AddComponent<FlyKey>().Init(endPos, AresBehaviour<TileOptions>.Instance.SpeedCoins, false, AresBehaviour<CommonElement>.Instance.ResourceOperation, true, ResourceType.Esence, AresBehaviour<LocationOptions>.Instance.EssenceCount, null, true, true);
        }

    }

    /// <summary>
    /// Creates an inactive template for every prefab in a Resources folder under Location, puts it
    /// on the given render layer and records the prefab names in the list for that folder.
    /// </summary>
    void InitInstObjects(int layer, string nameFolder)
    {
        UnityEngine.Object[] element = Resources.LoadAll("Location/" + nameFolder);
        for (int j = 0; j < element.Length; j++)
        {
            // Instantiate adds "(Clone)", which is 7 characters, to the name. The line below
            // removes it, so "Road(Clone)" becomes "Road" and matches the names used by Load and
            // Init.
            GameObject temp = Instantiate(element[j]) as GameObject;

            // обрезать Clone(Clone)
            temp.name = temp.name.Substring(0, temp.name.Length - 7);

            temp.SetActive(false);
            temp.transform.parent = InstObjectsParent;
            Color cr = new Color(1, 1, 1, 1);
            instObjects.Add(new InstObject(temp, Vector3.one, cr, -1, -1, -1));
            
            temp.layer = layer;
        }

        // The names come from the loaded prefabs, so they match the trimmed template names.
        switch (nameFolder)
        {
            case ("DownElement"):
                for (int i = 0; i < element.Length; i++)
                    lstActive.Add(element[i].name);
                break;
            case ("UpElement"):
                for (int i = 0; i < element.Length; i++)
                    lstCave.Add(element[i].name);
                break;
            case ("FreeElement"):
                for (int i = 0; i < element.Length; i++)
                    lstFree.Add(element[i].name);
                break;
            case ("UpElement2"):
                for (int i = 0; i < element.Length; i++)
                    lstCave2.Add(element[i].name);
                break;            
        }
    }

    /// <summary>
    /// Загружает данные из файла в GameObject
    /// </summary>
    public void Load(string location)
    {

        // With every location completed and no name given, one of locations 15 to 50 is picked at
        // random. Random.Range with ints excludes the upper bound 51.
        if (AresBehaviour<PlayerManager>.Instance.PlayerData.AllLocationComplete && location == null)
        {
            location = UnityEngine.Random.Range(15, 51).ToString();
        }

        // A null location reaching this line throws. That happens when levels are not all
        // complete, or when a null name is passed.
        location = location.Trim();

        Clear();
        // NumLocation must be set before the path is built, because the path uses it.
        NumLocation = location;

        LocationEntity thisLocEn = null;

        BinaryFormatter bin = new BinaryFormatter();
        string path = AresBehaviour<LocationManager>.Instance.GetPathSaveLocation() + AresBehaviour<PlayerManager>.Instance.PlayerData.PlayerName + "/" + AresBehaviour<PlayerManager>.Instance.PlayerData.PlayerName + AresBehaviour<LocationManager>.Instance.NumLocation + ".dat";
        
          try
        {
            // After every location is completed, the player's save is skipped on purpose and the
            // base file is loaded instead.
            if (AresBehaviour<PlayerManager>.Instance.PlayerData.AllLocationComplete)
                throw new Exception();

            using (Stream s = File.Open(path, FileMode.Open))
            {
                thisLocEn = (LocationEntity)(bin.Deserialize(s));
            }
        }
        catch
        {
            // Any failure, such as a missing or unreadable save, falls back to the shipped level
            // file. If that also fails, the exception is not caught here.
            path = AresBehaviour<LocationManager>.Instance.GetPathBaseLocation() + "Location" + NumLocation + ".dat";

            using (Stream s2 = File.OpenRead(path))
            {
                thisLocEn = (LocationEntity)(bin.Deserialize(s2));
            }
        }

        // Files without goals get the default list, in which every counter is -1.
        Task = thisLocEn.GlobalTask;
        if (Task == null || Task.Count == 0)
            Task = CreateBaseTask();

        if (!HeroInCurLocation)
            AresBehaviour<PlayerManager>.Instance.StepActivatedifCorrect(thisLocEn.CountSteps, true);

        // создаем все обьекты на игровой локации
        for (int i = 0; i < thisLocEn.lstCheckEntity.Count; i++)
        {
            // Entries whose template name is unknown are logged and skipped. The rest of the level
            // still loads.
            InstObject inst = GetCurrentObjects(thisLocEn.lstCheckEntity[i].Name);

            if (inst == null)
            {
                Debug.LogError("Не загрузил обьект !" + thisLocEn.lstCheckEntity[i].Name + "! , так как не найден префаб с таким именем");
            }
            else
            {
                inst.localScale = new Vector3(thisLocEn.lstCheckEntity[i].ScaleX, thisLocEn.lstCheckEntity[i].ScaleY, thisLocEn.lstCheckEntity[i].ScaleZ);
                inst.localEuler = new Vector3(thisLocEn.lstCheckEntity[i].LocalEulerX, thisLocEn.lstCheckEntity[i].LocalEulerY, thisLocEn.lstCheckEntity[i].LocalEulerZ);
                inst.color = new Color()
                {
                    r = thisLocEn.lstCheckEntity[i].R,
                    g = thisLocEn.lstCheckEntity[i].G,
                    b = thisLocEn.lstCheckEntity[i].B,
                    a = thisLocEn.lstCheckEntity[i].A
                };
                inst.NumberSprite = thisLocEn.lstCheckEntity[i].NumberSprite;
                inst.NumberMatch3Location = thisLocEn.lstCheckEntity[i].NumberMatch3Location;
                inst.NumberLocation = thisLocEn.lstCheckEntity[i].LocNumberSave;
                inst.CountPointForFinish = thisLocEn.lstCheckEntity[i].CountPointForFinish;

                Vector3 position = new Vector3(thisLocEn.lstCheckEntity[i].PositionX, thisLocEn.lstCheckEntity[i].PositionY, thisLocEn.lstCheckEntity[i].PositionZ);

                // разрушенные завалы не восстанавливаем
                if (AresBehaviour<TileManager>.Instance.isBlocker(inst.inst.name) && DestroyedBlockerCaves.Contains(position))
                    continue;

                // The entry's saved values are copied into the shared template object before
                // cloning, so the template keeps the values of the last entry it was used for.
                InitCheck(inst, position);
            }
        }

        // Shows a one-time help entry on two specific locations.
        if (AresBehaviour<LocationManager>.Instance.NumLocation == "10")
            AresBehaviour<HelpManager>.Instance.InitIfNotActivated(219);

        if (AresBehaviour<LocationManager>.Instance.NumLocation == "12")
            AresBehaviour<HelpManager>.Instance.InitIfNotActivated(220);
    }

    

    /// <summary>
    /// инициализация шаблонного обьекта на сцене по его позиции
    /// </summary>
    public GameObject InitCheck(InstObject checkType, Vector3 position)
    {
        // Clones a template at the given position and applies the template's rotation, tint,
        // sprite variant, scale and per-type data. Returns null for a null template.
        if (checkType != null)
        {
            GameObject temp = Instantiate(checkType.inst, position, Quaternion.Euler(checkType.localEuler)) as GameObject;
            temp.SetActive(true);
            Transform tempC = temp.transform.Find("spr");
            if (tempC != null)
            {
                tempC.GetComponent<SpriteRenderer>().color = checkType.color;
                ChangeTexture titem = tempC.GetComponent<ChangeTexture>();

                // -1 means no variant was saved, so the prefab's default sprite stays.
                if (checkType.NumberSprite != -1 && titem != null)
                {
                    titem.SetTexture(checkType.NumberSprite);
                }
            }

            temp.transform.SetParent(Location);
            temp.transform.localScale = checkType.localScale;
            // Renaming to the template name removes "(Clone)". The name switches in Init,
            // GetObstacle and SaveToFile depend on this.
            temp.name = checkType.inst.name;

            // Copies the data each type needs: the match-3 number for quest doors, the target
            // location for stairs and secret entrances, and the finish points for Debry1.
            if (temp.name == "DoorQuets" || temp.name == "DoorQuetsWater")
            {
                temp.GetComponent<Match3Activated>().NumberMatch3Location = checkType.NumberMatch3Location;
            }
            else if (temp.name == "Stairs" || temp.name == "Sectret_entrance1")
            {
                temp.GetComponent<LocationActivated>().NumberLocation = checkType.NumberLocation;
            }
            else if (temp.name == "Debry1")
            {
                temp.GetComponent<Match3Activated>().CountPointForFinish = checkType.CountPointForFinish;
            }

            // Objects without a BoxCollider get one of 1 by 1 by 0.1, so they can still be hit.
            if (temp.GetComponent<BoxCollider>() == null)
            {
                BoxCollider c = temp.AddComponent<BoxCollider>();
                c.size = new Vector3(1f, 1f, 0.1f);
            }

            return temp;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the first template with this exact name, or null.
    /// </summary>
    public InstObject GetCurrentObjects(string nameObj)
    {
        for (int i = 0; i < instObjects.Count; i++)
        {
            if (instObjects[i].inst.name == nameObj)
            {
                return instObjects[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the obstacle on the road cell at pos, matching x and y only. It returns null when
    /// the cell is empty, when the obstacle's name is in the list below, or when HeroController
    /// calls it a reward obstacle.
    /// </summary>
    internal GameObject GetObstacle(Vector3 pos)
    {
        List<string> lstPassObs = new List<string>();
        lstPassObs.Add("DoorQuetsWater");
        lstPassObs.Add("Stairs");
        lstPassObs.Add("Sectret_entrance1");
        lstPassObs.Add("Debry1");
        lstPassObs.Add("DoorBlue");
        lstPassObs.Add("DoorGreen");
        lstPassObs.Add("DoorRed");
        lstPassObs.Add("KeyBlue");
        lstPassObs.Add("KeyGreen");
        lstPassObs.Add("KeyRed");
        lstPassObs.Add("Pokemon");
        lstPassObs.Add("BabyBird");
        lstPassObs.Add("Dragon2");
        lstPassObs.Add("Driada");
        lstPassObs.Add("GreenBee");
        lstPassObs.Add("RedDragon");
        lstPassObs.Add("GlobalObstacle");
        lstPassObs.Add("TreasureСhest");
        lstPassObs.Add("Tom_cat1");
        lstPassObs.Add("Tom_cat2");

        // Checks the roads in order. The first road cell at pos decides the result, even if later
        // roads also contain that cell.
        for (int i = 0; i < lstAllRoadsLocation.Count; i++)
        {
            for (int j = 0; j < lstAllRoadsLocation[i].Count; j++)
            {
                RoadCheckEntity curObj = lstAllRoadsLocation[i][j];
                if (curObj.Position.x == pos.x && curObj.Position.y == pos.y)
                {
                    if (curObj.Obstacle != null)
                    {
                        if (lstPassObs.Contains(curObj.Obstacle.name) || AresBehaviour<HeroController>.Instance.isRewardObstacle(curObj.Obstacle.name))
                            return null;
                    }

                    return curObj.Obstacle;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Counts the road cells that are one unit left, right, up or down from the start. Init uses
    /// the count as the number of roads to try.
    /// </summary>
    private int GetCountRoads(List<RoadCheckEntity> lst, RoadCheckEntity StartCheckPoint)
    {
        int count = 0;
        for (int i = 0; i < lst.Count; i++)
        {
            Vector3 delt = StartCheckPoint.Position - lst[i].Position;
            // Unity's Vector3 equality allows a small tolerance, so cells that are almost one unit
            // apart still count as neighbours.
            if (delt == Vector3.right || delt == Vector3.left || delt == Vector3.up || delt == Vector3.down)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Создание дороги
    /// </summary>
    /// <param name="lst">Список обьектов дороги на игровом поле</param>
    /// <param name="StartCheckPoint">Стартовая точка</param>
    /// <returns></returns>
    private List<RoadCheckEntity> GetCurrentRoad(List<RoadCheckEntity> lst, RoadCheckEntity StartCheckPoint)
    {
        // список созданной дороги
        List<RoadCheckEntity> lstRoad = new List<RoadCheckEntity>();

        // The road is walked from StartCheckPoint, one neighbouring cell at a time, and skips any
        // first step that an already-recorded road from this start has taken. It stops at a dead
        // end, or just before the step where a second way forward appears, and marks the end cell
        // as a fork.
        lstRoad.Add(StartCheckPoint);

        int wcount = 0;
        
        while (true)
        {
            wcount++;
            // The loop is limited to 1000 steps. A longer walk logs an error and returns what it
            // has so far.
            if (wcount > 1000)
            {
                Debug.LogError("не нашел");
                break;
            }
            Vector3 cur = lstRoad[lstRoad.Count - 1].Position;

            RoadCheckEntity currentObj = null;

            // ищем соседа дороги
            for (int j = 0; j < lst.Count; j++)
            {
                Vector3 delt = cur - lst[j].Position;

                if (delt == Vector3.right || delt == Vector3.left || delt == Vector3.up || delt == Vector3.down)
                {
                    // Cells already on this road are excluded, so the walk never goes back on
                    // itself.
                    if (!lstRoad.Contains(lst[j]))
                    {
                        // A neighbour that would repeat a road already recorded from this start is
                        // skipped, so that another branch is taken instead.
                        if (!lstAllRoadsContainThisRoad(StartCheckPoint, lst[j], lstRoad))
                        {
                            // A second candidate once the road has more than one cell means a
                            // fork. For example, for A-B-C where C has two new neighbours, C is
                            // marked as a fork and [A,B,C] is returned. At the start cell, a later
                            // candidate simply replaces the earlier one.
                            if (currentObj != null && lstRoad.Count > 1)
                            {
                                lstRoad[lstRoad.Count - 1].IsRoadFolk = true;
                                return lstRoad;
                            }

                            currentObj = lst[j];
                        }
                    }
                }
            }

            // When there is no candidate the road is at a dead end and the walk ends.
            if (currentObj != null)
                lstRoad.Add(currentObj);
            else
                break;
        }

        return lstRoad;
    }

    /// <summary>
    /// Returns true when a recorded road contains both cells and its first elements equal the road
    /// built so far. For example, with [A,B,C] recorded, the current road [A] and next B give true.
    /// </summary>
    bool lstAllRoadsContainThisRoad(RoadCheckEntity startCheckPoint, RoadCheckEntity nextCheckPoint, List<RoadCheckEntity> lstCurrentRoad)
    {
        for (int i = 0; i < lstAllRoadsLocation.Count; i++)
        {
            if (lstAllRoadsLocation[i].Contains(nextCheckPoint) &&
                lstAllRoadsLocation[i].Contains(startCheckPoint))
            {
                bool isEqual = true;
                for (int j = 0; j < lstCurrentRoad.Count; j++)
                {
                    if (lstCurrentRoad[j] != lstAllRoadsLocation[i][j])
                    {
                        isEqual = false;
                        break;
                    }
                }

                if (isEqual)
                    return true;
            }
        }
        return false;
    }

    // просматриваемый уровень
    string numLocation = "1";

    /// <summary>
    /// Starts as the flat list of road cells collected by Init. At the end of Init it is replaced
    /// by the first walked road.
    /// </summary>
    public List<RoadCheckEntity> lstRoad = new List<RoadCheckEntity>();
    /// <summary>
    /// Every walked road, stored forward and reversed, plus loop-closing cells. The RoadCheckEntity
    /// objects are shared, so changing one cell's Obstacle affects every road containing that cell.
    /// </summary>
    List<List<RoadCheckEntity>> lstAllRoadsLocation = new List<List<RoadCheckEntity>>();

    // список левой, правой, верхней, нижней дорог
    List<RoadCheckEntity> lstLeftRoad, lstRightRoad, lstUpRoad, lstDownRoad;
    /// <summary>
    /// The indexes are 0 left, 1 right, 2 up and 3 down. UpdateRoad uses the same order, but counts
    /// from 1.
    /// </summary>
    [HideInInspector]
    public GameObject[] arArrows;

    /// <summary>
    /// For each road starting at pos, the direction comes from its second cell and the arrow for
    /// that direction is placed on that cell. If only one arrow ends up visible, the arrows are
    /// hidden and that road is queued for the hero automatically.
    /// </summary>
    internal void CreatePathArrowsAndUpdateDirectRoads(Vector3 pos)
    {
        lstLeftRoad = lstRightRoad = lstUpRoad = lstDownRoad = null;
        // Roads are stored with z 0, so z is cleared before the exact position comparison.
        pos.z = 0;

        List<RoadCheckEntity> lstDirectRoad = null;
        int count = 0;

        for (int j = 0; j < lstAllRoadsLocation.Count; j++)
        {
            if (lstAllRoadsLocation[j][0].Position == pos)
            {
                count++;
                Vector3 loopPosition = lstAllRoadsLocation[j][1].Position;

                // The x offset is checked before y. Only an orthogonal step can occur here, so
                // exactly one branch applies.
                if (loopPosition.x < pos.x)
                {
                    lstLeftRoad = lstAllRoadsLocation[j];
                    lstDirectRoad = lstLeftRoad;
                    arArrows[0].transform.position = lstAllRoadsLocation[j][1].Position;
                }
                else if (loopPosition.x > pos.x)
                {
                    lstRightRoad = lstAllRoadsLocation[j];
                    lstDirectRoad = lstRightRoad;
                    arArrows[1].transform.position = lstAllRoadsLocation[j][1].Position;
                }
                else if (loopPosition.y > pos.y)
                {
                    lstUpRoad = lstAllRoadsLocation[j];
                    lstDirectRoad = lstUpRoad;
                    arArrows[2].transform.position = lstAllRoadsLocation[j][1].Position;
                }
                else if (loopPosition.y < pos.y)
                {
                    lstDownRoad = lstAllRoadsLocation[j];
                    lstDirectRoad = lstDownRoad;
                    arArrows[3].transform.position = lstAllRoadsLocation[j][1].Position;
                }
            }
        }

        AresBehaviour<CavePanel>.Instance.ZoomButtonActivated(true);

        arArrows[0].SetActive(lstLeftRoad != null);
        arArrows[1].SetActive(lstRightRoad != null);
        arArrows[2].SetActive(lstUpRoad != null);
        arArrows[3].SetActive(lstDownRoad != null);


        // если есть только один коридор то поставить стрелку обратно
        int temp = -1;
        // temp ends up as the 1-based index of the only visible arrow, or -1 when none or several
        // are visible. With only the right arrow visible, temp becomes 2.
        for (int j = 0; j < arArrows.Length; j++)
        {
            if (arArrows[j].activeSelf)
            {
                if (temp != -1)
                {
                    temp = -1;
                    break;
                }
                else
                {
                    temp = j + 1;
                }
            }
        }
        if (temp != -1)
        {
            DisableArrows();
            // With a single way on, lstDirectRoad is that road. It is handed over on the next
            // frame.
            StartCoroutine(SetNextPath(lstDirectRoad));
        }
    }

    IEnumerator SetNextPath(List<RoadCheckEntity> lstNext)
    {
        yield return new WaitForEndOfFrame();
        AresBehaviour<HeroController>.Instance.UpdateRoadInFuture(lstNext);
    }

    List<int> lstActivArrow = new List<int>();
    /// <summary>
    /// true hides the visible arrows and remembers which ones they were. false shows the remembered
    /// arrows again and forgets them. Calls are meant to come in save and restore pairs.
    /// </summary>
    public void UpdateListActivArrows(bool save)
    {
        if (save)
        {
            lstActivArrow.Clear();
            for (int i = 0; i < arArrows.Length; i++)
            {
                if (arArrows[i].activeSelf)
                {
                    lstActivArrow.Add(i);
                    arArrows[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < lstActivArrow.Count; i++)
            {
                arArrows[lstActivArrow[i]].SetActive(true);
            }
            lstActivArrow.Clear();
        }
    }

    public void DisableArrows()
    {
        for (int i = 0; i < arArrows.Length; i++)
        {
            arArrows[i].SetActive(false);
        }

        AresBehaviour<CavePanel>.Instance.ZoomButtonActivated(false);
    }

    internal void UpdateRoad(int Arrow)
    {
        // A step is reported to PlayerManager before the road chosen by arrow number 1 to 4 is
        // handed to the hero.
        AresBehaviour<PlayerManager>.Instance.StepActivatedifCorrect(-2, false);

        switch (Arrow)
        {
            case 1:
                AresBehaviour<HeroController>.Instance.UpdateRoadInFuture(lstLeftRoad);
                break;
            case 2:
                AresBehaviour<HeroController>.Instance.UpdateRoadInFuture(lstRightRoad);
                break;
            case 3:
                AresBehaviour<HeroController>.Instance.UpdateRoadInFuture(lstUpRoad);
                break;
            case 4:
                AresBehaviour<HeroController>.Instance.UpdateRoadInFuture(lstDownRoad);
                break;
        }
    }

    /// <summary>
    /// Returns the first non-null template with this name, or null. CreateObjAndFly clones the
    /// result.
    /// </summary>
    public GameObject GetModel(string Name)
    {
        for (int i = 0; i < instObjects.Count; i++)
        {
            if (instObjects[i].inst != null)
                if (instObjects[i].inst.name == Name)
                    return instObjects[i].inst;
        }

        return null;
    }

    /// <summary>
    /// Positions of blockers destroyed during play. Load does not recreate a blocker at any of
    /// these positions until the list is cleared.
    /// </summary>
    public List<Vector3> DestroyedBlockerCaves = new List<Vector3>();

    internal void RegistrationDestroyedOBlockerCaves(Vector3 vector3)
    {
        DestroyedBlockerCaves.Add(vector3);
    }

    internal void ClearDestroyedOBlockerCaves()
    {
        DestroyedBlockerCaves.Clear();
    }

    /// <summary>
    /// Decreases the first quest counter whose key matches the event, refreshes the panel, and
    /// opens the global obstacle once no counter is above zero. Nothing happens after completion or
    /// while the quest is inactive.
    /// </summary>
    internal void UpdateTask(string type)
    {
        if (Task == null || !GlobalTaskActive )
            return;

        // All blocker events count toward the single BlockerCave goal.
        switch (type)
        {
            case("Blocker"):
            case ("BlockerCave"):
            case ("BlockerWood"):
                type = "BlockerCave";
                break;
        }

        // Counters can go below zero. A -1 counter becomes -2 and still counts as done, and the
        // sound plays only when a counter reaches exactly 0.
        foreach (GlobalTask item in Task)
        {
            if (item.Key == type)
            {
                item.Value--;
                if(item.Value==0)                
                    SoundManager.StartSound(35, false, SoundManager.SoundType.GameEvent);
                break;
            }                
        }

        AresBehaviour<CavePanel>.Instance.UpdateQuestСave(Task, false);


        bool isQuestComplete = true;

        // Completion means no counter is above zero. For example, with DoorQuets at 1 and every
        // other counter at -1, the first opened quest door completes the quest.
        foreach (GlobalTask item in Task)
        {
            if (item.Value > 0)
            {
                isQuestComplete = false;
                break;
            }
        }

        if (isQuestComplete)
        {
            // Setting Task to null stops further counting. It also makes SaveToFile leave out the
            // GlobalObstacle.
            Task = null;

            if (!AresBehaviour<TileManager>.Instance.OpenGame)
            {
                GlobalObstacleActivated();
            }
            else
            {
                // While a match-3 game is open, opening the gate waits until that game is closed.
                StartCoroutine(WaitEndM3());
            }
        }
    }

    /// <summary>
    /// Checks every 0.05 seconds until the match-3 game closes, then starts the gate sequence and
    /// stops the hero.
    /// </summary>
    IEnumerator WaitEndM3()
    {        
        while (AresBehaviour<TileManager>.Instance.OpenGame)
        {
            yield return new WaitForSeconds(0.05f);
        }
        GlobalObstacleActivated();
        AresBehaviour<HeroController>.Instance.StopRun = true;
    }
}
