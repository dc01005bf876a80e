using UnityEngine;

/// <summary>
/// The round's bikes left, and the round controls OnlineGameModerator overrides: restarting or
/// changing the arena, the end of an online round and a joining player's settings.
/// </summary>
public partial class GameModerator
{
	/// <summary>
	/// Bikes still running are the objects tagged "Player"; humans still playing are the cameras
	/// tagged "Human" (a camera is retagged "Death Human" once its bike is gone).
	/// </summary>
	public void CheckBikesLeft()
	{
		playersLeft = GameObject.FindGameObjectsWithTag("Player");
		humansLeft = GameObject.FindGameObjectsWithTag("Human");
	}

	/// <summary>
	/// Plays the same arena again, as the "Restart" button does.
	/// </summary>
	public virtual void Restart()
	{
		Application.LoadLevel(Constants.GameScene);
	}

	/// <summary>
	/// Plays the given arena: the game scene builds the arena saved as LastArena.
	/// </summary>
	public virtual void LoadLevel(int arenaIndex)
	{
		PlayerPrefs.SetInt("LastArena", arenaIndex);
		Application.LoadLevel(Constants.GameScene);
	}

	/// <summary>
	/// The host's word that the round is over; only online games send it.
	/// </summary>
	public virtual void NetworkGameOverEvent(NetworkViewID winner)
	{
		gameOver = true;
	}

	/// <summary>
	/// A joining player's settings, sent to the host; an offline game keeps no table of network
	/// players, so only OnlineGameModerator acts on it.
	/// </summary>
	public virtual void SetPlayerInfo(NetworkPlayer player, string playerName, string bikeColor, int jumpSpeed)
	{
	}
}
