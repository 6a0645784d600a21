/*
 * Debug overlay for non-Editor players: a toggle button in the top-right corner reveals buttons
 * that finish a match-3 game, finish the location through its Stairs object, or grant large
 * amounts of resources and speed up time. The ten-frame delayed grant of 1000 essence and money,
 * and the Space key handler, both depend on isLanveriaComp, which Awake decides.
 */
using UnityEngine;
using System.Collections;

public class LanveriaDebug : MonoBehaviour
{
    bool ShowDebugWindow = false;
    public bool ShowDebugPanel = true;
    //переменна , котоаря меняется из компа
    bool isLanveriaComp = false;
    void Awake()
    {
        Debug.LogError(name);
        // The value stored just above is 1, which is never 2, so isLanveriaComp stays false and
        // Awake stops here.
        PlayerPrefs.SetInt("isLanveriaComp", 1);
        isLanveriaComp = (PlayerPrefs.GetInt("isLanveriaComp") == 2);
        if (!isLanveriaComp)
        {
            return;
        }
        StartCoroutine(Options());
    }

    IEnumerator Options()
    {
        for (int i = 0; i < 10; i++)
        {
            yield return null;
        }
        PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Esence, 1000, false);
        PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Money, 1000, false);
    }
    void OnGUI()
    {
        // The overlay draws only once PlayerManager and its data exist, and never for the Editor
        // player.
        if (PlayerManager.Instance != null && PlayerManager.Instance.PlayerData != null && PlayerManager.Instance.PlayerData.PlayerName != PlayerName.Editor.ToString())
        {
            // Buttons are 150 by 25 pixels and stack down the right edge in 30-pixel steps.
            if (GUI.Button(new Rect(Screen.width - 150, 0, 150, 25), ShowDebugWindow ? "Hide" : "Show"))
            {
                ShowDebugWindow = !ShowDebugWindow;
            }
            if (ShowDebugWindow)
            {
                if (GUI.Button(new Rect(Screen.width - 150, 30, 150, 25), "m3Complete"))
                {
                    TileManager.Instance.EndGameTesting(true);
                }
                if (GUI.Button(new Rect(Screen.width - 150, 60, 150, 25), "LocationComplete"))
                {
                    TileManager.Instance.EndGameTesting(true);
                    // Needs an active object named "Stairs" with a LocationActivated component.
                    // Its number is what EndLocation later uses.
                    HeroController.Instance.NumberNextLocation = GameObject.Find("Stairs").gameObject.GetComponent<LocationActivated>().NumberLocation;
                    GUI_main.Instance.UpdateWindow(WindowType.Finishlevel, true);
                    // Dropping the road stops the hero from picking further targets.
                    HeroController.Instance.UpdateRoad(null);
                }
                if (GUI.Button(new Rect(Screen.width - 150, 90, 150, 25), "Chit"))
                {
                    PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Esence, 100000, false);
                    PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Money, 100000, false);
                    // Game time runs seven times faster from here on, and nothing in this class
                    // resets it.
                    Time.timeScale = 7;
                }
            }
        }
    }

    void Update()
    {
        //выкл
        if (!isLanveriaComp)
        {
            return;
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            CityCamera.Instance.UpdateGameControl(false);
        }
    }
}
