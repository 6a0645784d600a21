/*
 * Button handlers swap Esence for Money at a fixed 1 to 10 rate in two sizes, and close the trade
 * window. Each handler plays sound 3 first.
 */
using UnityEngine;


public class Trade : BrameroBehaviour<Trade>
{
    public void PressGold()
    {
        SoundManager.StartSound(3);
        // The call with true decides whether the debit and credit below run. If it returns false,
        // neither resource changes here.
        if (PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Esence, -10, true))
        {
            PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Esence, -10, false);
            PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Money, 100, false);
        }
    }
    public void PressGoldx10()
    {
        SoundManager.StartSound(3);
        if (PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Esence, -100, true))
        {
            PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Esence, -100, false);
            PlayerManager.Instance.PlayerData.ResourceOperation(ResourceType.Money, 1000, false);
        }
    }

    public void Hide()
    {
        SoundManager.StartSound(3);
        GUI_main.Instance.UpdateWindow(WindowType.Trade,false);
    }
}
