/// <summary>
/// Holds one round's settings: the number of AI bikes, their difficulty and the speed multiplier. A
/// LevelMode value is a level index cast to the enum, so LEVEL1 is index 0.
/// </summary>
public class Round {
	public enum LevelMode { LEVEL1, LEVEL2, LEVEL3, LEVEL4, LEVEL5, LEVEL6, LEVEL7, LEVEL8, }
	
	public int numOfAI = 0;
	public AIPlayer.DifficultySetting aiDifficulty = AIPlayer.DifficultySetting.EASY;
	public float speedMultiplier = 1.0f;
	
	public Round(int ai, AIPlayer.DifficultySetting difficulty_, float speed) {
		numOfAI = ai;
		aiDifficulty = difficulty_;
		speedMultiplier = speed;
	}
}
