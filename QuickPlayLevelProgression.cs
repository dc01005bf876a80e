using UnityEngine;

/// <summary>
/// Quick play: the one round of the default level, at the speed the player set in the options. A win
/// or a loss ends the game.
/// </summary>
public class QuickPlayLevelProgression : LevelProgression
{
	#region LevelProgression

	protected override void BuildLevels()
	{
		base.BuildLevels();
		// The Speed option maps to the speed as the Loader's quick play maps it: (speed + 2) / 4.
		levels[0].rounds[0].speedMultiplier = (AySingleton<LSApplication>.instance.gameSpeed + 2) * 0.25f;
	}

	public override Outcome CalculateOutcome(bool playerWon)
	{
		return playerWon ? Outcome.GAME_WON : Outcome.GAME_LOST;
	}

	public override void ProcessOutcome(bool playerWon, Outcome roundOutcome)
	{
		// Nothing to move on to: the next quick play starts over.
	}

	public override void ProcessHudSettings(Outcome theOutcome)
	{
		ResultsScreenPanelManager panelManager = GameModerator.GetInstance().panelManager;
		ResultsScreenPanelManager.Panel panel = (theOutcome == Outcome.GAME_WON) ?
			ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN : ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN;
		ChallengeWinScreen.HUDSettings roundSettings = new ChallengeWinScreen.HUDSettings();

		roundSettings.topGraphicButton.active = true;
		roundSettings.topGraphicButton.message = (theOutcome == Outcome.GAME_WON) ? "Round\nComplete" : "Digital\nDestruction";
		roundSettings.middleButton.active = true;
		roundSettings.middleButton.message = "Main Menu";
		roundSettings.middleButton.callback = GameModerator.GetInstance().LoadMenu;

		panelManager.FindPanelObject(panel).GetComponent<RoundScreen>().ActivateScreen(roundSettings);
		panelManager.SetPanel(panel);
	}
	#endregion
}
