using UnityEngine;

/// <summary>
/// The game the player chose on the game selection screen; it lives until the main menu shows again.
/// </summary>
public class GameMode : AySingleton<GameMode>
{
	#region Classes

	public enum Name
	{
		CHALLENGE,
		SURVIVAL,
		QUICK_PLAY
	}

	public class PlayerSettings
	{
		// Blue is bike 0, the one a player who picks no bike plays.
		public string color = "Blue";
		public string name = "";
	}
	#endregion

	#region Member Fields

	public PlayerSettings firstPlayer = new PlayerSettings();

	protected Name modeName;
	#endregion

	#region Public

	/// <summary>
	/// Replaces the current game mode with a new one of that name, on its level progression.
	/// </summary>
	public static void BuildGameMode(Name name)
	{
		DestroyInstance();
		GameObject modeObject = new GameObject("GameMode");

		switch(name)
		{
			case Name.CHALLENGE:
				modeObject.AddComponent<ChallengeGameMode>().Initialize(name, new ChallengeLevelProgression());
				break;
			case Name.SURVIVAL:
				modeObject.AddComponent<TelvetroGameMode>().Initialize(name, new SurvivalLevelProgression());
				break;
			case Name.QUICK_PLAY:
				modeObject.AddComponent<TelvetroGameMode>().Initialize(name, new QuickPlayLevelProgression());
				break;
		}
	}

	/// <summary>
	/// A challenge goes on from the bike to the choice of its level; the other modes to the game.
	/// </summary>
	public BikeSelectionPhase.Settings BuildBikeSelectionSettings()
	{
		BikeSelectionPhase.Settings settings = new BikeSelectionPhase.Settings();
		if(modeName == Name.CHALLENGE)
		{
			settings.nextPanel = MasterPanelManager.Panel.ARENA_SELECT;
		}
		return settings;
	}

	public Name GetGameModeName()
	{
		return modeName;
	}

	/// <summary>
	/// A random kind among the first currentRound kinds of powerup data, so later rounds bring more
	/// kinds into play (a choice: the callers only pass a fixed round).
	/// </summary>
	public PowerupType CalculateNextPowerupType(int currentRound)
	{
		PowerupData[] data = AySingleton<GameObjectFactory>.instance.powerupData;
		return data[Random.Range(0, Mathf.Min(currentRound, data.Length))].ptype;
	}
	#endregion
}
