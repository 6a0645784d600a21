/*
 * Chooses a help page from the current game state when the window is enabled, then shows only that
 * page's block. Each block's description is filled with localized text. Pages are numbered from 1,
 * and the PressHelpN buttons switch pages directly.
 */
using UnityEngine;

using UnityEngine.UI;
public class HelpMoreWin : AresBehaviour<HelpMoreWin>
{
	public GameObject[] HelpBlocks;
	private void ShowHelp(int number)
	{
		// Only the upper bound is checked, so the number must be at least 1.
		if ((number - 1) < HelpBlocks.Length)//number from 1 
		{
			//hide all
			for (int i = 0; i < HelpBlocks.Length; i++)
			{
				HelpBlocks[i].SetActive((i == (number - 1)));
			}
			// The text id is the page number plus 222. For example, page 3 uses text 225.
			HelpBlocks[number - 1].transform.Find("WinDesc").GetComponent<Text>().text = Localization.Instance.GetText(number + 222);
		}
	}

	public void PressHelp1()
	{
		ShowHelp(1);
	}
	public void PressHelp2()
	{
		ShowHelp(2);
	}
	public void PressHelp3()
	{
		ShowHelp(3);
	}
	public void PressHelp4()
	{
		ShowHelp(4);
	}
	public void PressHelp5()
	{
		ShowHelp(5);
	}
	public void PressHelp6()
	{
		ShowHelp(6);
	}

    public void OnEnable()
    {
		int ind=-1;
		// Priority order: an active global task gives page 2. With a tile board present, real-time
		// mode gives 4, an underlay gives 5, a key gives 6, and otherwise 3. With no board the
		// page is 1.
		if (LocationManager.Instance.GlobalTaskActive)
		{
			ind = 2;
		}
		else
		{
			if (TileManager.Instance.arTileCheks!=null)
			{ 
                if(TileManager.Instance.RealTimeMode)
                {
					ind = 4;//RealTime
				}
				else
				if(TileManager.Instance.HaveUnderlay())
                {
					ind = 5;
				}
				else
				if (TileManager.Instance.HaveKey())
				{
					ind = 6;
				}
                else
                {
					ind = 3;
				}
			}
			else
			{
				ind = 1;
			}
		}

		ShowHelp(ind);
    }

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
