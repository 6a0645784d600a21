/*
 * Lists profile folders from the save location in the NameProfiles slots, labelling unused slots
 * with localized text 13, which acts as the empty-slot marker. IndexProfile (1-based) holds the
 * selected slot and is shared by every button handler. Select, create, delete and exit act on that
 * slot. Init runs on every enable, resets the highlights, reloads the names and preselects the
 * last used player. New profiles get their own folder containing a binary-serialized PlayerEntity
 * file.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

public class Profiles : AresBehaviour<Profiles>
{
    /// <summary>
    /// The button handlers act only while this window is the active menu window.
    /// </summary>
    private MenuType type = MenuType.Profile;
	private int IndexProfile = 1;
	/// <summary>
	/// Starts at -1 so the first press can never count as a double press.
	/// </summary>
	private float lastPressProfile = -1;
	private Color Standart = new Color(0.34f, 0.29f, 0.21f, 0.38f);
	private Color Select = new Color(0.68f, 0.44f, 0, 0.38f);
	private Image Selected;

	public Text[] NameProfiles;

	public void PressExit()
	{
        if(AresBehaviour<MainMenu>.Instance.isActiveWindow(type))
        {
			SoundManager.StartSound(3, false, SoundManager.SoundType.GameEvent, 0f);
			// An occupied slot closes the window and loads that name as the player. An empty slot
			// opens name entry instead.
			if (NameProfiles[IndexProfile - 1].text != Localization.Instance.GetText(13))
			{
				//Close this window
				AresBehaviour<MainMenu>.Instance.Show(MenuType.Profile, false);
				//Load this Profile
				AresBehaviour<Main>.Instance.UpdatePlayerName(NameProfiles[IndexProfile - 1].text);
			}
			else
			{
				// Enter new name
				AresBehaviour<MainMenu>.Instance.Show(MenuType.EnterName, true);
			}
		}
	}

    void OnEnable()
    {
		Init();
    }

	//Profiles
	public void PressProfile1()
	{
		PressProfile(1);
	}
	public void PressProfile2()
	{
		PressProfile(2);
	}
	public void PressProfile3()
	{
		PressProfile(3);
	}
	public void PressProfile4()
	{
		PressProfile(4);
	}
	public void PressProfile5()
	{
		PressProfile(5);
	}
	public void PressProfile6()
	{
		PressProfile(6);
	}
	public void PressProfile7()
	{
		PressProfile(7);
	}

	public void PressProfile(int num)
	{
		// A second press within 0.2 s acts as Exit. For example, presses at 5.00 and 5.15 give
		// 5.20 > 5.15. PressExit runs before IndexProfile is updated, so it uses the previously
		// selected slot.
		if (lastPressProfile + 0.2f > Time.time) 
		{
			PressExit();
		}
		lastPressProfile = Time.time;
		
		if (Selected != null)
			Selected.color = Standart;
		// The highlight is drawn on the Image of the label's parent.
		Selected = NameProfiles[num - 1].transform.parent.GetComponent<Image>();
		Selected.color = Select;
		IndexProfile = num;

	}


	public void Init()
	{
		for (int i = 0; i < NameProfiles.Length; i++)
		{
			NameProfiles[i].transform.parent.GetComponent<Image>().color = Standart;
		}

		//find folders and add profile names.
		List<string> dirs = new List<string>();
		// Folder names become profile names in the order GetDirectories returns them. Slots beyond
		// the folder count get the empty marker, and folders beyond the slot count are not shown.
		DirectoryInfo dir = new DirectoryInfo(LocationManager.Instance.GetPathSaveLocation());
		foreach (DirectoryInfo di in dir.GetDirectories())
		{
			dirs.Add(di.Name);
		}

		string[] Files = new string[dirs.Count];
		dirs.CopyTo(Files);
		for (int i = 0; i < NameProfiles.Length; i++)
		{
			if (i < Files.Length)
			{
				if (Files[i] != null)
				{
					NameProfiles[i].text = Files[i];
				}
				else
				{
					NameProfiles[i].text = Localization.Instance.GetText(13);
				}
			}
			else
			{
				NameProfiles[i].text = Localization.Instance.GetText(13);
			}
		}

		//Last name profile
		string LastNameProfile = PlayerPrefs.GetString("LastPlayerName", Localization.Instance.GetText(15));
		for (int i = 0; i < NameProfiles.Length; i++)
		{
			if (NameProfiles[i].text == LastNameProfile)
			{
				PressProfile(i + 1);
				break;
			}
		}
	}

	public void PressDelete()
	{
		
		if (AresBehaviour<MainMenu>.Instance.isActiveWindow(type))
		{
			SoundManager.StartSound(3, false, SoundManager.SoundType.GameEvent, 0f);
			// Only an occupied slot can be deleted. DeleteProfile is passed as the confirmation
			// dialog's OK callback.
			if (NameProfiles[IndexProfile - 1].text != Localization.Instance.GetText(13))
			{
				//Ask for confirmation
				AresBehaviour<MainMenu>.Instance.Show(MenuType.Question,true);
				AresBehaviour<Question>.Instance.Init(Localization.Instance.GetText(16), DeleteProfile);
			}
		}
	}

	public void DeleteProfile()
	{

		// Removes the profile folder and all of its contents, then marks the slot empty. The
		// selection stays on that slot.
		System.IO.Directory.Delete(LocationManager.Instance.GetPathSaveLocation() + "/" + NameProfiles[IndexProfile - 1].text, true);
		NameProfiles[IndexProfile - 1].text = Localization.Instance.GetText(13);
	}

	private void SaveNewProfile(string nameSave)
	{
		BinaryFormatter bf = new BinaryFormatter();
		string Path_SaveLoaction = LocationManager.Instance.GetPathSaveLocation() + nameSave + "/";
		//Check for and create the local directory
		if (!(Directory.Exists(Path_SaveLoaction)))
		{
			Directory.CreateDirectory(Path_SaveLoaction);
		}
		PlayerEntity Entity = new PlayerEntity(nameSave);
		// FileMode.Create overwrites any existing progress file with the same name.
		using (Stream stream = new FileStream(Path_SaveLoaction + "/Progress" + Entity.PlayerName + ".dat", FileMode.Create, FileAccess.Write, FileShare.None))
		{
			bf.Serialize(stream, Entity);
		}
	}

	public void PressCreate()
	{

		if (AresBehaviour<MainMenu>.Instance.isActiveWindow(type))
		{
			SoundManager.StartSound(3, false, SoundManager.SoundType.GameEvent, 0f);
			// If the selected slot is occupied, the first empty slot is selected instead. With no
			// empty slot, text 18 is shown.
			if (NameProfiles[IndexProfile - 1].text == Localization.Instance.GetText(13))
			{
				//Input Name
				AresBehaviour<MainMenu>.Instance.Show(MenuType.EnterName,true);
			}
			else
			{
				//Find Empty Field
				for (int i = 0; i < NameProfiles.Length; i++)
				{
					if (NameProfiles[i].text == Localization.Instance.GetText(13))
					{
						PressProfile(i + 1);
						//Input Name
						AresBehaviour<MainMenu>.Instance.Show(MenuType.EnterName, true);
						return;
					}
				}
				//Attention No Empty place
				AresBehaviour<MainMenu>.Instance.Show(MenuType.Attention,true);
				AresBehaviour<Attention>.Instance.Init(Localization.Instance.GetText(18));
			}
		}
	}

	
	internal bool AddProfileifCorrect(string newName)
	{
		// The duplicate check uses the untrimmed name. The emptiness check trims it, so "  " is
		// rejected as invalid.
		if(ProfileExists(newName))
        {
			//Show Message Profile Exists
			AresBehaviour<MainMenu>.Instance.Show(MenuType.Attention, true);
			AresBehaviour<Attention>.Instance.Init(Localization.Instance.GetText(17));
			return false;
		}

		if (IsStartorEmptyName(newName.Trim()))
		{
			//Show Message Invalid Name
			AresBehaviour<MainMenu>.Instance.Show(MenuType.Attention, true);
			AresBehaviour<Attention>.Instance.Init(Localization.Instance.GetText(19));
			return false;
		}

		// The untrimmed name is stored in the selected slot and saved to disk.
		NameProfiles[IndexProfile - 1].text = newName;
		SaveNewProfile(NameProfiles[IndexProfile - 1].text);
		return true;
	}

	private bool IsStartorEmptyName(string newName)
	{
		if (newName == string.Empty)
			return true;
		if (newName == Localization.Instance.GetText(13))
			return true;
		return false;
	}

	private bool ProfileExists(string newName)
	{
		// Compares only against visible slot labels, using exact, case-sensitive equality.
		for (int i = 0; i < NameProfiles.Length; i++)
		{
			if (NameProfiles[i].text == newName)
				return true;
		}
		return false;
	}

}
