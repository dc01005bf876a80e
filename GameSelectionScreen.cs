/*
 * Routes taps on four buttons: each of the three mode buttons builds its game mode and then pushes
 * the same bike selection panel, while the back button pops the current panel. Only tap events
 * act; all other pointer events are ignored.
 */
using UnityEngine;

public class GameSelectionScreen : MonoBehaviour 
{
	#region Unity Callbacks

	void Start()
	{
		// Set before any delegate is added, so every mode handler already has the panel to push
		// when a tap arrives.
		nextPanel = MasterPanelManager.Panel.BIKE_SELECTION;

		challengeButton.SetInputDelegate(OnChallengeInput);
		survivalButton.SetInputDelegate(OnSurvivalInput);
		quickPlayButton.SetInputDelegate(OnQuickPlayInput);
		backButton.SetInputDelegate(OnBackButton);
	}
	#endregion

	public UIButton challengeButton;
	public UIButton survivalButton;
	public UIButton quickPlayButton;
	public UIButton backButton;
	#region Event Callbacks

	private void OnChallengeInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// The game mode is built before the push, so the bike screen's OnEnable reads the new
			// mode.
			GameMode.BuildGameMode(GameMode.Name.CHALLENGE);
			AySingleton<LSApplication>.instance.PushGUIPanel(nextPanel); 
		}
	}
	
	private void OnSurvivalInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			GameMode.BuildGameMode(GameMode.Name.SURVIVAL);
			AySingleton<LSApplication>.instance.PushGUIPanel(nextPanel); 
		}
	}
	
	private void OnQuickPlayInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			GameMode.BuildGameMode(GameMode.Name.QUICK_PLAY);
			AySingleton<LSApplication>.instance.PushGUIPanel(nextPanel); 
		}
	}

	/// <summary>
	/// Back pops the panel without building or clearing a game mode, so the last mode built stays
	/// in place.
	/// </summary>
	private void OnBackButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PopGUIPanel(); 
		}
	}
	#endregion

	#region Member Fields

	private MasterPanelManager.Panel nextPanel;

	#endregion
}
