/// <summary>
/// The screens that show how a round ended, over the game's HUD.
/// </summary>
public class ResultsScreenPanelManager : PanelStateManager<ResultsScreenPanelManager.Panel>
{
	#region Classes

	public enum Panel
	{
		/// <summary>
		/// Passed to the base as its "none" value: it has no scene object, and setting it hides
		/// every screen.
		/// </summary>
		NONE,

		ROUND_WIN_SCREEN,
		ROUND_LOSE_SCREEN,
		CHALLENGE_WIN_SCREEN,
		CHALLENGE_LEVELWIN_SCREEN,
		GAME_OVER,
		SURVIVAL_LEVELWIN_SCREEN,
		TUTORIAL_LOSE_SCREEN
	}
	#endregion

	#region Initialization

	public ResultsScreenPanelManager() : base(Panel.NONE)
	{
		// Each name must match a scene object that is active when the scene wakes, because the
		// base's Awake finds it by name and then hides it.
		AddPanel(Panel.ROUND_WIN_SCREEN, "[Panel] RoundWinScreen");
		AddPanel(Panel.ROUND_LOSE_SCREEN, "[Panel] RoundLoseScreen");
		AddPanel(Panel.CHALLENGE_WIN_SCREEN, "[Panel] ChallengeWinScreen");
		AddPanel(Panel.CHALLENGE_LEVELWIN_SCREEN, "[Panel] ChallengeLevelWinScreen");
		AddPanel(Panel.GAME_OVER, "[Panel] GameOverScreen");
		AddPanel(Panel.SURVIVAL_LEVELWIN_SCREEN, "[Panel] SurvivalLevelWinScreen");
		AddPanel(Panel.TUTORIAL_LOSE_SCREEN, "[Panel] TutorialLoseScreen");
	}
	#endregion
}
