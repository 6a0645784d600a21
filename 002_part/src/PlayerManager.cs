/*
 * Owns the current player's PlayerEntity and keeps it in a per-save folder as a BinaryFormatter
 * file. Init builds the folder path. Load then reads the file or makes a new profile, applies
 * one-shot start overrides from Loader and PlayerOptions, initialises the location and writes any
 * new profile at once. The rest updates picks, steps, score and bonuses and refreshes CavePanel,
 * and the profile is saved again on quit.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class PlayerManager : AresBehaviour<PlayerManager>
{
    static private System.Collections.Generic.Dictionary<string, int> dz;

    /// <summary>
    /// Folder for this save, ending in a slash and set by Init; Save and Load both need it.
    /// </summary>
    string path = string.Empty;
    public PlayerEntity PlayerData { get; set; }

    /// <summary>
    /// Инициализация
    /// </summary>
    public void Init(string nameSave, string nameLocation = null, Vector3? secret = null, bool dontLoadLocation = false)
    {
        // Any save other than the editor one removes the EditorGame object.
        if (nameSave != PlayerName.Editor.ToString() && AresBehaviour<EditorGame>.Instance != null && AresBehaviour<EditorGame>.Instance.gameObject != null)
            Destroy(AresBehaviour<EditorGame>.Instance.gameObject);

        path = AresBehaviour<LocationManager>.Instance.GetPathSaveLocation() +  nameSave + "/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // Load sets PlayerData, so the pick count and score are refreshed only after it.
        Load(nameSave, nameLocation, secret, dontLoadLocation);
        PickActivated(PlayerData.CountPick, true);
        AresBehaviour<CavePanel>.Instance.UpdateScoreCount();
    }

    internal void PickActivated(int CountPick,bool isSet=false)
    {
        // Adds to the pick count, or overwrites it when isSet is true.
        if(!isSet)
            PlayerData.CountPick += CountPick;
        else
            PlayerData.CountPick = CountPick;
        AresBehaviour<CavePanel>.Instance.UpdateTmPick(PlayerData.CountPick);
    }

    /// <summary>
    ///  Обновление количества шагов
    /// </summary>
    internal void StepActivatedifCorrect(int countSteps, bool isSet = false)
    {
        // Steps change unless an open game runs in real-time mode.
        if (!AresBehaviour<TileManager>.Instance.OpenGame || (AresBehaviour<TileManager>.Instance.OpenGame && !AresBehaviour<TileManager>.Instance.RealTimeMode))
            StepActivated(countSteps, isSet);
    }
    static private void StepActivated(int countSteps, bool isSet)
    {
        if (!isSet)
            AresBehaviour<LocationManager>.Instance.CurCountSteps += countSteps;
        else
        {
            // Setting also resets the maximum, so the current and maximum counts start equal.
            AresBehaviour<LocationManager>.Instance.CurCountSteps = countSteps;
            AresBehaviour<LocationManager>.Instance.MaxCountSteps = countSteps;
        }
       
        AresBehaviour<CavePanel>.Instance.UpdateTmStep(AresBehaviour<LocationManager>.Instance.CurCountSteps);
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    public void Save()
    {
        Save(PlayerData);
    }
    public void Save(PlayerEntity playerData)
    {
        // Nothing is written without a named profile or for the Editor profile.
        if (PlayerData == null || PlayerData.PlayerName == null || PlayerData.PlayerName == "Editor")
            return;

        // Stores the current location so the next load resumes there.
        PlayerData.NumberLocation = AresBehaviour<LocationManager>.Instance.NumLocation;
        BinaryFormatter bf = new BinaryFormatter();
        // FileMode.Create replaces any previous file of the same name.
        using (Stream stream = new FileStream(path + "/Progress" + PlayerData.PlayerName + ".dat", FileMode.Create, FileAccess.Write, FileShare.None))
        {
            bf.Serialize(stream, PlayerData);
        }
    }


    void OnGUI()
    {
    }
    private void Load(string nameSave, string nameLocation = null, Vector3? secret = null, bool dontLoadLocation = false)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // SaveBinder checks every type named in the file before it is loaded.
        bf.Binder = new SaveBinder();
        bool newSave = false;
        try
        {
            using (Stream stream = File.Open(path + "/Progress" + nameSave + ".dat", FileMode.Open, FileAccess.Read))
            {
                PlayerData = (PlayerEntity)bf.Deserialize(stream);
                // These start overrides are used once: each flag is cleared when applied.
                if (AresBehaviour<Loader>.Instance.useThisStartGrop)
                {
                    AresBehaviour<Loader>.Instance.useThisStartGrop = false;
                    PlayerData.Group = AresBehaviour<Loader>.Instance.StartlevelGroup;
                }
                if (AresBehaviour<PlayerOptions>.Instance.useThisStartLocation)
                {
                    AresBehaviour<PlayerOptions>.Instance.useThisStartLocation = false;
                    nameLocation = AresBehaviour<PlayerOptions>.Instance.StartLocation;
                    PlayerData.NumberLocation = AresBehaviour<PlayerOptions>.Instance.StartLocation;
                    AresBehaviour<LocationManager>.Instance.NumLocation = AresBehaviour<PlayerOptions>.Instance.StartLocation;
                }
                if (nameLocation != null)
                {
                    AresBehaviour<PlayerOptions>.Instance.StartLocation = nameLocation;
                }
                // Without a secret entrance, the saved location becomes the start location and
                // overrides nameLocation.
                if (secret == null)
                {
                    AresBehaviour<PlayerOptions>.Instance.StartLocation = PlayerData.NumberLocation;
                }
                AresBehaviour<LocationManager>.Instance.NumLocation = PlayerData.NumberLocation;

                Debug.LogWarning("Загрузил профиль " + nameSave);
            }
        }
        catch (FileNotFoundException)
        {
            // Only a missing file starts a new profile; other read errors, including types refused
            // by SaveBinder, leave Load.
            Debug.LogWarning("NewSave ");
            newSave = true;
            PlayerData = new PlayerEntity(nameSave);
            if (AresBehaviour<Loader>.Instance.useThisStartGrop)
            {
                AresBehaviour<Loader>.Instance.useThisStartGrop = false;
                PlayerData.Group = AresBehaviour<Loader>.Instance.StartlevelGroup;
            }
            if (AresBehaviour<PlayerOptions>.Instance.useThisStartLocation)
            {
                AresBehaviour<PlayerOptions>.Instance.useThisStartLocation = false;
                nameLocation = AresBehaviour<PlayerOptions>.Instance.StartLocation;
                PlayerData.NumberLocation = AresBehaviour<PlayerOptions>.Instance.StartLocation;
                AresBehaviour<LocationManager>.Instance.NumLocation = AresBehaviour<PlayerOptions>.Instance.StartLocation;
            }
            if (nameLocation != null)
            {
                AresBehaviour<PlayerOptions>.Instance.StartLocation = nameLocation;
                // With a location given and no secret, the new profile starts there.
                if (secret == null)
                {
                    PlayerData.NumberLocation = AresBehaviour<PlayerOptions>.Instance.StartLocation;
                }
            }
        }


        // ClearDestroyedOBlockerCaves is called only when no secret entrance is given.
        if (secret == null)
            AresBehaviour<LocationManager>.Instance.ClearDestroyedOBlockerCaves();

        if (!dontLoadLocation)
        {
            AresBehaviour<LocationManager>.Instance.SecretEntrance = secret;
            AresBehaviour<LocationManager>.Instance.Init(nameLocation);
        }

        // A new profile is written as soon as its location is set up.
        if (newSave)
            Save();

        AresBehaviour<CommonElement>.Instance.UpdateMoneyAndEssence();
    }

    internal void AddBonus(string bonusName)
    {
        switch (bonusName)
        {
            case "Coin_bonus1":
                // Gold changes directly here, without ResourceOperation or a display refresh.
                ++PlayerData.Gold;
                break;
            case "Turns_bonus1":
               // Steps are granted through the real-time check, so they may not apply.
               StepActivatedifCorrect(AresBehaviour<Bonuses>.Instance.Turns_bonus1);
                break;
        }
    }

    internal void AddScore(int countScore)
    {
        PlayerData.Score += countScore;
        AresBehaviour<CavePanel>.Instance.UpdateScoreCount();
    }

    /// <summary>
    /// Ограничение типов, допустимых в файле сохранения
    /// </summary>
    private sealed class SaveBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Compares by simple assembly name only, ignoring version and key.
            string simpleName = new System.Reflection.AssemblyName(assemblyName).Name;
            // Allowed are types from the game's own assembly, from the assembly holding Vector3,
            // and generic collections from the core library.
            bool allowed = simpleName == typeof(PlayerEntity).Assembly.GetName().Name
                || simpleName == typeof(Vector3).Assembly.GetName().Name
                || (simpleName == typeof(int).Assembly.GetName().Name && typeName.StartsWith("System.Collections.Generic."));
            if (!allowed)
                throw new SerializationException("Недопустимый тип " + typeName);
            // Returning null lets the formatter load the type itself once the check passes.
            return null;
        }
    }
}
