/*
 * Runs a standard round. IsGameOver ends it when at most one bike or no human is left. OnGameOver
 * turns the result into an outcome, awards bits on a win, reports analytics and hands the outcome
 * to the LevelProgression. The calls run in a fixed order: CalculateOutcome, ProcessNewScore on a
 * win, ProcessOutcome, BonusRoundEarned, then ProcessHudSettings. BonusRoundEarned must follow
 * ProcessOutcome because the bonus check reads state that ProcessOutcome sets.
 */
using UnityEngine;
using System;

public class NormalGameRules : TelvetroGameMode.GameRules
{
		private LevelProgression progression;

		#region public
		public NormalGameRules( LevelProgression progression_ )
		{
				progression = progression_;
		}

		public bool IsGameOver( GameModerator mod )
		{
				// A single remaining bike ends the round even when it belongs to the human, and so
				// does the loss of every human bike.
				return mod.bikesLeft.Count <= 1 || mod.humansLeft.Length == 0;
		}

		public void OnGameOver( bool playerWon, BikeScript winningBike, out bool doPowerupsCarryOver,out bool bonusRoundEarned )
		{
				// moderator
				GameModerator moderator = GameModerator.GetInstance();
				
				// level
				LevelProgression.Outcome outcome = progression.CalculateOutcome( playerWon );

				// score
				GameMode mode = AySingleton<GameMode>.instance;
		
				RoundScore roundScore = null;
		
				if( playerWon )
				{
						float roundTime = moderator.timeOfMatch;
				
						float killScore = moderator.CalculateKillScoreForBike( mode.firstPlayer.color );

						// Remaining lives count toward the score only in challenge mode; any other
						// mode passes 0.
						int lives = ( mode.GetGameModeName() == GameMode.Name.CHALLENGE ) ? (mode as ChallengeGameMode).challengeProgression.NumOfLives() : 0;
						roundScore = RoundScore.BuildScore( roundTime, killScore, playerWon, lives );
				
						roundScore.bitsPickupsEarned = moderator.firstPlayerInfo.bikeScript.numCoinsCollected;
				
						int totalScore = roundScore.CalculateTotal();
				
						// One bit per thousand points, rounded, so 2300 points give 2 bits; the
						// purchases are not saved here.
						int bitsEarned = Mathf.RoundToInt( totalScore/1000.0f );
						// award bits
						AySingleton<LSApplication>.instance.purchases.bits.val += bitsEarned;
				
						roundScore.bitsEarned = bitsEarned;
				
						progression.ProcessNewScore( outcome, roundScore, totalScore );
				}
		
				LSAnalytics.GameResult result = (LSAnalytics.GameResult)(playerWon?0:1);
				// CurrentRoundNumber is one-based, so subtracting one gives the zero-based index;
				// roundScore stays null for a lost round.
				int roundIndex = progression.CurrentRoundNumber() - 1;
				AySingleton<LSAnalytics>.instance.RoundFinished( result, roundIndex, roundScore );
		
				if( outcome == LevelProgression.Outcome.LEVEL_WON || outcome == LevelProgression.Outcome.GAME_WON )
				{
						AySingleton<LSAnalytics>.instance.LevelFinished( result );
				}
		
				// Power-ups carry over on every outcome except losing the whole game.
				doPowerupsCarryOver = outcome != LevelProgression.Outcome.GAME_LOST;

				progression.ProcessOutcome( playerWon, outcome );
				
				// bonus round
				bonusRoundEarned = progression.BonusRoundEarned( outcome );

				// hud
				progression.ProcessHudSettings( outcome );		
		}

		public Loader.Settings BuildLoaderSettings()
		{
				Loader.Settings settings = new Loader.Settings();
		
				LevelProgression.RoundSettings roundSettings;
				progression.AssignRoundSettings( out roundSettings );
		
				settings.arenaPrefab = roundSettings.arenaPrefab;
				settings.numOfHumans = 1;
				settings.numOfAI = roundSettings.numOfAiBikes;
				settings.speedMultiplier = roundSettings.speedMultiplier;
				settings.isSpawningObstacles = false;
				settings.numOfSpawningObstacles = 0;
				settings.useNewAI = false;
				settings.aiDifficulty = roundSettings.aiDifficulty;
				settings.aiColorPreference.Enqueue( "Pink" );
				settings.aiColorPreference.Enqueue( "Green" );
				settings.aiColorPreference.Enqueue( "Blue" );
				settings.aiColorPreference.Enqueue( "Yellow" );
				
				return settings;
		}

		public TelvetroGameMode.GameRulesType GetRulesType()
		{
				return TelvetroGameMode.GameRulesType.NORMAL;
		}
		#endregion
}
