using UnityEngine;
using System.Collections.Generic;

// What the app's game modes ask of the moderator: a round started by GameFactory for a
// TelvetroGameMode ends when the mode's rules say so, and the rules then show the results panels.
public partial class GameModerator
{
	/// <summary>
	/// The player's bike with the game panel's on-screen controls and HUD.
	/// </summary>
	public class PlayerInfo
	{
		public BikeScript bikeScript;
		public EZControl control;
		public DisplayHUD hud;
		
		public PlayerInfo(BikeScript bike)
		{
			bikeScript = bike;
			control = Object.FindObjectOfType(typeof(EZControl)) as EZControl;
			hud = Object.FindObjectOfType(typeof(DisplayHUD)) as DisplayHUD;
		}
	}
	
	// The mode whose rules end this round; null in NewMenu's game, which keeps its own end of round.
	[System.NonSerialized]
	public TelvetroGameMode gameMode;
	
	[System.NonSerialized]
	public ResultsScreenPanelManager panelManager;
	[System.NonSerialized]
	public PlayerInfo firstPlayerInfo;
	[System.NonSerialized]
	public ArenaDesc arena;
	
	// Seconds of game time since the round started, until it ended.
	public float timeOfMatch;
	
	[System.NonSerialized]
	public List<BikeScript> bikesLeft = new List<BikeScript>();
	
	private bool roundOver;
	private Dictionary<string, float> killScores = new Dictionary<string, float>();
	
	/// <summary>
	/// The moderator of the running game; null while no game runs.
	/// </summary>
	public static GameModerator GetInstance()
	{
		return FindObjectOfType(typeof(GameModerator)) as GameModerator;
	}
	
	/// <summary>
	/// Starts a round whose end the mode's rules decide; the results panels are the game panel's.
	/// </summary>
	public void StartModeRound(TelvetroGameMode mode)
	{
		gameMode = mode;
		// A game left frozen under a panel before the scene was reloaded does not freeze this one.
		Time.timeScale = 1;
		panelManager = FindObjectOfType(typeof(ResultsScreenPanelManager)) as ResultsScreenPanelManager;
		gameObject.active = true;
	}
	
	/// <summary>
	/// Kills are not told apart by whose wall was hit: every bike that crashes while this one still
	/// rides counts as one kill for it.
	/// </summary>
	public float CalculateKillScoreForBike(string color)
	{
		float kills;
		killScores.TryGetValue(color, out kills);
		return kills;
	}
	
	private void ModeUpdate()
	{
		// A panel covering the game freezes it at time scale 0 (GameScreen), which stays so.
		if(Time.timeScale == 0) return;
		SetTimeScale();
		if(roundOver) return;
		CheckBikesLeft();
		UpdateBikesLeft();
		timeOfMatch += Time.deltaTime;
		
		if(gameMode.rules.IsGameOver(this))
		{
			roundOver = true;
			BikeScript winningBike = (bikesLeft.Count == 1) ? bikesLeft[0] : null;
			// The player won when the round ended with the player's bike still riding.
			gameMode.OnGameOver(firstPlayerInfo.bikeScript.IsAlive(), winningBike);
			PowerDownBikes();
		}
	}
	
	private void UpdateBikesLeft()
	{
		List<BikeScript> riding = new List<BikeScript>(FindObjectsOfType(typeof(BikeScript)) as BikeScript[]);
		riding.RemoveAll(bike => !bike.IsAlive());
		int crashes = bikesLeft.FindAll(bike => !riding.Contains(bike)).Count;
		foreach(BikeScript bike in riding)
			killScores[bike.bikeName] = CalculateKillScoreForBike(bike.bikeName) + crashes;
		bikesLeft = riding;
		// The tutorial's last step waits for the player to kill the other bike.
		if(crashes > 0 && firstPlayerInfo.bikeScript.IsAlive())
			AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.KILLED_AI_BIKE);
	}
}
