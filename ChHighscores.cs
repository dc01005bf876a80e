/*
 * Keeps one best score per challenge level, both in memory and in a JSON file. Initialize sizes a
 * zero-filled array once and then overlays the saved values. SubmitNewScore replaces a score only
 * when the new one is higher, then rewrites the whole file; reads return 0 before initialization
 * or past the end of the array.
 */
using UnityEngine;
using SelraLin;

public class ChHighscores : AySingleton<ChHighscores>
{
		const string highscoreFileName = "cHighscores.dat";
	
		private int[] highscores;
	
		public ChHighscores()
		{
		}

		public void SubmitNewScore( int levelIndex, int newScore )
		{
				if( IsInitialized() && (newScore > highscores[levelIndex]) ) 
				{
						highscores[levelIndex] = newScore;
						Save();
				}
		}
	
		public int GetHighscoreForLevel( int levelIndex )
		{
				return IsInitialized() && levelIndex < highscores.Length ? highscores[levelIndex] : 0;
		}

		public bool IsInitialized()
		{
				return !(highscores == null);
		}

		public void Initialize( int numOfLevels )
		{
				// A later call with a different level count is ignored, so the first caller fixes
				// the array size.
				if( IsInitialized() )
				{
						return;
				}
		
				highscores = new int[numOfLevels];
				for( int i = 0; i < numOfLevels; i++ )
				{
						highscores[i] = 0;
				}
		
				Load();
		}
		
		void Save()
		{
				JSObject scoresJsObj = new JSObject();
		
				scoresJsObj.Set( "scores", highscores );
		
				string jsonToSave = scoresJsObj.ToJSON();
		
				AyUtil.StringToFile( jsonToSave, highscoreFileName, true );
		}
	
		void Load()
		{
				string serializedData = AyUtil.StringFromFile( highscoreFileName, true );
				if( serializedData != string.Empty )
				{
						JSObject jsonObj = JSObject.FromJSON( serializedData );
						if( jsonObj != null && jsonObj.ToString() != "null" )
						{
								if( jsonObj.Has( "scores" ) )
								{
										JSObject scoresJsObj = jsonObj["scores"];
								
										// Keys are level indices stored as strings; saved entries
										// at or beyond the current array length are dropped.
										foreach( string levelKey in scoresJsObj.GetKeys() )
										{
												int levelIndex = int.Parse( levelKey );
												if( levelIndex < highscores.Length )
												{
														highscores[levelIndex] = scoresJsObj.Get<int>( levelKey );
												}
										}
								}
						}
				}
		}
}
