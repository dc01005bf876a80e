using UnityEngine;
using System.Collections.Generic;

/**
 * This is a container of all levels and handles level progression logic.
 * This base class has support for ability to advance to another level
 * only via completion of levels that precede it, but progression logic 
 * can be overriden in child classes for more complex progression schemes
 * such as bonus levels or positional rewards.
 * 
 * Current Assumptions: TelvetroGameMode is currently the only object using this.
 * This also depends on TelvetroGameMode to process the level outcome (make 
 * changes to this object's state BEFORE calling TelvetroGameMode.ProcessLevelOutcome)
 * and ask for level info AFTER calling TelvetroGameMode.ProcessLevelOutcome.
 */
public abstract class LevelProgression {
	//outcomes given to this object by GameModerator that tells it 
	//game status so it can process information accordingly
	public enum Outcome {
		UNKNOWN,
		ROUND_WON,
		ROUND_LOST,
		LEVEL_WON,
		GAME_WON,
		GAME_LOST,
	}

	public struct RoundSettings {
		public GameObject arenaPrefab;
		public AIPlayer.DifficultySetting aiDifficulty;
		public int numOfAiBikes;
		public float speedMultiplier;
	}
	
	protected int curLevelIndex; //level number is (levelIndex + 1)
	protected int curRoundIndex;
	protected List<Level> levels;
	
	public LevelProgression() {
		BuildLevels();
		curRoundIndex = 0;
		curLevelIndex = 0;
	}
	
	/**
	 * Returns the level given a 1-based index. (level 1 is at index 0)
	 * Used by view to build a list of levels to display to player.
	 */
	public Level GetLevel(int number) {
		// Out-of-range numbers return null instead of throwing.
		if (number >= 1 && number <= levels.Count) { 
			return levels[number - 1];
		}
		return null;
	}
			
	/**
	 * The default set round function behavior sets rounds on a 1-levelIndexNum
	 * basis, unless number is out of bounds (in which case it does its best 
	 * to map to a valid level. 
	 */
	public virtual void SetCurrentLevel(int number) {
		// Clamps out-of-range input, so 0 selects level 1 and a too-large number selects the last
		// level; the round always resets to the first.
		int newLevelNum = Mathf.Clamp(number, 1, levels.Count);
		curLevelIndex = newLevelNum - 1;
		curRoundIndex = 0;
		AySingleton<LSAnalytics>.instance.LevelStarted(curLevelIndex);
	}
	
	/// <summary>
	/// Called from the base constructor, before subclass field initializers beyond the base have
	/// run in the derived body, so overrides may rely only on their own field initializers.
	/// </summary>
	protected virtual void BuildLevels() {
		levels = new List<Level>(3);
		Level level = new Level(0, 3);

		level.rounds.Add(new Round(1, AIPlayer.DifficultySetting.EASY, 0.4f));
		levels.Add(level);
	}
	
	public Level GetCurrentLevel() {
		return levels[curLevelIndex];
	}	
	
	public abstract LevelProgression.Outcome CalculateOutcome(bool playerWon);
	
	public abstract void ProcessOutcome(bool playerWon, LevelProgression.Outcome roundOutcome);

	/**
	 * This method is expected to be called after a score has been calculated.
	 * Sub-classes will override this method if they want to process the score.
	 */
	public virtual void ProcessNewScore(LevelProgression.Outcome outcome, RoundScore roundScore, int roundTotal) {
		//do nothing by default
	}
	
	public int CurrentLevelNumber() {
		return curLevelIndex + 1;
	}
	
	public int CurrentRoundNumber() {
		return curRoundIndex + 1;
	}
	
	public int NumOfLevels() {
		return levels.Count;
	}
	
	public int NumOfRounds() {
		return GetCurrentLevel().rounds.Count;
	}
	
	public virtual void ProcessHudSettings(Outcome theOutcome) {
		
	}
	
	public virtual bool BonusRoundEarned(Outcome roundOutcome) {
		return false;
	}
	
	public virtual void RestartLevel() {
		this.SetCurrentLevel(this.CurrentLevelNumber());
		AySingleton<LSApplication>.instance.RestartScene();
	}

	/// <summary>
	/// Throws if curRoundIndex is past the rounds of the current level; stageIndex selects the
	/// arena prefab.
	/// </summary>
	public void AssignRoundSettings(out LevelProgression.RoundSettings settings) {
		Level curLevel = GetCurrentLevel();
		Round curRound = curLevel.rounds[curRoundIndex];
		settings.aiDifficulty = curRound.aiDifficulty;
		settings.arenaPrefab = AySingleton<GameObjectFactory>.instance.newArenas[curLevel.stageIndex];
		settings.numOfAiBikes = curRound.numOfAI;
		settings.speedMultiplier = curRound.speedMultiplier;
	}
}
