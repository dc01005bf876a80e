/*
 * Drives a challenge run through nine hand-built levels, tracking lives, bits, score and the
 * highest unlocked level. After each round the caller gets the result from CalculateOutcome, which
 * also spends a life on a loss. NormalGameRules then calls ProcessNewScore (only on a win),
 * ProcessOutcome, BonusRoundEarned and ProcessHudSettings, in that order. ProcessOutcome advances
 * the round or unlocks the next level, and BonusRoundEarned consumes the unlock flag it sets.
 * ProcessHudSettings picks the results panel, whose buttons reload the scene, change level or open
 * the menu.
 */
using System.Collections.Generic;
using UnityEngine;

// Level index and round index is ZERO BASED
// Level number and round number is NON ZERO BASED
public class ChallengeLevelProgression : LevelProgression
{
		/// <summary>
		/// PlayerPrefs key that holds the highest unlocked level index between sessions.
		/// </summary>
		const string unlockedLevelKey = "ChallengeLastUnlockedLevel";
	
		/// <summary>
		/// Lives remaining in the current level; refilled from the level's startingLives whenever a
		/// level is set, and spent by CalculateOutcome on each loss.
		/// </summary>
		protected int livesLeft;
		private int lastUnlockedLevelIndex;
		/// <summary>
		/// Whole seconds of play summed over the won rounds of the current level; each round's time
		/// is truncated before it is added.
		/// </summary>
		public int gameTime;
	
		private ChallengeWinScreen winHUD;
		
		/// <summary>
		/// Sum of the bits from won rounds in this level; cleared by SetCurrentLevel.
		/// </summary>
		private int bitsEarnedForLevel;
		private LevelScore levelScore;
		/// <summary>
		/// Set by ProcessOutcome when a level win unlocks a new index, and cleared by
		/// BonusRoundEarned, so a bonus can be earned only once per unlock.
		/// </summary>
		private bool justUnlockedLevel;
		private ResultsScreenPanelManager panelManager;
	
		public ChallengeLevelProgression()
		{
				// Defaults to 1 when nothing is stored. The current level is read right away, so
				// the level list must already exist by the time this body runs.
				lastUnlockedLevelIndex = PlayerPrefs.GetInt( unlockedLevelKey, 1 );
				livesLeft = GetCurrentLevel().startingLives;

				levelScore = new LevelScore();
		}

		public override void SetCurrentLevel( int number )
		{
				// As the note above says, number is one-based. NextLevel passes the current number
				// plus one and RestartLevel passes the same number; in both cases lives, bits,
				// score and time start over for that level.
				base.SetCurrentLevel( number );
			
				livesLeft = GetCurrentLevel().startingLives;
			
				bitsEarnedForLevel = 0;
				levelScore.Reset();
				gameTime = 0;
		}
	
		protected override void BuildLevels() 
		{
				levels = new List<Level>( 8 );

				BuildCircuit( AIPlayer.DifficultySetting.EASY, 0.47f );
			
				// Creates one highscore slot per built level, nine with the circuit below;
				// Initialize ignores repeat calls.
				ChHighscores.instance.Initialize( levels.Count );
		}

		private void BuildLevelSeries( int stageIndex, AIPlayer.DifficultySetting difficulty ) 
		{
				Level level = null;
				for( int i = 1; i <= 3; i++ )
				{
						level = new Level( stageIndex, 3 );
						level.startingLives = 4 - i;
		
						for( int j = 1; j <= 3; j++ )
						{
								level.rounds.Add( new Round( j, difficulty, 0.4f * i ) );
						}
			
						levels.Add( level );
				}
		}
	
		public override void ProcessNewScore( Outcome outcome, RoundScore roundScore, int roundTotal )
		{
				// Any of the three win outcomes counts; ROUND_LOST and GAME_LOST add no bits.
				bool didPlayerWin = ( outcome == Outcome.GAME_WON ||
										outcome == Outcome.LEVEL_WON ||
										outcome == Outcome.ROUND_WON );
		
				if( didPlayerWin     )
				{
						bitsEarnedForLevel += roundScore.bitsEarned;
				}
		
				// Every round passed in is added to the level score, and the total is submitted as
				// a highscore only once the level or the whole game is won.
				levelScore.AddRound( roundScore );
			
				if( outcome == Outcome.LEVEL_WON || outcome == Outcome.GAME_WON )
				{
						ChHighscores.instance.SubmitNewScore( curLevelIndex, levelScore.CalculateTotalScore() );
				}
		}
	
		private void BuildCircuit( AIPlayer.DifficultySetting difficulty, float speed )
		{
				// level 1
				levels.Add( BuildCircuitLevel( 5, 1, "tutorial", ArenaThumbnail.ArenaName.LEVEL1, difficulty, 0.47f, new int[]{0 } ) );
		
				// level 2
				levels.Add( BuildCircuitLevel( 5, 5, "level 1", ArenaThumbnail.ArenaName.LEVEL1, difficulty, 0.47f, new int[]{1, 2, 3 } ) );
		
				// Levels 3 to 9 share this speed and MEDIUM difficulty; the first two use the
				// passed difficulty and a speed of 0.47.
				float hardCrazySpeed = 0.8f;
		
				// level 3
				levels.Add( BuildCircuitLevel( 17, 3, "icy beach", ArenaThumbnail.ArenaName.ICY_BEACH, AIPlayer.DifficultySetting.MEDIUM, hardCrazySpeed, new int[]{1, 2, 3 } ) );
		
				// level 4
				levels.Add( BuildCircuitLevel( 0, 3, "the stomp", ArenaThumbnail.ArenaName.STOMP, AIPlayer.DifficultySetting.MEDIUM, hardCrazySpeed, new int[]{1, 2, 3 } ) );	
				
				// level 5
				levels.Add( BuildCircuitLevel( 6, 3, "X", ArenaThumbnail.ArenaName.X, AIPlayer.DifficultySetting.MEDIUM, hardCrazySpeed, new int[]{1, 2, 3 } ) );	
		
				// level 6
				levels.Add( BuildCircuitLevel( 7, 3, "Sandscape", ArenaThumbnail.ArenaName.SPIKE_PIT, AIPlayer.DifficultySetting.MEDIUM, hardCrazySpeed, new int[]{1, 2, 3 } ) );	
		
				// level 7
				levels.Add( BuildCircuitLevel( 8, 3, "Tower", ArenaThumbnail.ArenaName.TOWER, AIPlayer.DifficultySetting.MEDIUM, hardCrazySpeed, new int[]{1, 2, 3 } ) );	
		
				// level 8
				levels.Add( BuildCircuitLevel( 9, 3, "Gauntlet", ArenaThumbnail.ArenaName.GAUNTLET, AIPlayer.DifficultySetting.MEDIUM, hardCrazySpeed, new int[]{1, 2, 3 } ) );	
		
				// level 9
				levels.Add( BuildCircuitLevel( 11, 3, "Jungle", ArenaThumbnail.ArenaName.TEMPLE, AIPlayer.DifficultySetting.MEDIUM, hardCrazySpeed, new int[]{1, 2, 3 } ) );	
		}
	
		/// <summary>
		/// Builds one round per entry in aiNumbers, each with that many AI bikes. The first level
		/// therefore has a single round with no AI, and the others have three rounds with one, two
		/// and three AI.
		/// </summary>
		private Level BuildCircuitLevel( int stageIndex, int startingLives, string name, ArenaThumbnail.ArenaName image, AIPlayer.DifficultySetting difficulty, float speed, params int[] aiNumbers )
		{
				Level level = new Level( stageIndex, 3 );
				level.startingLives = startingLives;
				level.name = name;
				level.arenaImageType = image;
				foreach( int numOfAI in aiNumbers )
				{
						level.rounds.Add( new Round( numOfAI, difficulty, speed ) );
				}
		
				return level;
		}
	
		public int NumOfLives()
		{
				return livesLeft;
		}

		public int GetLastUnlockedArenaIndex()
		{
				return lastUnlockedLevelIndex;
		}
		
		#region Outcome Processing

		public override void ProcessOutcome( bool playerWon, Outcome roundOutcome )
		{
				if( roundOutcome == Outcome.ROUND_WON )
				{
						// The round index advances only on a round win. CalculateOutcome later
						// compares it with the level's last round index.
						curRoundIndex++;
						gameTime += (int)GameModerator.GetInstance().timeOfMatch;
				}
				else if( roundOutcome == Outcome.LEVEL_WON )
				{
						// Example: winning level index 1 with lastUnlockedLevelIndex 1 unlocks
						// index 2, stores it and sets the flag. Replaying level index 0 gives 1,
						// which is not higher, so nothing changes and no bonus follows.
						int newMaxLevelIndex = curLevelIndex+1;
				
						if( newMaxLevelIndex > lastUnlockedLevelIndex )
						{
								lastUnlockedLevelIndex = newMaxLevelIndex;
								justUnlockedLevel = true;
								PlayerPrefs.SetInt( unlockedLevelKey, lastUnlockedLevelIndex );
						}
				}
		}

		public override bool BonusRoundEarned( Outcome roundOutcome )
		{
				bool earned = false;
			
				// add bonus level
				if( roundOutcome == Outcome.LEVEL_WON && justUnlockedLevel )
				{
						justUnlockedLevel = false;
						// Odd level indices 1, 3, 5 and 7 earn a bonus, that is, the second,
						// fourth, sixth and eighth levels. The last level, index 8, yields
						// GAME_WON instead and so never reaches this point.
						earned = (curLevelIndex % 2 == 1); // every other level
				}
				
				return earned;
		}

		public override Outcome CalculateOutcome( bool playerWon )
		{
				Outcome outcome = Outcome.GAME_LOST;
				
				Level curLevel = GetCurrentLevel();

				if( playerWon )
				{
						// did they complete the level
						int lastRoundIndex = curLevel.rounds.Count - 1;
				
						// The tutorial level has one round, so lastRoundIndex is 0 and its first
						// win already completes the level; the three-round levels need
						// curRoundIndex 2.
						if( curRoundIndex == lastRoundIndex )
						{
								// did they change the world?
								int lastLevelIndex = NumOfLevels() - 1;
					
								if( curLevelIndex == lastLevelIndex )
								{
										outcome = Outcome.GAME_WON;
								}
								else
								{
										outcome = Outcome.LEVEL_WON;
								}
						}
						else
						{
								outcome = Outcome.ROUND_WON;
						}
				}
				else // player lost
				{					
						// This changes state, so it must run exactly once per finished round. With
						// 3 lives a loss leaves 2 and gives ROUND_LOST; with 1 life it leaves 0
						// and gives GAME_LOST. A count already at 0 stays at 0 and also gives
						// GAME_LOST.
						if( livesLeft > 0 )
						{
								livesLeft--;
						}
				
						if( livesLeft == 0 )
						{
								outcome = Outcome.GAME_LOST;
						}
						else
						{
								outcome = Outcome.ROUND_LOST;
						}
				}
				
				return outcome;
		}
	
		public override void ProcessHudSettings( Outcome theOutcome )
		{
				// A pending bonus round takes precedence over the outcome, so even a LEVEL_WON
				// shows the bonus panel instead of the next-level panel. Its button reloads the
				// scene without changing the level.
				bool bonusRoundNext = (AySingleton<GameMode>.instance as TelvetroGameMode).bonusRoundNext;
				panelManager = GameModerator.GetInstance().panelManager;
				GameObject winGameObject = panelManager.FindPanelObject( ResultsScreenPanelManager.Panel.CHALLENGE_WIN_SCREEN );
				ChallengeWinScreen winHUD = winGameObject.GetComponent<ChallengeWinScreen>();
				ChallengeWinScreen.HUDSettings unifiedSettings = new ChallengeWinScreen.HUDSettings();
		
				if( bonusRoundNext )
				{
						LevelWinScreen bonusRoundScreen = panelManager.GetPanelScript<LevelWinScreen>( ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN );
						// buttons
						unifiedSettings.topGraphicButton.active = true;
						unifiedSettings.topGraphicButton.message = bitsEarnedForLevel.ToString();
						unifiedSettings.middleButton.active = true;
						unifiedSettings.middleButton.message = levelScore.CalculateTotalScore().ToString();
						unifiedSettings.livesText.active = true;
						// Remaining lives shown against the level's starting lives, for example 2
						// OF 3.
						unifiedSettings.livesText.message = livesLeft.ToString() + " OF " + GetCurrentLevel().startingLives.ToString();
						unifiedSettings.leftButton.active = true;
						unifiedSettings.leftButton.message = "get bonus";
						unifiedSettings.leftButton.callback = AySingleton<LSApplication>.instance.RestartScene;
						unifiedSettings.rightButton.active = false;
				
						LevelWinScreen.Settings bonusRoundSettings = new LevelWinScreen.Settings();
						bonusRoundSettings.title = "bonus round\nearned";
				
						bonusRoundScreen.ActivateScreen( unifiedSettings, bonusRoundSettings );
						// activate this panel
						panelManager.SetPanel( ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN );
				}
				else if( theOutcome == Outcome.GAME_LOST )
				{
						GameObject loseGameObject = panelManager.FindPanelObject( ResultsScreenPanelManager.Panel.GAME_OVER );
						GameOverScreen gameOverHUD = loseGameObject.GetComponent<GameOverScreen>();
				
						// buttons
						unifiedSettings.topGraphicButton.active = true;
						unifiedSettings.topGraphicButton.message = bitsEarnedForLevel.ToString();
						unifiedSettings.middleButton.active = true;
						unifiedSettings.middleButton.message = levelScore.CalculateTotalScore().ToString();
						unifiedSettings.livesText.active = true;
						// curRoundIndex is zero-based and grows only on wins, so it equals the
						// rounds already completed in this level, for example 1 OF 3 after one won
						// round.
						unifiedSettings.livesText.message = curRoundIndex.ToString() + " OF " + GetCurrentLevel().rounds.Count.ToString();
						unifiedSettings.leftButton.active = true;
						unifiedSettings.leftButton.message = "main menu";
						// Both buttons report the level as lost to analytics before leaving.
						// Restart goes through RestartLevel, so the level's lives and score are
						// reset.
						unifiedSettings.leftButton.callback = ()=> {AySingleton<LSAnalytics>.instance.LevelFinished( LSAnalytics.GameResult.LOSE ); GotoMenu();};
						unifiedSettings.rightButton.active = true;
						unifiedSettings.rightButton.callback = ()=> {AySingleton<LSAnalytics>.instance.LevelFinished( LSAnalytics.GameResult.LOSE ); RestartLevel();};
						unifiedSettings.rightButton.message = "Restart";
				
						LevelWinScreen.Settings gameOverSettings = new LevelWinScreen.Settings();
						gameOverSettings.title = "GAME\nOVER";
						gameOverSettings.info3Title = "ROUNDS COMPLETE";
				
						gameOverHUD.ActivateScreen( unifiedSettings, gameOverSettings );
		
						// activate this panel
						panelManager.SetPanel( ResultsScreenPanelManager.Panel.GAME_OVER );
				}
				else if( theOutcome == Outcome.LEVEL_WON )
				{
						GameObject levelWinGameObject = panelManager.FindPanelObject( ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN );
						LevelWinScreen levelWinHUD = levelWinGameObject.GetComponent<LevelWinScreen>();
						// buttons
						unifiedSettings.topGraphicButton.active = true;
						unifiedSettings.topGraphicButton.message = bitsEarnedForLevel.ToString();
						unifiedSettings.middleButton.active = true;
						unifiedSettings.middleButton.message = levelScore.CalculateTotalScore().ToString();
						unifiedSettings.livesText.active = true;
						unifiedSettings.livesText.message = livesLeft.ToString() + " OF " + GetCurrentLevel().startingLives.ToString();
						unifiedSettings.leftButton.active = true;
						unifiedSettings.leftButton.message = "main menu";
						unifiedSettings.leftButton.callback = GameModerator.GetInstance().LoadMenu;
						unifiedSettings.rightButton.active = true;
						unifiedSettings.rightButton.message = "Next level";
						// NextLevel moves one level number forward, resetting lives, bits and
						// score before reloading.
						unifiedSettings.rightButton.callback = NextLevel;
				
						levelWinHUD.ActivateScreen( unifiedSettings, null );
			
						// activate this panel
						panelManager.SetPanel( ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN );
				
						// Persists the purchases, including the bits NormalGameRules added for the
						// winning round, which that class does not save itself.
						AySingleton<LSApplication>.instance.purchases.Save();
				}
				else if( theOutcome == Outcome.GAME_WON )
				{
						GameObject levelWinGameObject = panelManager.FindPanelObject( ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN);
						LevelWinScreen levelWinHUD = levelWinGameObject.GetComponent<LevelWinScreen>();
						LevelWinScreen.Settings gameWonSettings = new LevelWinScreen.Settings();
						gameWonSettings.title = "Congratulations\nyou won";
				
						// buttons
						unifiedSettings.topGraphicButton.active = true;
						unifiedSettings.topGraphicButton.message = bitsEarnedForLevel.ToString();
						unifiedSettings.middleButton.active = true;
						unifiedSettings.middleButton.message = levelScore.CalculateTotalScore().ToString();
						unifiedSettings.livesText.active = true;
						unifiedSettings.livesText.message = livesLeft.ToString() + " OF " + GetCurrentLevel().startingLives.ToString();
						unifiedSettings.leftButton.active = true;
						unifiedSettings.leftButton.message = "main menu";
						unifiedSettings.leftButton.callback = GameModerator.GetInstance().LoadMenu;
						// There is no level after the last one, so only the menu button is
						// offered.
						unifiedSettings.rightButton.active = false;
				
						levelWinHUD.ActivateScreen( unifiedSettings, gameWonSettings );
			
						// activate this panel
						panelManager.SetPanel( ResultsScreenPanelManager.Panel.CHALLENGE_LEVELWIN_SCREEN );
						AySingleton<LSApplication>.instance.purchases.Save();
				}
				else if( theOutcome == Outcome.ROUND_LOST )
				{
						GameObject roundLoseGameObject = panelManager.FindPanelObject( ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN );
						RoundScreen roundLoseHUD = roundLoseGameObject.GetComponent<RoundScreen>();
				
						// buttons
						unifiedSettings.topGraphicButton.active = true;
						unifiedSettings.topGraphicButton.message = "Digital\nDestruction";
						unifiedSettings.livesText.message = livesLeft.ToString() + " lives left";
						unifiedSettings.livesText.active = true;
						unifiedSettings.middleButton.active = true;
						unifiedSettings.middleButton.message = "TRY AGAIN";
						// TryAgain only reloads the scene without calling SetCurrentLevel, so the
						// reduced lives, the round index and the score carry into the retry.
						unifiedSettings.middleButton.callback = TryAgain;
				
						roundLoseHUD.ActivateScreen( unifiedSettings );
				
						// activate this panel
						panelManager.SetPanel( ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN );
				}
				else if( theOutcome == Outcome.ROUND_WON )
				{
						GameObject roundWinGameObject = panelManager.FindPanelObject( ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN );
						RoundScreen roundWinHUD = roundWinGameObject.GetComponent<RoundScreen>();
				
						// buttons
						unifiedSettings.topGraphicButton.active = true;
						unifiedSettings.topGraphicButton.message = "Round\nComplete";
						unifiedSettings.middleButton.active = true;
						unifiedSettings.middleButton.message = "Next Round";
						// ProcessOutcome has already advanced the round index, since
						// NormalGameRules calls it before this method.
						unifiedSettings.middleButton.callback = AySingleton<LSApplication>.instance.RestartScene;
				
						roundWinHUD.ActivateScreen( unifiedSettings );
				
						// activate this panel
						panelManager.SetPanel( ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN );			
				}
				else
				{
						// Unhandled outcomes only log an error; no panel is activated.
						Debug.LogError("DON'T KNOW HOW TO HANDLE: " + theOutcome.ToString() );	
				}
		}
		#endregion
	
		#region Callbacks
		public Level GetLevelCurrent()
		{
				return GetCurrentLevel();
		}
		void GotoArenaScene()
		{
				AySingleton<LSApplication>.instance.GoBackToGUIPanel( MasterPanelManager.Panel.ARENA_SELECT );
		}

		void GotoMenu()
		{
				GameModerator.GetInstance().LoadMenu();
		}
	
		void NextLevel()
		{
				SetCurrentLevel( CurrentLevelNumber() + 1 );
				AySingleton<LSApplication>.instance.RestartScene();
		}

		public override void RestartLevel()
		{
				// Reapplies the current level number to reset lives, bits, score and time, then
				// calls RestartSceneAtPowerups rather than RestartScene.
				SetCurrentLevel( CurrentLevelNumber() );
				AySingleton<LSApplication>.instance.RestartSceneAtPowerups();
		}

		void TryAgain()
		{
				AySingleton<LSApplication>.instance.RestartScene();
		}
		#endregion
}
