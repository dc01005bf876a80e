/*
 * Runs a bonus round for one human against one AI in a fixed arena. IsGameOver ends the round when
 * the player's bike dies or no bit capsules remain. OnGameOver turns the round score into bits,
 * saves purchases, reports analytics and shows the round screen, whose button moves the shared
 * LevelProgression to the next level. OnGameOver reads bitsLeft as IsGameOver last computed it, so
 * IsGameOver must run at least once before it.
 */
using UnityEngine;

public class BonusGameRules : TelvetroGameMode.GameRules
{	
		#region members
		private LevelProgression progression;

		/// <summary>
		/// Capsules still on the arena, recomputed on each IsGameOver call; for example, 20 initial
		/// capsules with 18 collected leaves 2.
		/// </summary>
		private int bitsLeft;
		#endregion

		
		#region public methods
		public BonusGameRules( LevelProgression progression_ )
		{
				progression = progression_;
		}
		
		public bool IsGameOver( GameModerator mod )
		{
				BikeScript bike = mod.firstPlayerInfo.bikeScript;
	
				bitsLeft = mod.arena.initialNumberOfBitsCapsules -  bike.numCoinsCollected;

				return !bike.IsAlive() || bitsLeft <= 0;
		}

		public void OnGameOver( bool playerWon, BikeScript winningBike, out bool doPowerupsCarryOver,out bool bonusRoundEarned )
		{
				GameModerator moderator = GameModerator.GetInstance();
		
				float bonusRoundTime = moderator.timeOfMatch;
		
				RoundScore roundScore = RoundScore.BuildBonusScore( bonusRoundTime );
		
				roundScore.bitsPickupsEarned = moderator.firstPlayerInfo.bikeScript.numCoinsCollected;
		
				int totalScore = roundScore.CalculateTotal();
		
				// One bit per thousand points, rounded: a total of 4700 gives 4.7 and so 5 bits.
				int bitsEarned = Mathf.RoundToInt( totalScore/1000.0f );
				AySingleton<LSApplication>.instance.purchases.bits.val += bitsEarned;
				AySingleton<LSApplication>.instance.purchases.Save();
		
				roundScore.bitsEarned = bitsEarned;
				
				// The value is 0 when the round ended with every capsule collected and 1
				// otherwise, such as when the bike died first.
				LSAnalytics.GameResult result = (LSAnalytics.GameResult)(bitsLeft<=0?0:1);
				AySingleton<LSAnalytics>.instance.BonusRoundFinished( result, roundScore );
				
				doPowerupsCarryOver = true;

				// A bonus round never reports another bonus round as earned.
				bonusRoundEarned = false;
		
				// Configure Panel
				ResultsScreenPanelManager panelManager = moderator.panelManager;
				
				ChallengeWinScreen.HUDSettings unifiedSettings = new ChallengeWinScreen.HUDSettings();
				GameObject roundLoseGameObject = panelManager.FindPanelObject( ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN );
				RoundScreen roundLoseHUD = roundLoseGameObject.GetComponent<RoundScreen>();
		
				// buttons
				unifiedSettings.topGraphicButton.active = true;
				unifiedSettings.topGraphicButton.message = "Bonus Round\nComplete";
				unifiedSettings.livesText.message = bitsEarned.ToString() + " bits earned";
				unifiedSettings.livesText.active = true;
				unifiedSettings.middleButton.active = true;
				unifiedSettings.middleButton.message = "NEXT LEVEL";
				// Moves the progression one level number forward before reloading the scene. For
				// ChallengeLevelProgression this also goes through SetCurrentLevel, which resets
				// that level's lives, bits and score.
				unifiedSettings.middleButton.callback = () =>
				{
						progression.SetCurrentLevel(progression.CurrentLevelNumber() + 1);
						AySingleton<LSApplication>.instance.RestartScene();
				};
		
				roundLoseHUD.ActivateScreen( unifiedSettings );
		
				// activate this panel
				panelManager.SetPanel( ResultsScreenPanelManager.Panel.ROUND_LOSE_SCREEN );
		}

		public Loader.Settings BuildLoaderSettings()
		{
				Loader.Settings settings = new Loader.Settings();
				settings.arenaPrefab = AySingleton<GameObjectFactory>.instance.newArenas[1]; 
				settings.numOfHumans = 1;
				settings.numOfAI = 1;
				settings.speedMultiplier = 0.6f;
				settings.isSpawningObstacles = false;
				settings.numOfSpawningObstacles = 0;
				settings.useNewAI = false;
				settings.aiDifficulty = AIPlayer.DifficultySetting.MEDIUM;
				settings.createBitsFactory = false;
				settings.aiColorPreference.Enqueue( "Pink" );
				settings.aiColorPreference.Enqueue( "Green" );
				settings.aiColorPreference.Enqueue( "Blue" );
				settings.aiColorPreference.Enqueue( "Yellow" );
		
				return settings;
		}

		public TelvetroGameMode.GameRulesType GetRulesType()
		{
				return TelvetroGameMode.GameRulesType.BONUS;
		}
		#endregion
}
