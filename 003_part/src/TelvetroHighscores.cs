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
				if( newScore > GetCurrentScore() )
				{
						currentHighscore = newScore;
						PlayerPrefs.SetInt( telvetroHighscoreKey, newScore );
				}
		}

		public void SubmitSurvivalScore( int survivalScore, int levelIndex )
		{
				string levelIndexName = levelIndex + "LevelScore";
				// The first score for a level is written as-is, which means the comparison below
				// fails on that first call.
				if( !PlayerPrefs.HasKey( levelIndexName ) )
				{
						PlayerPrefs.SetInt( levelIndexName, survivalScore );
				}
				int SurvivalLevelScore = PlayerPrefs.GetInt( levelIndexName );
				if( SurvivalLevelScore < survivalScore )
				{
						SurvivalLevelScore = survivalScore;
						PlayerPrefs.SetInt( levelIndexName, survivalScore );
				}
				SubmitNewScore( survivalScore );
		}
	
		public void SurvivalGameOverScore()
		{
				for(int i = 0; i < 10; i++)
				{
						string levelLevelIndex = i + "HighScores";
						string YourScore = i + "LevelScore";
						if( !PlayerPrefs.HasKey( levelLevelIndex ) )
						{
								PlayerPrefs.SetInt( levelLevelIndex, PlayerPrefs.GetInt( YourScore ) );
						}
						int highscore = PlayerPrefs.GetInt( YourScore );
						if( highscore > PlayerPrefs.GetInt( levelLevelIndex ) )
						{
								PlayerPrefs.SetInt( levelLevelIndex, highscore );
						}
						// The per-run level score is merged into the lasting best and then
						// deleted, so the next survival run starts from empty.
						PlayerPrefs.DeleteKey( YourScore );
				}
		}
	
		public int GetLevelHighScore( int levelIndex )
		{
				int ScoreTotal = 0;
				// levelIndex here is one-based: the stored keys use levelIndex minus one. A best
				// of zero gives way to the per-run score.
				if( PlayerPrefs.HasKey( levelIndex - 1 + "HighScores" ) )
				{
						ScoreTotal = PlayerPrefs.GetInt( levelIndex - 1 + "HighScores" );
						if( ScoreTotal == 0 || ScoreTotal < PlayerPrefs.GetInt( levelIndex - 1 + "LevelScore" ) )
						{
								ScoreTotal = PlayerPrefs.GetInt( levelIndex - 1 + "LevelScore" );
						}
				}
				else
				{
						ScoreTotal = PlayerPrefs.GetInt( levelIndex - 1 + "LevelScore" );
				}
				return ScoreTotal;
		}
	
		public int GetSurvivalHighScore()
		{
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
				// This is an insertion into a descending table. The displaced entry moves down one
				// slot each step, so a new score ripples through all 500 slots. The first empty
				// slot takes whatever is being carried, then zero.
				for( int i = 0; i < scoreTableContentNumber; i++ )
				{
						string newTimeKey = i + "LeaderBoard";
						string newTimeName = i.ToString() + "HighScoreName";
						if( PlayerPrefs.HasKey( newTimeKey ) )
						{
								if( PlayerPrefs.GetFloat( newTimeKey ) < newScore)
								{
										tempScore = PlayerPrefs.GetFloat( newTimeKey );
										tempName = PlayerPrefs.GetString( newTimeName );
										PlayerPrefs.SetFloat( newTimeKey, newScore );
										PlayerPrefs.SetString( newTimeName, newName );
										newScore = tempScore;
										newName = tempName;
								}
						}
						else
						{
								PlayerPrefs.SetFloat( newTimeKey, newScore );
								PlayerPrefs.SetString( newTimeName, newName );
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
				List<TimeList> plusList = new List<TimeList>();
				for( int i = 0; i <= scoreTableContentNumber; i++)
				{
						// Slots holding zero count as empty and are skipped. This loop also reads
						// one slot past the 500 that AddScore fills.
						if( PlayerPrefs.GetFloat( i + "LeaderBoard" ) == 0.0f)
						{
								continue;
						}
						plusList.Add( new TimeList( PlayerPrefs.GetFloat( i + "LeaderBoard" ), PlayerPrefs.GetString( i.ToString() + "HighScoreName" ) ) );
			
				}
				return plusList;
		}

		public List<TimeList> OrganizeScores( float totalScoreTime )
		{
				List<TimeList> plusList = PrintScores();
				List<TimeList> tempPlusList = new List<TimeList>();
				for( int i = 0; i < plusList.Count; i++)
				{
						if( plusList[ i ].time == totalScoreTime )
						{
								// This takes a window of up to two entries on each side of the
								// match, clamped to the list ends. Example: a match at index 0 of
								// a 10-entry list yields indexes 0 through 2.
								int tempRank = Mathf.Max( 0, i - 2 );
								int tempRankMax = Mathf.Min( i + 2, plusList.Count - 1 );
								int tempIndex = tempPlusList.Count;
								for( int j = tempRank; j <= tempRankMax; j++ )
								{
										if( tempPlusList.Contains( plusList[ j ] ) ) continue;
										tempPlusList.Add( plusList[ j ] );
										// This prefixes each name with its one-based rank. The
										// entries are shared with the list returned by
										// PrintScores, so those are changed too.
										tempPlusList[ tempIndex ].playerName = ( j + 1 ) + tempPlusList[ tempIndex ].playerName;
										tempIndex++;
								}
						}
				}
				return tempPlusList;
		}
}
