/*
 * Keeps a table of times and names in PlayerPrefs, one slot per index under the keys
 * i+"LeaderBoard" and i+"HighScoreName". AddScore inserts a time so the larger times come first.
 * PrintScores reads back the non-zero slots as TimeList pairs, and OrganizeScores cuts a ranked
 * window out of that list around one time.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardScores {
	
	public int newTime;
	
	private int scoreTableContentNumber = 500;
	
	public string name;

	public LeaderboardScores() {
	}
		
		
	/// <summary>
	/// Carries the new entry down the slots, swapping it with each smaller stored time. Example:
	/// slots 50 and 30, adding 40, gives 50, 40, 30. Once it fills an empty slot, the carry becomes
	/// 0 with an empty name, which later empty slots receive.
	/// </summary>
	public void AddScore(string name, float newTime)
	{
		float oldTime = newTime;
		string oldName = name;

	 	for(int i = 0; i < scoreTableContentNumber; i++)
	 	{
			string scoreKey = i + "LeaderBoard";
			string nameKey = i.ToString( ) + "HighScoreName";
			
			if (PlayerPrefs.HasKey(scoreKey))
			{
				if (PlayerPrefs.GetFloat(scoreKey) < oldTime)
				{
					float tempTime = PlayerPrefs.GetFloat(scoreKey);
					string tempName = PlayerPrefs.GetString(nameKey);
					
					PlayerPrefs.SetFloat(scoreKey, oldTime);
					PlayerPrefs.SetString(nameKey, oldName);
					
				 	oldTime = tempTime;
					oldName = tempName;
				
				}
			}
			else
			{
				PlayerPrefs.SetFloat(scoreKey, oldTime);
				PlayerPrefs.SetString(nameKey, oldName);
				
				oldTime = 0;
				oldName = string.Empty;
			}
		}
	}
		
	public List<TimeList> PrintScores()
	{
		List<TimeList> scores = new List<TimeList>();

 	 	for(int i = 0; i <= scoreTableContentNumber; i++)
	 	{
			if (PlayerPrefs.GetFloat(i + "LeaderBoard") == 0f)
			{
				continue;
			}
			
			else
			{
				scores.Add(new TimeList( PlayerPrefs.GetFloat(i + "LeaderBoard"), PlayerPrefs.GetString(i.ToString( ) + "HighScoreName")));
			}
		}
		
		return (scores);
	}
		
	/// <summary>
	/// For each entry equal to totalScoreTime, adds up to two neighbours on each side, skipping
	/// ones already added, and prefixes each name with its 1-based rank. A match at index 1 of ten
	/// gives entries 0 to 3, ranked 1 to 4.
	/// </summary>
	public List<TimeList> OrganizeScores(float totalScoreTime)
	{
		List<TimeList> scores = PrintScores();
		List<TimeList> organizedScores = new List<TimeList>();

		for (int i = 0; i < scores.Count; i++)
		{
			if (scores[i].time == totalScoreTime)
			{
				int startIdx = Mathf.Max(0 , (i - 2));
				int endIdx = Mathf.Min( (i + 2), scores.Count - 1);
				int orgIdx = organizedScores.Count;

				for (int j = startIdx; j <= endIdx; j++)
				{
					if (organizedScores.Contains(scores[j])) continue;
					organizedScores.Add(scores[j]);
					organizedScores[orgIdx].playerName = ((j + 1) + organizedScores[orgIdx].playerName);
					
					orgIdx++;
				}
			}
		}
		
		return (organizedScores);
	}
}
	
public class TimeList 
{
	public float time;
	public string playerName;
	
	public TimeList(float time_, string name)
	{
		time = time_;
		playerName = name;
	}
}
