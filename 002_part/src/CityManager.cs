/*
 * Manages the city's animal residents by cloning hidden template objects. Init caches the children
 * of AnimalParentDisable as templates; AnimalActivating and CreateAnimal look a template up by
 * name and place a clone under AnimalParent. CollectEssence launches one essence object per clone,
 * parented to the camera and driven by FlyKey. Clear moves all children of AnimalParent under
 * AnimalParentDisable. Init must run before any lookup, since the template list is filled only
 * there.
 */
using System.Collections.Generic;
using UnityEngine;

public class CityManager : BrameroBehaviour<CityManager>
{
    public GameObject FXExpl;

    /// <summary>
    /// Родительский обьект для всех нанимаемых животных при покупки
    /// </summary>
    [HideInInspector]
    public GameObject AnimalParent;
    /// <summary>
    /// Родительский обьект для всех картинок животных , обьекты находятся в одном из массивов EssenceManager
    /// </summary>
    [HideInInspector]
    public GameObject AnimalParentDisable;
    List<Transform> lstAnimalsDisable = new List<Transform>();

 
     public List<Worker> lstWorkers = new List<Worker>();

    void Start()
    {
        Init();
    }

    public GameObject g;


    public void Init()
    {
        // Cleared first so that calling Init again rebuilds the list instead of adding duplicates;
        // objects moved in later by Clear are found only after another Init.
        lstAnimalsDisable.Clear();
        for (int i = 0; i < AnimalParentDisable.transform.childCount; i++)
        {
            lstAnimalsDisable.Add(AnimalParentDisable.transform.GetChild(i));
        }
        AnimalParent.SetActive(true);
    }

    public Vector3 GetPosition(string nameAnimal)
    {

        return GetAnimal(nameAnimal).position;
    }

    public Transform GetTransform(string nameAnimal)
    {
        return GetAnimal(nameAnimal);
    }

    public void AnimalActivating(string[] namesAnimal)
    {
        for (int i = 0; i < namesAnimal.Length; i++)
        {
            AnimalActivating(namesAnimal[i]);
        }
    }

    public GameObject AnimalActivating(string nameAnimal)
    {
        Transform animal = GetAnimal(nameAnimal);
        if (animal != null)
        {
            // The clone takes the template's position and local rotation, and the template itself
            // stays where it is.
            GameObject animalClone = (GameObject)Instantiate(animal.gameObject, animal.position, Quaternion.Euler(animal.localEulerAngles));
            animalClone.transform.parent = AnimalParent.transform;
            //Если первое животное то обновляем икноку эссеции (у нас 1 эссенция = 1 клиент)
            if (AnimalParent.transform.childCount == 1)
            {
                EssenceManager.Instance.Init();
            }
            // Instantiate appends "(Clone)" to the name; restoring the template's name keeps the
            // clone named after its animal.
            animalClone.name = animal.name;
            return animalClone;
        }
        return null;
    }

    Transform GetAnimal(string nameAnimal)
    {
        // Linear search by name over the cached templates: the first match wins, and an unknown
        // name gives null, which AnimalActivating passes on as a null result.
        foreach (Transform child in lstAnimalsDisable)
            if (child.name == nameAnimal)
                return child;
        return null;
    }

    internal void CollectEssence()
    {
        Debug.LogWarning("Collect");
        SoundManager.StartSound(8,false,SoundManager.SoundType.GameEvent,0);
        for (int i = 0; i < AnimalParent.transform.childCount; i++)
        {
            Vector3 posFly = AnimalParent.transform.GetChild(i).position;
            // Each essence starts 4.3 units above its animal and is parented to the camera, so it
            // moves with the view.
            posFly.y += 4.3f;
            GameObject essenceClone = (GameObject)Instantiate(CityParent.Instance.Essence, posFly, Quaternion.identity);
            essenceClone.SetActive(true);
            essenceClone.transform.parent = CityCamera.Instance.transform;
            essenceClone.AddComponent<FlyKey>().Init(new Vector3(3.2f, 6, 5), TileOptions.Instance.SpeedCoins, false, CommonElement.Instance.ResourceOperation, true,ResourceType.Esence, 1);

        }
    }

    public void Clear()
    {
        // The i--, i++ pair leaves i at 0, so each pass moves the current first child; reparenting
        // shrinks childCount, which ends the loop once AnimalParent is empty.
        for (int i = 0; i < AnimalParent.transform.childCount; i--, i++)
        {
            AnimalParent.transform.GetChild(i).parent = AnimalParentDisable.transform;
        }
    }

  public Worker GetFreeWorker()
    {
        return lstWorkers[0];
    }

    public void CreateAnimal(string animal,bool isLoad = false)
    {
        if (Pokemon.Instance != null)
            Destroy(Pokemon.Instance);

        if (!isLoad)
        {
            SoundManager.StartSound(18);
        }
        AnimalActivating(animal);
    }
    public void CreateAnimals(List<string> animals,bool isLoad = false)
    {
        foreach (string a in animals)
        {
            CreateAnimal(a,isLoad);
        }
    }


}
