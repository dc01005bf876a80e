using UnityEngine;

/// <summary>
/// This class has methods that handle the OnPress InputDelegate of the back and mainMenu buttons
/// </summary>
public class CreditsScreen: MonoBehaviour
{
	#region Member Fields

	public UIButton mainMenuButton;
	public UIButton backButton;

	#endregion

	#region Unity Callbacks

	void Start()
	{
		backButton.SetInputDelegate(BackButtonPress);
		mainMenuButton.SetInputDelegate(MainMenuButtonPress);
	}
	#endregion
	
	#region Event Callbacks

	/// <summary>
	/// Taps return to the main menu instead of just popping one panel.
	/// </summary>
	private void MainMenuButtonPress(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.GoBackToMainMenu(false);
		}
	}

	private void BackButtonPress(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PopGUIPanel();
		}
	}
	#endregion
}
