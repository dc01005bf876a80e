/*
 * Referees a bike match. Unless a game mode is set, Update sets the time scale for opening slow
 * motion, fast forward and pause, then starts GameOverEvent once one or no bikes remain, or
 * DeathMatchGameOver once no humans remain in a death match. Both coroutines run only once per
 * round because they latch flags on their first run. They record the winner, write death match
 * progress, inventory and scores to PlayerPrefs, and play sounds. OnGUI then reads the shared
 * flags (gameOver, humanWon, overrideStandardButtons, specialButtonsActive) to choose which
 * banners and buttons to draw. BikeCrashed passes each crash on to score managers and AI bikes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class GameModerator : MonoBehaviour
{
	
	public GUISkin guiSkin;
	
	/// <summary>
	/// Update starts GameOverEvent every frame while one or no players remain, so this flag lets
	/// only the first run go past its opening check.
	/// </summary>
	public bool gameOver = false;
	/// <summary>
	/// Latches DeathMatchGameOver the same way, because Update can start it from two places on
	/// every frame once no humans remain.
	/// </summary>
	private bool deathMatchGameOver = false;
	private string winner = "Nobody";
	private bool haveWinner;
	private string winnerAnnouncement;
	
	private bool winnerCrashed = false;
	
	public bool noHumans = false;
	
	/// <summary>
	/// Gates WonCashButton, WinButton and ButtonOfShame. WonLottery sets it, and so does
	/// DeathMatchGameOver after endGameDelay when overrideStandardButtons is set.
	/// </summary>
	private bool specialButtonsActive = false;
	private bool winnerGotCash = false;
	private int cashWonAmount;
	
	// Slow motion setup
	public float sloMoTime = 1.1f;
	public float sloMoFactor = 0.35f;
	/// <summary>
	/// Counts down in scaled time, so Start sets it to startSloMoTime*sloMoFactor. With 3 and 0.35
	/// that gives 1.05, which lasts about 3 real seconds at a time scale of 0.35.
	/// </summary>
	public float sloMoTimeRemaining;
	public float startSloMoTime = 3;
	public bool startingGame = true;
	
	public int buttonWidth = 150;
	public int buttonHeight = 50;
	public int buttonGap = 5;
	
	public string versatileButtonString;
	public Rect versatileRect;
	
	/// <summary>
	/// Re-read from PlayerPrefs on every Update because DeathMatchGameOver writes a new value. A
	/// value of -1 hides the attempts label in OnGUI.
	/// </summary>
	public int attemptsLeft;
	
	public int currentLevel;
	
	/// <summary>
	/// When set, MenuButton and VersatileButton draw nothing, PauseMenu clears pause, and OnGUI
	/// shows WinButton or ButtonOfShame instead.
	/// </summary>
	public bool overrideStandardButtons = false;
	public Rect menuRect;
	
	public bool pause = false;
	private Rect resumeButton;
	
	/////////////////
	// Fast forward!!
	
	public bool fastForward = false;
	public float fastForwardFactor = 2.5f;
	
	public GameObject[] playersLeft;
	public GameObject[] humansLeft;
	
	public bool bikesPoweredDown = false;
	
	public Texture2D winTexture;
	public Texture2D winCashTexture; // A slightly different version of the above, for when you win money
	public Texture2D looseTexture;
	public Texture2D pauseTexture;
	public Texture2D leftButton;
	public Texture2D rightButton;
	public Texture2D standardButton;
	
	public Texture2D backgroundTexture;
	
	[System.NonSerialized]
	public static Hashtable boolColorMap;
	
	[System.NonSerialized]
	public static Hashtable colorMap;
	
	[System.NonSerialized]
	public static Hashtable layerMap;
	
	public Font font14;
	public Font font16;
	public Font font18;
	public Font font20;
	public Font font24;
	public Font font36;
	
	[System.NonSerialized]
	public static string playerOneString = "Pink";
	[System.NonSerialized]
	public static string playerTwoString = "Green";
	[System.NonSerialized]
	public static string playerThreeString = "Yellow";
	[System.NonSerialized]
	public static string playerFourString = "Blue";
	[System.NonSerialized]
	public static string playerDefaultString = "White";
	
	public bool deathMatch;
	public bool humanWon;
	
	public AudioClip winSound;
	public AudioClip loseSound;
	public AudioClip altLoseSound;
	bool switchAudio = false;
	
	public float endGamePowerDownDelay = 3.5f;
	public float endGameDelay = 4.5f;	
	
	/// <summary>
	/// Builds new tables rather than adding to the old ones, so calling it again on each Start
	/// never hits a duplicate key. The four player colours map to layers 9 to 12. The default
	/// string is only in colorMap and layerMap, as black and layer 0.
	/// </summary>
	public static void InitializeColours()
	{
		boolColorMap = new Hashtable();
		boolColorMap.Add(playerOneString, false);
		boolColorMap.Add(playerTwoString, false);
		boolColorMap.Add(playerThreeString, false);
		boolColorMap.Add(playerFourString, false);
		
		colorMap = new Hashtable();
		colorMap.Add(playerOneString, new Color(1, 0, 0.5f));
		colorMap.Add(playerTwoString, new Color(0, 1, 0.0f));
		colorMap.Add(playerThreeString, new Color(1, 1, 0.0f));
		colorMap.Add(playerFourString, new Color(0, 1, 1));
		colorMap.Add(playerDefaultString, Color.black);
		
		layerMap = new Hashtable();
		layerMap.Add(playerOneString, 9);
		layerMap.Add(playerTwoString, 10);
		layerMap.Add(playerThreeString, 11);
		layerMap.Add(playerFourString, 12);
		layerMap.Add(playerDefaultString, 0);
	}
	
	// Use this for initialization
	public void Start ()
	{
		InitializeColours();
		if(PlayerPrefs.GetInt("Humans") == 2) switchAudio = true;
		else switchAudio = false;
		specialButtonsActive = false;
		gameOver = false;
		deathMatchGameOver = false;
		haveWinner = false;
		noHumans = false;
		humanWon = false;
		winnerCrashed = false;
		overrideStandardButtons = false;
		winner = "Nobody";
		pause = false;
		sloMoTimeRemaining = startSloMoTime*sloMoFactor;
		startingGame = true;
		attemptsLeft = PlayerPrefs.GetInt("AttemptsLeft");
		currentLevel = PlayerPrefs.GetInt("CurrentLevel");
		if(PlayerPrefs.GetInt("DeathMatch") != 0) deathMatch = true;
		else deathMatch = false;
		
		versatileButtonString = "Restart";
		// Both side buttons are 170 by 42 and centred vertically. Menu starts 256 left of centre,
		// and the versatile button ends 256 right of centre.
		versatileRect = new Rect(Screen.width/2 + 256 - 170, Screen.height/2 - 21, 170, 42);
		menuRect = new Rect(Screen.width/2 - 256, Screen.height/2 - 21, 170, 42);
		resumeButton = new Rect(Screen.width/2 - 85, Screen.height/2 - 21, 170, 42);
	}
	
	public void OnDisable () {
		BikeEvolver.DumpValues();
	}
	
	// Update is called once per frame
	public void Update ()
	{
		// A round of the app's game mode ends by the mode's rules instead (GameModerator.Modes.cs).
		if(gameMode != null) { ModeUpdate(); return; }
		attemptsLeft = PlayerPrefs.GetInt("AttemptsLeft");
		SetTimeScale();
		
		CheckBikesLeft();
		//We have a winner!
		if( playersLeft.Length == 1 && (!Loader.tutorialMode || (Loader.tutorialMode && TutorialControl.tutorial_stage == -1)) || playersLeft.Length == 0) StartCoroutine( GameOverEvent());
		
		if(humansLeft.Length == 0) noHumans = true;
		else noHumans = false;
		
		// A death match ends as soon as the humans are gone, even while AI bikes are still riding.
		if(noHumans && deathMatch) StartCoroutine(DeathMatchGameOver());
		
		StartCoroutine( CheckPauseKey());
	}
	
	protected virtual IEnumerator CheckPauseKey()
	{
		if(Input.GetButtonDown("Pause"))
		{
			pause = !pause;
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Reports every other bike to BikeCrashed, so score managers and AIs react, and then destroys
	/// it, leaving the winning bike alone in the arena.
	/// </summary>
	public void WonLottery(BikeScript bike, int amount)
	{
		winnerGotCash = true;
		specialButtonsActive = true;
		cashWonAmount = amount;
		
		Debug.Log("Player won " + amount);
		
		// Get AI players to stop
		foreach( GameObject player in playersLeft) {
			if(player != bike.gameObject) 
			{
				BikeCrashed(player.GetComponent(typeof(BikeScript)) as BikeScript);
				Destroy(player);
			}
		}
	}
	
	protected virtual IEnumerator GameOverEvent()
	{
		if(gameOver) yield break;
		gameOver = true;
		
		// With no bikes left there is no winner, so haveWinner stays false and the lose sound
		// plays below.
		if( playersLeft.Length == 1 )
		{	
			BikeScript winningBike = playersLeft[0].GetComponent(typeof(BikeScript)) as BikeScript;
			if( winningBike )
			{
				haveWinner = true;
				
				winner = winningBike.bikeName;
				Debug.Log(winner + " won");
				
				// Bike names are compared with the colour strings stored for the players, so only
				// the first player's bike counts in a death match.
				if(deathMatch && winningBike.bikeName == PlayerPrefs.GetString("FirstPlayerColor"))
				{
					humanWon = true;
					
					// Carry the held powerups over to the next arena
					string inventory = "";
					UsesPowerups powerups = winningBike.GetComponent(typeof(UsesPowerups)) as UsesPowerups;
					foreach(PowerupData powerup in powerups.holdingPowerups)
					{
						if(powerup != null)
						{
							// Each held powerup adds its type number as digits, so holding types 2
							// and 5 stores "25".
							int powerupType = (int)powerup.ptype;
							inventory += powerupType.ToString();
						}
					}
					Debug.Log("Powerups: " + inventory);
					PlayerPrefs.SetString("DeathMatchInventory", inventory);
				}
				else PlayerPrefs.SetString("DeathMatchInventory", "");
				
				if(!deathMatch)
				{
					// In two-player mode, a win by either player's colour counts as a human win.
					if(PlayerPrefs.GetInt("Humans") == 1 && winningBike.bikeName == PlayerPrefs.GetString("FirstPlayerColor")
						|| PlayerPrefs.GetInt("Humans") == 2 && (winningBike.bikeName == PlayerPrefs.GetString("FirstPlayerColor") || winningBike.bikeName == PlayerPrefs.GetString("SecondPlayerColor")))
						humanWon = true;
				}
			}
		}
		
		if(deathMatch)
		{
			StartCoroutine(DeathMatchGameOver());
		}
		else if(haveWinner)
		{
			winnerAnnouncement = "The winner is: " + winner + "!";
			
			Debug.Log("Winner announcement changed");
			
			if(humanWon) audio.PlayOneShot(winSound);
			else 
			{
				audio.PlayOneShot(loseSound);
				Debug.Log("Playing lose sound from GameOverEvent()");
			}
		}
		else
		{
			audio.PlayOneShot(loseSound);
			Debug.Log("Playing lose sound from GameOverEvent()");
		}
		// WaitForSeconds uses scaled time, so slow motion stretches this delay and a pause holds
		// it.
		yield return new WaitForSeconds(endGamePowerDownDelay);

		PowerDownBikes();
	}
	
	private IEnumerator DeathMatchGameOver()
	{
		if(deathMatchGameOver) {
			yield break;
		}
		deathMatchGameOver = true;
		// Keeps the value from before this round's decrement, so the choice of sound after the
		// wait still sees the attempts count this round started with.
		int attemptsLeft = this.attemptsLeft;
		
		if(humanWon)
		{
			AdjustDeathMatchScore();
			// currentLevel is the level just played. Beating the last one sets CurrentLevel back
			// to 0 and AttemptsLeft to -1, and shows WinButton.
			if(currentLevel == PlayerPrefs.GetInt("NumArenas")) // We just beat the last level
			{
				overrideStandardButtons = true;
				PlayerPrefs.SetInt("CurrentLevel", 0);
				PlayerPrefs.SetInt("AttemptsLeft", -1);
			}
			else // Player still has levels to play
			{
				versatileButtonString = "Next Level";
				PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel") + 1);
				// Unlock and LastDeathMatchArena use the level number from before the increment
				// above.
				PlayerPrefs.SetInt("Unlocked"+currentLevel, 1);
				PlayerPrefs.SetInt("LastDeathMatchArena", currentLevel);
			}
		}
		else
		{
			// Zero means this loss used the last attempt: the score is banked, AttemptsLeft drops
			// to -1, and ButtonOfShame replaces the standard buttons. Otherwise the label shows
			// the count left, so a stored 3 reads "Retry (2)".
			if(attemptsLeft == 0) // Previous game was last attempt
			{
				AdjustDeathMatchScore();
				PlayerPrefs.SetInt("AttemptsLeft", attemptsLeft-1);
				overrideStandardButtons = true;
			}
			else
			{
				versatileButtonString = "Retry (" + ( PlayerPrefs.GetInt("AttemptsLeft") - 1 ) + ")";
				PlayerPrefs.SetInt("AttemptsLeft", attemptsLeft-1);
			}
		}

		yield return new WaitForSeconds(endGameDelay);

		// The end buttons and the final sound appear only after endGameDelay. The alternate lose
		// sound marks a run that has ended.
		if(overrideStandardButtons) specialButtonsActive = true;
		if(humanWon)audio.PlayOneShot(winSound);
		else if (attemptsLeft != 0) audio.PlayOneShot(loseSound);
		else audio.PlayOneShot(altLoseSound);

	}
	
	public Hashtable ColorsLeft()
	{
		return boolColorMap;
	}
	
	protected virtual void PowerDownBikes()
	{
		if(bikesPoweredDown) return;
		bikesPoweredDown = true;
		
		// Works on every bike tagged Player right now, not on the array from the last check.
		playersLeft = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in playersLeft)
		{
			((player.GetComponent(typeof(BikeScript)) as BikeScript)).PowerDown();
		}
	}
	
	/// <summary>
	/// Keeps only enabled managers, while ScoreManagers below returns every one it finds.
	/// </summary>
	private UnityScript.Lang.Array ActiveScoreManagers()
	{
		ScoreManager[] scoreManagers = (FindObjectsOfType(typeof(ScoreManager)) as ScoreManager[]);
		UnityScript.Lang.Array activeScoreManagers = new UnityScript.Lang.Array();
		
		activeScoreManagers.Clear();
		
		foreach(ScoreManager manager in scoreManagers)
		{
			if((manager.GetComponent(typeof(ScoreManager)) as ScoreManager).enabled) activeScoreManagers.Add(manager);
		}
		
		return activeScoreManagers;
	}
	
	private UnityScript.Lang.Array ScoreManagers()
	{
		ScoreManager[] scoreManagers = (FindObjectsOfType(typeof(ScoreManager)) as ScoreManager[]);
		return new UnityScript.Lang.Array(scoreManagers);
	}
	
	/// <summary>
	/// Averages the positions of the remaining bikes. Bikes at x 0 and x 10 give x 5, and an empty
	/// array gives the origin.
	/// </summary>
	public Vector3 CenterOfAttention()
	{
		Vector3 calculatedCenter = new Vector3();
		if(playersLeft.Length == 0) return calculatedCenter;
		foreach(GameObject player in playersLeft)
		{
			calculatedCenter += player.transform.position;
		}
		float denominator = playersLeft.Length;
		calculatedCenter *= 1/denominator;
		
		return calculatedCenter;
	}
	
	private void SetTimeScale()
	{	
		// Order matters: slow motion or normal speed comes first, fast forward multiplies that,
		// and pause overrides both with 0. For example, 0.35 × 2.5 gives 0.875.
		if(sloMoTimeRemaining > 0)
		{
			Time.timeScale = sloMoFactor;
			sloMoTimeRemaining -= Time.deltaTime;
		}
		else
		{
			Time.timeScale = 1;
			sloMoTimeRemaining = 0;
			startingGame = false;
		}
		if(fastForward)
		{
			Time.timeScale *= fastForwardFactor;
		}
		if(pause)
		{
			Time.timeScale = 0;
		}
	}
	
	protected virtual void OutcomeScreen()
	{
		Rect winRect = new Rect(Screen.width/2-512, Screen.height/2-128-20, 1024, 128);
		Texture2D winImageTexture;
		if(humanWon)
		{
			winImageTexture = (!winnerGotCash) ? winTexture : winCashTexture;
			// In two-player mode the winner's banner is placed on the winning player's half of the
			// screen: the first player above the centre line, the second player below it.
			if(PlayerPrefs.GetInt("Humans") == 2)
			{
				if(winner == PlayerPrefs.GetString("FirstPlayerColor")) winRect = new Rect(Screen.width/2-512, Screen.height/2-20, 1024, -128);
				else winRect = new Rect(Screen.width/2-512, Screen.height/2+20, 1024, 128);
			}	
		}
		else winImageTexture = looseTexture;
		
		// Drawn only with one human, or when a human won. While paused it shows only for a cash
		// win.
		if(PlayerPrefs.GetInt("Humans") == 1 || humanWon) if(!pause || winnerGotCash) GUI.DrawTexture(winRect, winImageTexture);
	}
	
	public void MenuButton()
	{
		if(overrideStandardButtons) return;
		
		GUI.skin = guiSkin;
		GUI.skin.button.fontSize = 24;
		if(font24) GUI.skin.button.font = font24;
		GUI.skin.button.normal.background = leftButton;
		
		if(GUI.Button(menuRect, "Menu")) 
		{
			LoadMenu();
		}
	}
	
	protected virtual void VersatileButton()
	{
		if(overrideStandardButtons) return;
		
		GUI.skin = guiSkin;
		GUI.skin.button.fontSize = 20;
		if(font20) GUI.skin.button.font = font20;
		GUI.skin.button.normal.background = rightButton;
		
		if( GUI.Button( versatileRect , versatileButtonString ) ) {
			// After a death match win the button reads "Next Level" and loads the arena scene.
			// Otherwise it reloads the game scene for a restart or retry.
			if(PlayerPrefs.GetInt("DeathMatch") == 1 && humanWon)
			{
				Application.LoadLevel(Constants.ArenaScene);
				return;
			}
			else Application.LoadLevel(Constants.GameScene);
		} //end if
		
	}
	
	private void WonCashButton()
	{
		GUI.skin = guiSkin;
		GUI.skin.button.normal.background = standardButton;
		
		//Message
		Rect wonCashRect = new Rect(Screen.width/2-256, Screen.height/2 - 21, 512, 42);
		if(GUI.Button(wonCashRect, "You won $" + cashWonAmount + "!"))
		{
			specialButtonsActive = false; // Actually now just an acknowledgement button
		}
	}
	
	private void ButtonOfShame()
	{
		if(!specialButtonsActive) return;
		
		GUI.skin = guiSkin;
		GUI.skin.button.normal.background = standardButton;
		
		int originalButtonFontSize = GUI.skin.button.fontSize;
		GUI.skin.button.fontSize = 20;
		if(font20) GUI.skin.button.font = font20;
		
		Rect buttonOfShameRect = new Rect(Screen.width/2-85, Screen.height/2 - 21, 170, 42);
		Rect loseRect = new Rect(Screen.width/2-512, Screen.height/2 - 128 - 20, 1024, 128);
		
		GUI.DrawTexture(loseRect, looseTexture);
		
		if(GUI.Button(buttonOfShameRect, "Main Menu"))
		{
			LoadMenu();
			GUI.skin.button.fontSize = originalButtonFontSize;
		}
	}
	
	private void WinButton()
	{
		if(!specialButtonsActive) return;
		
		GUI.skin = guiSkin;
		GUI.skin.button.normal.background = standardButton;
		
		int originalButtonFontSize = GUI.skin.button.fontSize;
		GUI.skin.button.fontSize = 24;
		if(font24) GUI.skin.button.font = font24;
		
		Rect winButtonRect = new Rect(Screen.width/2-85, Screen.height/2 - 21, 170, 42);
		Rect winRect = new Rect(Screen.width/2-512, Screen.height/2 - 128 - 20, 1024, 128);
		
		GUI.DrawTexture(winRect, winTexture);
		
		if(GUI.Button(winButtonRect, "You Win"))
		{
			LoadMenu();
			GUI.skin.button.fontSize = originalButtonFontSize;
		}
	}
	
	public virtual void LoadMenu()
	{
		// The app's menu is the main menu panel of its own scene.
		if(gameMode != null) { AySingleton<LSApplication>.instance.GoBackToMainMenu(true); return; }
		Loader.tutorialMode = false;
		Destroy(GameObject.FindWithTag("Music Player"));
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Application.LoadLevel(Constants.MenuScene);
	}
	
	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;
		
		// Shown only in a death match while attempts are not at -1.
		if(PlayerPrefs.GetInt("DeathMatch") != 0 && attemptsLeft >= 0) GUI.Label(new Rect(0, 0, 300, 30), "Attempts left: " + attemptsLeft);
		
		// While the cash acknowledgement is active it replaces the menu and versatile buttons
		// until it is clicked.
		if(gameOver || (noHumans && !Loader.tutorialMode) || pause)//We have a winner!
		{
			if(winnerGotCash && specialButtonsActive) WonCashButton();
			else {
				MenuButton();
				VersatileButton();
			}
			
			if( haveWinner || noHumans )
			{
				if(!deathMatch) OutcomeScreen();	
			}
				
		} // end if gameOver	
		// In two-player mode each crashed human's half of the screen shows a fading lose banner.
		if(PlayerPrefs.GetInt("Humans") == 2) DisplayCrashMessage();
		
		// The pause menu takes priority over WinButton and ButtonOfShame.
		if(pause && !winnerGotCash) PauseMenu();
		else 
		{
			if(overrideStandardButtons && humanWon) WinButton();
			if(overrideStandardButtons && !humanWon)  ButtonOfShame();
		}
	}
	
	private void DisplayCrashMessage()
	{
		foreach( GameObject crashedHuman in GameObject.FindGameObjectsWithTag("Death Human"))
		{
			//Find the name of the camera's target
			string targetName = (crashedHuman.GetComponent(typeof(CameraScript)) as CameraScript).TargetName();
			
			// The winner's camera is skipped so its half of the screen is not marked as lost.
			if(haveWinner && targetName == winner) continue;
			
			//Compute its position on the screen
			Rect crashRect;
			if(targetName == PlayerPrefs.GetString("FirstPlayerColor")) crashRect = new Rect(Screen.width/2-256, Screen.height/2-128-20, 512, 128);
			else crashRect = new Rect(Screen.width/2-256, Screen.height/2 + 20, 512, 128);
						
			//Call up the associated lose texture
			Texture2D textureToDisplay = looseTexture;
			
			//Highlight it through tinting
			float crashAlpha = (crashedHuman.GetComponent(typeof(CameraScript)) as CameraScript).FadingAlpha();
			// Tints by the camera's fading alpha for this banner only. The alpha is set back to 1
			// afterwards so later GUI drawing is not faded.
			Color crashColor = GUI.color;
			crashColor.a = crashAlpha;
			GUI.color = crashColor;
			
			if(!pause)
			{
				GUI.DrawTexture(crashRect, backgroundTexture);
				GUI.DrawTexture(crashRect, textureToDisplay);
			}
			
			//Reset the highlighting for rendering other textures
			crashColor = GUI.color;
			crashColor.a = 1;
			GUI.color = crashColor;
			
		}
	}
	
	private void PauseMenu()
	{
		// Once the end buttons take over, pausing is cancelled instead of drawing the pause menu.
		if(overrideStandardButtons) pause = false;
		else 
		{
			GUI.skin = guiSkin;
			GUI.skin.button.normal.background = standardButton;
			
			Rect pauseRect = new Rect(Screen.width/2-512, Screen.height/2-128-20, 1024, 128);
			GUI.DrawTexture(pauseRect, pauseTexture);
			
			if(GUI.Button(resumeButton, "Resume")) pause = false;
		}
	}
	
	public virtual void HumanCrashed()
	{
		// Restarts slow motion for 1.1 scaled seconds, which is about 3.1 real seconds at a factor
		// of 0.35.
		sloMoTimeRemaining = sloMoTime;
	}
	
	private void AdjustDeathMatchScore()
	{
		UnityScript.Lang.Array scoreManagers = ScoreManagers();
		
		if(scoreManagers.Count == 0) Debug.Log("No score managers yet");
		else
		{
			// The first manager found provides the score. It is added to the running session
			// total, so 200 from earlier arenas plus 150 now stores 350, and the high score is
			// raised when the total beats it.
			float playerSessionScore = ((scoreManagers[0] as ScoreManager).GetComponent(typeof(ScoreManager)) as ScoreManager).FinalScore();
			
			float playerPastSessionScore = PlayerPrefs.GetFloat("SessionScore");
			PlayerPrefs.SetFloat("SessionScore", playerSessionScore + playerPastSessionScore);
			
			float playerHighscore = (PlayerPrefs.HasKey("DeathmatchHighscore") ? PlayerPrefs.GetFloat("DeathmatchHighscore") : 0f);
			if(PlayerPrefs.GetFloat("SessionScore") > playerHighscore) PlayerPrefs.SetFloat("DeathmatchHighscore", PlayerPrefs.GetFloat("SessionScore"));
		}
	}
	
	public void BikeCrashed(BikeScript bikeScript)
	{
		UnityScript.Lang.Array scoreManagers = ActiveScoreManagers();
		
		foreach(Object manager in scoreManagers)
		{
			ScoreManager scorer = ((manager as ScoreManager).GetComponent(typeof(ScoreManager)) as ScoreManager);
			// The crashed bike's own scorer gets SelfCrashed. Every other active scorer starts its
			// OpponentCrashed coroutine.
			if(bikeScript != scorer.target) scorer.StartCoroutine(scorer.OpponentCrashed());
			else scorer.SelfCrashed();
		}
		
		Debug.Log("Bike crashed!");
		playersLeft = GameObject.FindGameObjectsWithTag("Player");
		
		foreach(GameObject player in playersLeft)
		{
			// Every remaining AIPlayer3 bike, except the crashed one, is told where the crash
			// happened.
			if(player.GetComponent(typeof(AIPlayer3)) && player != bikeScript.gameObject)
				(player.GetComponent(typeof(AIPlayer3)) as AIPlayer3).UpdateKills(bikeScript.transform.position);
		}
	}
	
	
}
