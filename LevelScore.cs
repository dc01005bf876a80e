/*
 * Collects the RoundScore of each round played in a level and sums their CalculateTotal values.
 * Reset empties the list so the next level's sum starts from zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelScore {
	private List<RoundScore> rounds = null;
	
	public LevelScore() {
		rounds = new List<RoundScore>(3);
	}
	
	public void AddRound(RoundScore score) {
		rounds.Add(score);
	}
	
	public void Reset() {
		rounds.Clear();
	}
	
	public int CalculateTotalScore() {
		int result = 0;
		foreach(RoundScore score in rounds) {
			result += score.CalculateTotal();
		}
		
		return result;
	}
}
