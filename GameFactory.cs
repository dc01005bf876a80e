using System;
using UnityEngine;

/// <summary>
/// Starts the game of the current game mode in the main scene. The scene keeps the moderator and
/// the loader inactive until then, so the loader is handed its settings before it wakes.
/// </summary>
public class GameFactory : MonoBehaviour
{
	#region Member Fields

	public GameModerator moderator;
	public Loader loader;
	#endregion

	#region Public

	/// <summary>
	/// Builds the round the mode's rules call for and calls onLoaded once it is built.
	/// </summary>
	public void StartGame(Action onLoaded)
	{
		TelvetroGameMode mode = AySingleton<GameMode>.instance as TelvetroGameMode;
		TelvetroGameMode.GameRules rules = mode.StartRound();

		moderator.StartModeRound(mode);
		loader.settings = rules.BuildLoaderSettings();
		loader.gameObject.active = true;

		if(rules.GetRulesType() == TelvetroGameMode.GameRulesType.TUTORIAL)
		{
			AySingleton<TutorialGameRules>.instance.Activate();
		}

		onLoaded();
	}
	#endregion
}
