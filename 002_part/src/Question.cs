/*
 * Yes/no dialog: Init sets the message and the callbacks, and OK or No runs its callback before
 * closing through PressExit. Every button is ignored unless the Question window is the active menu
 * window.
 */
using UnityEngine;

using UnityEngine.UI;

public class Question : AresBehaviour<Question>
{
	public delegate void Answer();
	public Text tmMessage;
	private MenuType type = MenuType.Question;
	private Answer Ok;
	private Answer No;


	public void Init(string message, Answer ok = null, Answer no = null)
	{
		//Init answers
		Ok = ok;
		// Both callbacks are replaced on every Init, so any callback left out becomes null instead
		// of carrying over.
		No = no;
		tmMessage.text = message;
	}

	public void PressExit()
	{
		if (AresBehaviour<MainMenu>.Instance.isActiveWindow(type))
		{
			SoundManager.StartSound(3, false, SoundManager.SoundType.GameEvent, 0f);
			AresBehaviour<MainMenu>.Instance.Show(MenuType.Question, false);
		}
	}

	public void PressOk()
	{
		if (AresBehaviour<MainMenu>.Instance.isActiveWindow(type))
		{
			if (Ok != null)
				Ok();

			// The callback runs first, then the dialog closes.
			PressExit();
		}
	}

	public void PressNo()
	{
		if (AresBehaviour<MainMenu>.Instance.isActiveWindow(type))
		{
			if (No != null)
				No();
			PressExit();
		}
	}
}
