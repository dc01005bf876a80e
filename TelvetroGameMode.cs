using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A game mode played round by round on a level progression: each round is played by rules (normal,
/// bonus or tutorial) that build the round's game and decide when and how it ends.
/// </summary>
public class TelvetroGameMode : GameMode
{
	#region Classes

	public interface GameRules
	{
		bool IsGameOver(GameModerator mod);
		void OnGameOver(bool playerWon, BikeScript winningBike, out bool doPowerupsCarryOver, out bool bonusRoundEarned);
		Loader.Settings BuildLoaderSettings();
		GameRulesType GetRulesType();
	}

	public enum GameRulesType
	{
		NORMAL,
		BONUS,
		TUTORIAL
	}
	#endregion

	#region Member Fields

	public LevelProgression progression;
	// The rules of the round being played.
	public GameRules rules;
	// Set while the rules end a round that earned a bonus round; the results panel reads it then.
	public bool bonusRoundNext;

	// The player's powerups carried into the next round, by slot.
	private List<PowerupType> carriedPowerups = new List<PowerupType>();
	// No powerup type: GameObjectFactory.GetDataFor finds no data for it, so its slot stays empty.
	private const PowerupType noPowerup = (PowerupType)(-1);
	#endregion

	#region Public

	/// <summary>
	/// The game starts at the first level of the progression.
	/// </summary>
	public void Initialize(Name name, LevelProgression progression_)
	{
		modeName = name;
		progression = progression_;
		progression.SetCurrentLevel(1);
	}

	/// <summary>
	/// Chooses the rules of the round about to start: the bonus round when one was earned, else the
	/// mode's own.
	/// </summary>
	public GameRules StartRound()
	{
		if(bonusRoundNext)
		{
			bonusRoundNext = false;
			rules = new BonusGameRules(progression);
		}
		else
		{
			rules = BuildRules();
		}

		return rules;
	}

	/// <summary>
	/// The rules end the round. They set bonusRoundNext themselves, before their results panel reads
	/// it; the player's powerups are kept for the next round when the rules say they carry over.
	/// </summary>
	public void OnGameOver(bool playerWon, BikeScript winningBike)
	{
		bool doPowerupsCarryOver;
		rules.OnGameOver(playerWon, winningBike, out doPowerupsCarryOver, out bonusRoundNext);

		carriedPowerups.Clear();
		if(doPowerupsCarryOver)
		{
			foreach(PowerupData held in GameModerator.GetInstance().firstPlayerInfo.bikeScript.powerups.holdingPowerups)
			{
				carriedPowerups.Add(held != null ? held.ptype : noPowerup);
			}
		}
	}

	/// <summary>
	/// Takes the powerup carried in that slot out for the new round's bike.
	/// </summary>
	public PowerupType UtilizeSlot(int slot)
	{
		PowerupType type = noPowerup;
		if(slot < carriedPowerups.Count)
		{
			type = carriedPowerups[slot];
			carriedPowerups[slot] = noPowerup;
		}
		return type;
	}

	/// <summary>
	/// Puts a bought powerup in the first empty one of the next round's slots; false when all are
	/// filled.
	/// </summary>
	public bool FillSlot(PowerupType type, int slotCount)
	{
		while(carriedPowerups.Count < slotCount)
		{
			carriedPowerups.Add(noPowerup);
		}
		int slot = carriedPowerups.IndexOf(noPowerup);
		if(slot >= 0)
		{
			carriedPowerups[slot] = type;
		}
		return slot >= 0;
	}
	#endregion

	#region Protected

	protected virtual GameRules BuildRules()
	{
		return new NormalGameRules(progression);
	}
	#endregion
}
