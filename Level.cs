/*
 * Holds one level: its rounds and its stage index, which AssignRoundSettings uses to pick the
 * arena prefab from the factory's arena list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level {
	public int startingLives;
	public int stageIndex;
	public List<Round> rounds;
	public string name;
	public ArenaThumbnail.ArenaName arenaImageType;	

	public Level(int index, int approxNumOfRounds = 3) {
		stageIndex = index;
		rounds = new List<Round>(approxNumOfRounds);
		name = "uknown arena";
	}
}
