/*
 * Starts a game when none is running, and pauses and resumes the game panel while other panels
 * cover it.
 */
using UnityEngine;

public class GameScreen : AyPanel 
{
	#region Unity Callbacks

	void Start()
	{
		app = AySingleton<LSApplication>.instance;
		resultsManager = GetComponentInChildren<ResultsScreenPanelManager>();
		gameFactory = FindObjectOfType(typeof(GameFactory)) as GameFactory;
	}
	#endregion

	#region IPanel

	public override void OnPanelActivate()
	{
		// Restores the time scale that was saved when another panel was pushed on top.
		if(wasInStack)
		{
			Time.timeScale = lastTimeScale;
		}

		// With no GameModerator, a game is built, and isLoading stays true until the factory's
		// callback runs.
		if(GameModerator.GetInstance() == null)
		{
			AySingleton<LSApplication>.instance.isLoading = true;
			AyUtil.CallNext(()=> gameFactory.StartGame(OnGameFinishedLoading));
		}
		
		wasInStack = false;
	}
	
	public override void OnPanelDeactivate()
	{
		// GAME still in the stack means a panel now covers it, so time is paused; otherwise the
		// game was left and its results are dismissed.
		wasInStack = app.PanelStackContains(MasterPanelManager.Panel.GAME);

		if(wasInStack)
		{
			lastTimeScale = Time.timeScale;
			Time.timeScale = 0.0f; 
		}
		else
		{
			resultsManager.Dismiss();
		}
	}
	#endregion
	

	private void OnGameFinishedLoading()
	{
		AySingleton<LSApplication>.instance.isLoading = false;
	}

	#region Member Fields

	LSApplication app;
	ResultsScreenPanelManager resultsManager;
	float lastTimeScale;
	bool wasInStack;

	GameFactory gameFactory;
	#endregion
}
