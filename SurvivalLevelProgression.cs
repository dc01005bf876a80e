/*
 * Runs survival mode: levels of three rounds each, where two round wins clear a level and certain
 * losses end the game. After a round, CalculateOutcome updates wins, lives and the HUD and returns
 * the outcome. It also sets endRoundIndex, which ProcessOutcome reads, so it must run first.
 * ProcessNewScore adds each round's total to a running score and submits it when a level or the
 * game is won. ProcessOutcome advances the round or level, or resets everything at game end, and
 * ProcessHudSettings shows the results panel whose buttons restart the scene or load the menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurvivalLevelProgression : LevelProgression {
	//arena specific variables
	private int numberOfWinsForLevel = 0;

	/// <summary>
	/// Shown on the survival HUD. A loss lowers playerLives and a win lowers enemyLives, and both
	/// go back to 2 when a level begins or the game resets.
	/// </summary>
	public int playerLives = 2;
	public int enemyLives = 2;
	/// <summary>
	/// Sum of the match times of wins in the current level, cleared when the level is won or the
	/// game ends.
	/// </summary>
	public float totalScoreTime = 0f;
	private int tournamentScore = 0;
	/// <summary>
	/// Index of the current level's last round, refreshed on each CalculateOutcome call.
	/// </summary>
	private int endRoundIndex = 0;
	private ResultsScreenPanelManager panelManager = null;
	
	
	public SurvivalLevelProgression() : base() {
	}
		
	/// <summary>
	/// Each index also becomes the Level's stageIndex, which selects the arena prefab in
	/// AssignRoundSettings.
	/// </summary>
	protected override void BuildLevels() {
		levels = new List<Level>(8);
		levels.Add(BuildSurvivalLevel(0));
		levels.Add(BuildSurvivalLevel(1));
		levels.Add(BuildSurvivalLevel(2));
		levels.Add(BuildSurvivalLevel(3));
		levels.Add(BuildSurvivalLevel(4));
		levels.Add(BuildSurvivalLevel(5));
		levels.Add(BuildSurvivalLevel(6));
		levels.Add(BuildSurvivalLevel(7));
		levels.Add(BuildSurvivalLevel(8));
	}
	
	private Level BuildSurvivalLevel(int index) {
		Level level = new Level(index, 3);
		Round.LevelMode mode = (Round.LevelMode)index;
		level.rounds.Add(BuildSurvivalRound(1, mode));
		level.rounds.Add(BuildSurvivalRound(2, mode));
		level.rounds.Add(BuildSurvivalRound(3, mode));
		return level;
	}
	
	private Round BuildSurvivalRound(int roundNumber, Round.LevelMode level) {
		// Each round of a level brings one more AI bike. As in the challenge circuit the AI plays
		// MEDIUM from the third level on, and the speed rises from 0.4 by 0.1 a level (choices).
		AIPlayer.DifficultySetting difficulty = (level < Round.LevelMode.LEVEL3) ?
			AIPlayer.DifficultySetting.EASY : AIPlayer.DifficultySetting.MEDIUM;
		// Example: index 3 (LEVEL4) gives MEDIUM at speed 0.4 + 0.3 = 0.7, and round 2 of any
		// level has two AI bikes.
		return new Round(roundNumber, difficulty, 0.4f + 0.1f * (int)level);
	}
	
	/// <summary>
	/// tournamentScore keeps growing across levels until a game win or loss resets it in
	/// ProcessOutcome, so each submission is the whole run's total so far.
	/// </summary>
	public override void ProcessNewScore(LevelProgression.Outcome outcome, RoundScore roundScore, int roundTotal) {
		tournamentScore += roundScore.CalculateTotal();
		
		if (outcome == LevelProgression.Outcome.LEVEL_WON || outcome == LevelProgression.Outcome.GAME_WON) {
			TelvetroHighscores.GetInstance().SubmitSurvivalScore(tournamentScore, curLevelIndex);
		}
	}
	
	/// <summary>
	/// A game win or loss records the game-over score, then resets to level 1 with fresh lives,
	/// score and time. Otherwise a level win moves to the next level's first round and logs that
	/// level as started; any other outcome moves to the next round.
	/// </summary>
	public override void ProcessOutcome(bool playerWon, LevelProgression.Outcome roundOutcome) {
		bool gameOver = (roundOutcome == LevelProgression.Outcome.GAME_LOST
			|| roundOutcome == LevelProgression.Outcome.GAME_WON);
		
		if (!gameOver) {
			if (curRoundIndex == endRoundIndex || roundOutcome == Outcome.LEVEL_WON) {
				curLevelIndex++;
				AySingleton<LSAnalytics>.instance.LevelStarted(curLevelIndex);
				curRoundIndex = 0;
				enemyLives = 2;
				playerLives = 2;
				numberOfWinsForLevel = 0;
				
			} else {
				curRoundIndex++;
			}
		}else{
			
			TelvetroHighscores highscores = TelvetroHighscores.GetInstance();			
			highscores.SurvivalGameOverScore();
			
			curRoundIndex = 0;
			curLevelIndex = 0;
			enemyLives = 2;
			playerLives = 2;
			numberOfWinsForLevel = 0;
			tournamentScore = 0;
			totalScoreTime = 0f;
		}
	}
	
	/// <summary>
	/// Trace: losing round 1 gives ROUND_LOST, and losing round 2 with no wins then gives
	/// GAME_LOST. A win followed by a loss gives ROUND_LOST, and round 3 decides. Winning it makes
	/// two wins, which gives LEVEL_WON, or GAME_WON on the last level. Losing it is a loss in the
	/// last round, which gives GAME_LOST.
	/// </summary>
	public override LevelProgression.Outcome CalculateOutcome(bool playerWon) {
		Outcome outcome = Outcome.GAME_LOST;
		
		Level level = GetCurrentLevel();
		endRoundIndex = level.rounds.Count - 1;

		if (playerWon) {
			numberOfWinsForLevel++;
			enemyLives -= 1;
			
			float timeOfMatch = GameModerator.GetInstance().timeOfMatch;
			totalScoreTime = totalScoreTime + timeOfMatch;
						
			if (numberOfWinsForLevel == 2) {
				totalScoreTime = 0f;
				numberOfWinsForLevel = 0;
				int lastLevelIndex = NumOfLevels() - 1;
				if (curLevelIndex == lastLevelIndex) {
					outcome = Outcome.GAME_WON;
				} else {
					outcome = Outcome.LEVEL_WON;
				}
			} else {
				outcome = Outcome.ROUND_WON;
			}
		} else {
			playerLives -= 1;
			// curRoundIndex 1 is the second round, so this means two losses in a row from the
			// start of the level.
			bool lostFirstRound = numberOfWinsForLevel == 0 && curRoundIndex == 1;
			bool lastRoundOfLevel = curRoundIndex == endRoundIndex;
			
			if (lostFirstRound || lastRoundOfLevel) {
				outcome = Outcome.GAME_LOST;
			} else {
				outcome = Outcome.ROUND_LOST;
			}
		}
		// Needs a GameObject named SurvivalModeHUD with a SurvivalModeHUD component in the scene,
		// or this line throws.
		SurvivalModeHUD survivalHud = GameObject.Find("SurvivalModeHUD").GetComponent<SurvivalModeHUD>();
		
		survivalHud.ChangeScore(playerLives, enemyLives);
		return outcome;
	}
	
	
	/// <summary>
	/// Shows one panel per outcome; any other value, such as UNKNOWN, is only logged as an error.
	/// </summary>
	public override void ProcessHudSettings(Outcome theOutcome) {
		panelManager = GameModerator.GetInstance().panelManager;
		ChallengeWinScreen.HUDSettings roundSettings = new ChallengeWinScreen.HUDSettings();
		
		if (theOutcome == Outcome.GAME_LOST || theOutcome == Outcome.GAME_WON) {
			
			GameObject roundWinPanel = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
			RoundScreen roundWinScreen = roundWinPanel.GetComponent<RoundScreen>();
			roundSettings.topGraphicButton.active = true;
			roundSettings.topGraphicButton.message = theOutcome == Outcome.GAME_WON ? "Congratulations\nyou won" : "Game Over";
			roundSettings.middleButton.active = true;
			roundSettings.middleButton.message = "Main Menu";
			roundSettings.middleButton.callback = GotoMenu;
			
			roundWinScreen.ActivateScreen(roundSettings);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
			
		} else if (theOutcome == Outcome.LEVEL_WON) {
			TelvetroHighscores highscores = TelvetroHighscores.GetInstance();

			GameObject levelWinPanel = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN);
			LevelWinScreen levelWinScreen = levelWinPanel.GetComponent<LevelWinScreen>();
			
			int currentScore = highscores.GetCurrentScore();
			int survivalHighScore = highscores.GetSurvivalHighScore(); 
			//set the scores to be text that the level win screen will display
			roundSettings.topGraphicButton.active = true;
			// On the level win screen the top field shows 0, the middle field the current score
			// and the lives field the survival high score.
			roundSettings.topGraphicButton.message = (0).ToString();
			roundSettings.middleButton.active = true;
			roundSettings.middleButton.message = (currentScore).ToString();			
			roundSettings.livesText.active = true;
			roundSettings.livesText.message = (survivalHighScore).ToString();
			roundSettings.leftButton.active = true;
			roundSettings.leftButton.callback = GotoMenu;
			roundSettings.rightButton.active = true;
			roundSettings.rightButton.callback = NextRound;
			levelWinScreen.ActivateScreen(roundSettings, null);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.SURVIVAL_LEVELWIN_SCREEN);
			
		} else if (theOutcome == Outcome.ROUND_LOST) {			
			GameObject roundLossPanel = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN);
			RoundScreen roundLoseScreen = roundLossPanel.GetComponent<RoundScreen>();
			roundSettings.topGraphicButton.active = true;
			roundSettings.topGraphicButton.message = "Digital\nDestruction";
			roundSettings.middleButton.active = true;
			roundSettings.middleButton.message = "TRY AGAIN";
			roundSettings.middleButton.callback = NextRound;
			roundSettings.livesText.active = true;
			// After the first loss playerLives is 1, so the text reads "1 Life Left".
			roundSettings.livesText.message = playerLives.ToString() + " Life Left";

			roundLoseScreen.ActivateScreen(roundSettings);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN);
			
		} else if (theOutcome == Outcome.ROUND_WON) {
			GameObject roundWinPanel = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
			RoundScreen roundWinScreen = roundWinPanel.GetComponent<RoundScreen>();
			roundSettings.topGraphicButton.active = true;
			roundSettings.topGraphicButton.message = "Round\nComplete";
			roundSettings.middleButton.active = true;
			roundSettings.middleButton.message = "Next Round";
			roundSettings.middleButton.callback = NextRound;
			
			roundWinScreen.ActivateScreen(roundSettings);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
		}
		else Debug.LogError("DON'T KNOW HOW TO HANDLE: " + theOutcome.ToString());
	}
	
	/// <summary>
	/// Reloads the scene. AssignRoundSettings reads curLevelIndex and curRoundIndex as
	/// ProcessOutcome left them.
	/// </summary>
	void NextRound() {
			AySingleton<LSApplication>.instance.RestartScene();
	}
	
	void GotoMenu() {
		// The main menu's scene is loaded again, without the game, as the other modes go back.
		GameModerator.GetInstance().LoadMenu();
	}
}
