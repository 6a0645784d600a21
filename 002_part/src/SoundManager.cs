/*
 * Plays music and sound effects through a singleton that persists across scenes. It uses one music
 * source, one looping source for held effects and a growing pool for one-shot effects. StartSound
 * picks a source by SoundType, or defers the call through a RunTask coroutine when a delay is
 * given. Setting Music or Sound saves the volume to PlayerPrefs. MusicChange polls every 3 seconds
 * and starts a random, different track once the current one has stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using Random = UnityEngine.Random;

public class SoundManager : MonoBehaviour
{
    public AudioClip[] arClips;
    public AudioClip[] arMusicClips;

    /// <summary>
    /// Index of the last track started; it is static, so the random pick avoids repeating it across
    /// scenes.
    /// </summary>
    private static int LastNumMusicClips = -1;

    private AudioSource MusicSource { get; set; }
    private AudioSource GameEventHoldSource { get; set; }
    /// <summary>
    /// When set, plain GameEvent sounds are dropped, while held sounds and music still play.
    /// </summary>
    public static bool SkipNewSound { get; set; }
    private static float music;
    private static float sound;
    private List<AudioSource> _lstSources = new List<AudioSource>();

    private static SoundManager Instance {
        get;
        set; }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        MusicSource = gameObject.AddComponent<AudioSource>();        
        StartCoroutine(MusicChange());
        // Must exist before the volume setters below run, because the Sound setter reaches this
        // source through SetVolume.
        GameEventHoldSource = gameObject.AddComponent<AudioSource>();
        GameEventHoldSource.loop = true;

		// Setting these properties applies the saved volumes to the sources and writes them back
		// to PlayerPrefs.
		Sound = PlayerPrefs.GetFloat("Sound", 0.2f);
		Music = PlayerPrefs.GetFloat("Music", 0.1f);
    }

    void Start()
    {
        
    }

    IEnumerator MusicChange()
    {
        while (true)
        {
            yield return new WaitForSeconds(3f);
            if (MusicSource != null && !MusicSource.isPlaying)
            {
                StartSound(-1,false, SoundType.Music);
            }
        }
        
    }

    public static float Music
    {
        get { return music; }
        set
        {
            music = value;
            SetVolume(value, SoundType.Music);
            PlayerPrefs.SetFloat("Music", music);
        }
    }
    public static float Sound
    {
        get { return sound; }
        set
        {
            sound = value;
            SetVolume(value, SoundType.GameEvent);
            PlayerPrefs.SetFloat("Sound", sound);
        }
    }

    public enum SoundType
    {
        GameEventHold,
        GameEvent,
        Music
    }

    private static bool ShowClipName = false;
    /// <summary>
    /// numClip indexes arClips for effects and arMusicClips for music, where -1 asks for a random
    /// track. A non-zero delay hands the call to RunTask, which repeats it with no delay once the
    /// wait ends.
    /// </summary>
    public static void StartSound(int numClip, [Optional, DefaultParameterValue(false)] bool loop, [Optional, DefaultParameterValue(SoundType.GameEvent)] SoundType curSound, float delay = 0)
    {
        if (curSound == SoundType.GameEvent && Instance.arClips[numClip] == null && delay == 0)
        {
            Debug.LogError("Нету numClip " + numClip);
        }
        // Null GameEvent and held clips return here; music clips are not checked at this point.
        if (SkipNewSound && curSound == SoundType.GameEvent || (curSound == SoundType.GameEvent || curSound == SoundType.GameEventHold) && Instance.arClips[numClip] == null) { return; }
        if (ShowClipName && curSound != SoundType.Music && delay == 0) { Debug.Log("Включаю клип  " + Instance.arClips[numClip].name + " номер клипа " + numClip + " type " + curSound); }
        if (delay == 0)
        {
            if (Instance != null)
            {
                AudioSource s = null;
                if (curSound == SoundType.Music)
                {
                    s = Instance.MusicSource;
                    // Each play resets the source volume from the current setting.
                    s.volume = Music;
                    if (numClip == -1)
                    {
                        numClip = LastNumMusicClips;
                        // Picks randomly until the index differs from the last track and its clip
                        // is not null; with a single usable clip that clip plays again.
                        bool single = Array.FindAll(Instance.arMusicClips, c => c != null).Length == 1;
                        while (numClip == LastNumMusicClips && !single || numClip == -1 || Instance.arMusicClips[numClip] == null)
                        {
                            numClip = UnityEngine.Random.Range(0, Instance.arMusicClips.Length);
                        }
                    }
                    LastNumMusicClips = numClip;
                    if (ShowClipName) { Debug.Log("Включаю клип  " + Instance.arMusicClips[numClip].name + " номер клипа " + numClip + " type " + curSound); }
                    s.clip = Instance.arMusicClips[numClip];
                }
                else if (curSound == SoundType.GameEventHold)
                {
                    s = Instance.GameEventHoldSource;
                    s.volume = Sound;
                    s.clip = Instance.arClips[numClip];
                }
                else
                {                   
                    // Reuses the first idle pooled source, adding a new one when all are busy.
                    s = Instance.GetFreeSource();
                    s.volume = Sound;
                    s.clip = Instance.arClips[numClip];                   
                }

                s.loop = loop;
                s.Play();
            }
        }
        else
        {
            // The deferred call keeps numClip as given, so a music -1 still picks randomly when it
            // finally runs.
            TaskEntity task = new TaskEntity { Sound = curSound, NumClip = numClip, Loop = loop, Delay = delay };
            Instance.StartCoroutine(Instance.RunTask(task));
        }
    }

    public class TaskEntity
    {
        public SoundType Sound { get; set; }
        public bool Loop { get; set; }
        public int NumClip { get; set; }
        public float Delay { get; set; }
    }
    
    public IEnumerator RunTask(TaskEntity taskInfo)
    {  
       
        yield return new WaitForSeconds(taskInfo.Delay);
        StartSound(taskInfo.NumClip, taskInfo.Loop, taskInfo.Sound);
    }

    /// <summary>
    /// Matches by clip name against arClips[numSound] and stops the first source found playing it:
    /// music first, then the held source, then the first matching pooled source.
    /// </summary>
    public static void StopSound(int numSound)
    {
        if (Instance == null || Instance.arClips[numSound] == null) { return; }
        if (ShowClipName) { Debug.LogWarning("Stop клип  " + Instance.arClips[numSound].name); }
        if (Instance.MusicSource != null && Instance.MusicSource.isPlaying && Instance.MusicSource.clip.name == Instance.arClips[numSound].name)
        {
            Instance.MusicSource.Stop();
        }
        else if (Instance.GameEventHoldSource.isPlaying && Instance.GameEventHoldSource.clip.name == Instance.arClips[numSound].name)
        {
            Instance.GameEventHoldSource.Stop();
        }
        else
        {
            for (int i = 0; i < Instance._lstSources.Count; i++)
            {
                if (Instance._lstSources[i] != null && Instance._lstSources[i].isPlaying && Instance._lstSources[i].clip.name == Instance.arClips[numSound].name)
                {
                    Instance._lstSources[i].Stop();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Music keeps playing; only the held source and the pooled sources stop.
    /// </summary>
    public static void StopAllSounds()
    {
        if (Instance != null && Instance._lstSources != null)
        {
            Instance.GameEventHoldSource.Stop();
            for (int i = 0; i < Instance._lstSources.Count; i++)
            {
                if (Instance._lstSources[i].isPlaying)
                {
                    Instance._lstSources[i].Stop();
                }
            }
        }
    }

    /// <summary>
    /// GameEventHold has no case of its own; the GameEvent case sets both the pool and the held
    /// source.
    /// </summary>
    private static void SetVolume(float volume, SoundType curSound)
    {
        switch (curSound)
        {
            case SoundType.Music:
                Instance.MusicSource.volume = volume;
                break;
            case SoundType.GameEvent:
                for (int i = 0; i < Instance._lstSources.Count; i++)
                {
                    Instance._lstSources[i].volume = volume;
                }
                Instance.GameEventHoldSource.volume = volume;
                break;
        }
    }    

    /// <summary>
    /// New sources start at the current Sound volume and are never removed, so the pool grows to
    /// the largest number of overlapping effects.
    /// </summary>
    private AudioSource GetFreeSource()
    {
        AudioSource free = null;
        for (int i = 0; i < _lstSources.Count; i++)
        {            
            if (!_lstSources[i].isPlaying)
            {
                free = _lstSources[i];
                break;
            }
        }
        if (free == null)
        {
            free = gameObject.AddComponent<AudioSource>();
            free.loop = false;
            free.volume = Sound;
            _lstSources.Add(free);
        }
        return free;
    }

	

    /// <summary>
    /// Shifts only the held source's volume, leaving the stored Sound value unchanged; the next
    /// StartSound on that source resets it to Sound.
    /// </summary>
    internal static void UpdateGameEventSound(float musicStep)
    {
        Instance.GameEventHoldSource.volume += musicStep;
    }
}
