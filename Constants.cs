using System;
using UnityEngine;

/// <summary>
/// Scene indices and tuning values of NewMenu's game. The values are choices where no caller fixes
/// them; each says so.
/// </summary>
[Serializable]
public class Constants
{
	// Scene 0 is the app's main scene (LSApplication). OnlineMenu is 4 because NewMenu loads 4 for "Online"; the
	// rest are a choice: the single-player flow first, then the online flow, then the game.
	public static int MenuScene = 1;
	public static int BikeScene = 2;
	public static int ArenaScene = 3;
	public static int OnlineMenu = 4;
	public static int OnlineLobby = 5;
	public static int OnlineScene = 6;
	public static int GameScene = 7;

	// The master server lists hosts by this game type (a choice).
	public static string OnlineGameTypeName = "OnlineDeathmatch";

	// The deathmatch inventory is saved one digit per slot, so a slot index stays below 10; the
	// control layouts place slots 0 to 3 on the left and 4 on from the right (6 is a choice).
	public static int PowerupInventorySize = 6;

	// AIPlayer3 skips checking the obstacles behind a jump above this random value (a choice).
	public static float AIJumpProbability = 0.5f;
	// Loader gives a bike the older AIPlayer below this random value (a choice: half each).
	public static float OldAISpawnProbability = 0.5f;

	// Camera orbit speeds in degrees per unscaled second (choices).
	public static float PowerupBulletTimeRotation = 30.0f;
	public static float DeathBulletTimeRotation = 15.0f;

	// A forcefield flickers for this many seconds before it switches (a choice).
	public static float ForcefieldStaticThreshold = 0.5f;

	// Added to the influence map where a powerup appears. Negative lowers the cost there, so the
	// AI is drawn to it, as a bike's death spot is (a choice).
	public static float PowerupInfluence = -10.0f;
	// A new powerup flickers for this many seconds (a choice).
	public static float PowerupStaticTime = 1.0f;

	// When the AI uses a powerup: ranges in metres, speed factors in seconds of travel (choices).
	public static float RangeTriggerGhost = 20.0f;
	public static float RangeTriggerBulletTime = 15.0f;
	public static float SpeedTriggerGhost = 1.0f;
	public static float SpeedTriggerAccel = 3.0f;
	public static float SpeedTriggerBulletTime = 1.0f;

	// Fire particle sizes as factors of SpeedFire.fireSize (choices).
	public static float minSpeedFireEmissionFactor = 0.5f;
	public static float maxSpeedFireEmissionFactor = 1.0f;
}
