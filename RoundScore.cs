/*
 * Scores one round from its completion time, kill score, win flag and remaining lives.
 * CalculateTotal sums those parts plus 1000 points per bits pickup, and LevelScore adds the round
 * totals together. LevelScoreToStarScore maps a level's total to zero to three stars.
 */
using UnityEngine;

public class RoundScore {
	public const int pointsForBitsPickup = 1000;

	public int timeScore;
	public int victoryScore;
	public int killScore;
	public int livesScore;
	public float killCount;
	public int timeSeconds;
	public int bitsEarned;
	public int bitsPickupsEarned;
	
	public RoundScore() {
	}
	
	public int CalculateTotal() {
		return timeScore + victoryScore + killScore + livesScore + bitsPickupsEarned * pointsForBitsPickup;
	}	
	
	public static int CalculateScoreFromKillScore(float killScore) {
		return Mathf.RoundToInt(killScore * 5000.0f);
	}
	
	/// <summary>
	/// Example: finishing in 22.4 s leaves 7.6 s, which rounds to 8 and gives 2400 time points. A
	/// win adds 2000, a kill score of 0.5 gives 2500 and one life left gives 3000. A time of 30 s
	/// or more gives no time points.
	/// </summary>
	public static RoundScore BuildScore(float completionTime, float killScore, bool playerWon, int livesLeft = 0) {
		RoundScore score = new RoundScore();
		float roundTimeLimit = 30.0f;
		float timeLeftToSpare = roundTimeLimit - completionTime;
		float timeScore = timeLeftToSpare > 0 ? (int)Mathf.Round(timeLeftToSpare) * 300 : 0;
		
		score.timeScore = (int)timeScore;
		score.victoryScore = playerWon ? 2000 : 0;
		score.killCount = killScore;
		score.killScore = CalculateScoreFromKillScore(killScore); 
		score.timeSeconds = (int)completionTime;
		score.livesScore = livesLeft * 3000;
		return score;
	}
	
	/// <summary>
	/// Uses the same time scoring as BuildScore and sets every other part to zero.
	/// </summary>
	public static RoundScore BuildBonusScore(float completionTime) {
		RoundScore score = new RoundScore();
		float roundTimeLimit = 30.0f;
		float timeLeftToSpare = roundTimeLimit - completionTime;
		float timeScore = timeLeftToSpare > 0 ? (int)Mathf.Round(timeLeftToSpare) * 300 : 0;
		
		score.timeScore = (int)timeScore;
		score.victoryScore = 0;
		score.killCount = 0;
		score.killScore = 0; 
		score.timeSeconds = (int)completionTime;
		score.livesScore = 0;
		return score;
	}
	
	/// <summary>
	/// Zero means not yet computed; the first call fills it in and later calls reuse it.
	/// </summary>
	private static int maxScoreForStarCalc = 0;
	
	//Magic Numbers staying static in case we need to either dynamically or statically change the grading scale	
	public static int LevelScoreToStarScore(int score) {
		if (maxScoreForStarCalc == 0) {
			int levelCompletionTotalScore = 6000; //500 * 6 points (max) + 3000 points for victory
			int roundCompletionTotalScore = 25000; //5000 * 3 points (max) + 10,000 points for victory
			maxScoreForStarCalc = roundCompletionTotalScore * 3 + levelCompletionTotalScore;
		}
		
		int result = 0;
		
		if (score > 0.9f * maxScoreForStarCalc) {
			result = 3;
		} else if (score > 0.65f * maxScoreForStarCalc) {
			result = 2;
		} else if (score > 0.2f * maxScoreForStarCalc) {
			result = 1;
		}  
		
		return result;
	}
}
