/*
 * Stores scores in PlayerPrefs through a lazily created shared instance. It keeps one overall
 * highscore under a fixed key, plus per-level survival scores under "<index>LevelScore", which
 * SurvivalGameOverScore folds into "<index>HighScores" for indices 0 to 9. It also keeps a
 * leaderboard of float entries with names under "<slot>LeaderBoard" and "<slot>HighScoreName",
 * which AddScore keeps in descending order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TelvetroHighscores 
{
		private static TelvetroHighscores _instance = null;

		public static TelvetroHighscores GetInstance()
		{
				if( _instance == null )
				{
						 _instance = new TelvetroHighscores();
				}
		
				return _instance;
		}

		const string telvetroHighscoreKey = "TelvetroHighscore";
		private GameModerator moderator;
		private int currentHighscore;

		/*********************************
		 * 
		 * The score table stuff,
		 * 
		 ********************************/
		//this is how many scores the game table will display, set to 500
		private int scoreTableContentNumber = 500;
		/**********************************/
	
		public TelvetroHighscores()
		{
		}
	
		public void SubmitNewScore( int newScore )
		{
				// GetCurrentScore reads the stored value, which is 0 when the key is missing, so
				// any positive first score is kept.
				if( newScore > GetCurrentScore() )
				{
						currentHighscore = newScore;
						PlayerPrefs.SetInt( telvetroHighscoreKey, newScore );
				}
		}

		public void SubmitSurvivalScore( int survivalScore, int levelIndex )
		{
				string levelScoreKey = levelIndex + "LevelScore";
				// The first score for a level is written as-is, which means the comparison below
				// fails on that first call.
				if( !PlayerPrefs.HasKey( levelScoreKey ) )
				{
						PlayerPrefs.SetInt( levelScoreKey, survivalScore );
				}
				int storedLevelScore = PlayerPrefs.GetInt( levelScoreKey );
				if( storedLevelScore < survivalScore )
				{
						PlayerPrefs.SetInt( levelScoreKey, survivalScore );
				}
				SubmitNewScore( survivalScore );
		}
	
		public void SurvivalGameOverScore()
		{
				// For each of the ten level slots, the run's score raises the stored best if it is
				// higher. The run score is then deleted, so the next run starts with empty level
				// scores.
				for(int i = 0; i < 10; i++)
				{
						string highScoresKey = i + "HighScores";
						string levelScoreKey = i + "LevelScore";
						if( !PlayerPrefs.HasKey( highScoresKey ) )
						{
								PlayerPrefs.SetInt( highScoresKey, PlayerPrefs.GetInt( levelScoreKey ) );
						}
						int levelScore = PlayerPrefs.GetInt( levelScoreKey );
						if( levelScore > PlayerPrefs.GetInt( highScoresKey ) )
						{
								PlayerPrefs.SetInt( highScoresKey, levelScore );
						}
						PlayerPrefs.DeleteKey( levelScoreKey );
				}
		}
	
		public int GetLevelHighScore( int levelIndex )
		{
				int highScore = 0;
				// Key digits come from levelIndex minus one, so a call with 3 reads "2HighScores"
				// and "2LevelScore". A stored best of 0, or one below the current run's score, is
				// replaced by the run's score.
				if( PlayerPrefs.HasKey( levelIndex - 1 + "HighScores" ) )
				{
						highScore = PlayerPrefs.GetInt( levelIndex - 1 + "HighScores" );
						if( highScore == 0 || highScore < PlayerPrefs.GetInt( levelIndex - 1 + "LevelScore" ) )
						{
								highScore = PlayerPrefs.GetInt( levelIndex - 1 + "LevelScore" );
						}
				}
				else
				{
						highScore = PlayerPrefs.GetInt( levelIndex - 1 + "LevelScore" );
				}
				return highScore;
		}
	
		public int GetSurvivalHighScore()
		{
				// Sums only the level scores of the run in progress; after SurvivalGameOverScore
				// deletes them, this returns 0.
				int totalScoresAdded = 0;
				for(int i = 0; i < 10; i++)
				{
						if( PlayerPrefs.HasKey( i + "LevelScore" ) )
						{
								totalScoresAdded += PlayerPrefs.GetInt( i + "LevelScore" );
						}
				}
				return totalScoresAdded;
		}

		public void AddScore( string name, float newTime )
		{
				float newScore = newTime;
				string newName = name;
				float tempScore;
				string tempName;
				// Inserts into the descending table by carrying each displaced entry down. With
				// stored 90 and 50, adding 70 keeps 90, swaps 70 into slot 1, then writes the
				// carried 50 into the first empty slot. An equal score goes below the existing
				// one. Once placed, the carry becomes 0 with an empty name, so later empty slots
				// receive zero entries, which PrintScores skips.
				for( int i = 0; i < scoreTableContentNumber; i++ )
				{
						string scoreKey = i + "LeaderBoard";
						string nameKey = i.ToString() + "HighScoreName";
						if( PlayerPrefs.HasKey( scoreKey ) )
						{
								if( PlayerPrefs.GetFloat( scoreKey ) < newScore)
								{
										tempScore = PlayerPrefs.GetFloat( scoreKey );
										tempName = PlayerPrefs.GetString( nameKey );
										PlayerPrefs.SetFloat( scoreKey, newScore );
										PlayerPrefs.SetString( nameKey, newName );
										newScore = tempScore;
										newName = tempName;
								}
						}
						else
						{
								PlayerPrefs.SetFloat( scoreKey, newScore );
								PlayerPrefs.SetString( nameKey, newName );
								newScore = 0.0f;
								newName = string.Empty;
						}
				}
		}
	
		public int GetCurrentScore()
		{
				currentHighscore = PlayerPrefs.GetInt( telvetroHighscoreKey );
				return currentHighscore;
		}
	
		public List<TimeList> PrintScores()
		{
				List<TimeList> scores = new List<TimeList>();
				for( int i = 0; i <= scoreTableContentNumber; i++)
				{
						// Slots holding 0, including missing keys, are left out.
						if( PlayerPrefs.GetFloat( i + "LeaderBoard" ) == 0.0f)
						{
								continue;
						}
						scores.Add( new TimeList( PlayerPrefs.GetFloat( i + "LeaderBoard" ), PlayerPrefs.GetString( i.ToString() + "HighScoreName" ) ) );
			
				}
				return scores;
		}

		public List<TimeList> OrganizeScores( float totalScoreTime )
		{
				List<TimeList> scores = PrintScores();
				List<TimeList> organizedScores = new List<TimeList>();
				for( int i = 0; i < scores.Count; i++)
				{
						if( scores[ i ].time == totalScoreTime )
						{
								// Takes a window of up to two entries on either side of each entry
								// whose time matches; a match at index 1 of ten gives indices 0 to
								// 3. Entries already taken are skipped, and each added name is
								// prefixed with its one-based rank.
								int startIndex = Mathf.Max( 0, i - 2 );
								int endIndex = Mathf.Min( i + 2, scores.Count - 1 );
								int organizedIndex = organizedScores.Count;
								for( int j = startIndex; j <= endIndex; j++ )
								{
										if( organizedScores.Contains( scores[ j ] ) ) continue;
										organizedScores.Add( scores[ j ] );
										organizedScores[ organizedIndex ].playerName = ( j + 1 ) + organizedScores[ organizedIndex ].playerName;
										organizedIndex++;
								}
						}
				}
				return organizedScores;
		}
}
