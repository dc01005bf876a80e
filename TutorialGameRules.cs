/*
 * Runs the tutorial as six steps, each showing a message and waiting for one reported player
 * action. Activate starts a coroutine that waits for the first player and the start of the game,
 * locks the controls and hides parts of the HUD, then shows the first step. ActionPerformed moves
 * on when the reported action matches the current step's action. Each step unlocks its control or
 * spawns what it needs. The game ends when every step is done or the player's bike dies, and
 * OnGameOver then shows a win or lose panel. The scene callbacks look the scene objects up again
 * and deactivate the tutorial outside the game panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialGameRules : AySingleton<TutorialGameRules>, LSApplication.PanelObserver, TelvetroGameMode.GameRules {
	//list of tutorial steps
	//display message in message box
	//call action() method 
	//wait for certain condition to come true
	//deactivate and go to next step
	private bool active = false;
	private bool activating = false;
	/// <summary>
	/// Null between steps and before the first step is shown, so ActionPerformed ignores actions at
	/// those times.
	/// </summary>
	private TutorialStep curStep = null;
	/// <summary>
	/// Equals allSteps.Count once every step is done, which IsGameOver treats as finished.
	/// </summary>
	private int curStepIndex = 0;
	private List<TutorialStep> allSteps = null;
	private TutorialMessageBox msgBox = null;
	/// <summary>
	/// First found in the scene, then replaced by the first player's control inside the coroutine.
	/// </summary>
	private EZControl controls = null;
	/// <summary>
	/// Assigned in the coroutine and used by the PICK_UP_POWERUP step.
	/// </summary>
	private PowerupFactory powerupFactory = null;

	public TutorialGameRules() : base() {
		allSteps = BuildSteps();
	}
	
	protected override void  SingletonAwake ()
	{
		AyUtil.CallNext(
			delegate { //Can't do instance things in Awake due to weird Singleton & MonoBehaviour rules
				AySingleton<LSApplication>.instance.AddPanelObserver(this);
				msgBox = GameObject.FindObjectOfType(typeof(TutorialMessageBox)) as TutorialMessageBox;
				controls = GameObject.FindObjectOfType(typeof(EZControl)) as EZControl;
			}
		);
	}
	
	/// <summary>
	/// Restarts from the first step. The coroutine runs on AyUtil.dummyBehaviour, so it lasts only
	/// while that behaviour stays active.
	/// </summary>
	public void Activate() {
		active = true;
		curStepIndex = 0;
		AyUtil.dummyBehaviour.StartCoroutine(Activate_Coroutine());
	}
	
	public void Deactivate() {		
		// Before Activate, after an earlier Deactivate, or once every step is done (curStepIndex
		// equals allSteps.Count) no step is showing, so there is nothing to deactivate.
		if (active && curStepIndex < allSteps.Count) {		
			DeactivateCurStep();
		}		
		active = false;
	}
	
	public bool IsActive() {
		return active;
	}
	
	/// <summary>
	/// True after all six steps are done, or once the first player's bike is no longer alive.
	/// </summary>
	public bool IsGameOver(GameModerator mod) {
		return curStepIndex == allSteps.Count || !mod.firstPlayerInfo.bikeScript.IsAlive();
	}
	
	/// <summary>
	/// Never carries powerups over and never grants a bonus round. It deactivates the tutorial
	/// before logging the result and showing a panel.
	/// </summary>
	public void OnGameOver(bool playerWon, BikeScript winningBike, out bool doPowerupsCarryOver, 
		out bool bonusRoundEarned) {
		doPowerupsCarryOver = false;
		bonusRoundEarned = false;
		this.Deactivate();
		
		if(playerWon) {
			AySingleton<LSAnalytics>.instance.LevelFinished(LSAnalytics.GameResult.WIN);
		} else {
			AySingleton<LSAnalytics>.instance.LevelFinished(LSAnalytics.GameResult.LOSE);
		}
		
		ResultsScreenPanelManager panelManager = GameModerator.GetInstance().panelManager;
		
		if(playerWon) {
			ChallengeWinScreen.HUDSettings roundSettings = new ChallengeWinScreen.HUDSettings();
			GameObject roundWinPanel = panelManager.FindPanelObject(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
			RoundScreen roundWinScreen = roundWinPanel.GetComponent<RoundScreen>();
			roundSettings.topGraphicButton.active = true;
			roundSettings.topGraphicButton.message = "Tutorial\nComplete";
			roundSettings.middleButton.active = true;
			roundSettings.middleButton.message = "Main Menu";
			roundSettings.middleButton.callback = delegate {
				AySingleton<LSApplication>.instance.GoBackToMainMenu(true);
			};
	
			roundWinScreen.ActivateScreen(roundSettings);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.ROUND_WIN_SCREEN);
		} else {
			TutorialLostScreen.Settings loseSettings = new TutorialLostScreen.Settings();
			loseSettings.leftButton.active = true;
			loseSettings.leftButton.message = "main menu";
			loseSettings.leftButton.callback = delegate {
				AySingleton<LSApplication>.instance.GoBackToMainMenu(true);
			};
			loseSettings.rightButton.active = true;
			loseSettings.rightButton.message = "retry";
			// Retry logs level 0 as started again and reloads the scene.
			loseSettings.rightButton.callback = delegate {
				AySingleton<LSAnalytics>.instance.LevelStarted(0);
				AySingleton<LSApplication>.instance.RestartScene();
			};
			loseSettings.title = "tutorial\nincomplete";
						
			TutorialLostScreen lostScreen = panelManager.GetPanelScript<TutorialLostScreen>(
				ResultsScreenPanelManager.Panel.TUTORIAL_LOSE_SCREEN);
			lostScreen.SetSettings(loseSettings);
			panelManager.SetPanel(ResultsScreenPanelManager.Panel.TUTORIAL_LOSE_SCREEN);
		}
	}
	
	/// <summary>
	/// Sets one human on arena prefab 5 at speed 0.6, with no AI, no obstacles and no bits factory.
	/// The AI bike for the last step is spawned later through Loader.SpawnAIBike.
	/// </summary>
	public Loader.Settings BuildLoaderSettings() {
		Loader.Settings settings = new Loader.Settings();
		settings.arenaPrefab = AySingleton<GameObjectFactory>.instance.newArenas[5];
		settings.numOfHumans = 1;
		settings.numOfAI = 0;
		settings.speedMultiplier = 0.6f;
		
		settings.isSpawningObstacles = false;
		settings.numOfSpawningObstacles = 0;
		
		settings.useNewAI = false;
		settings.aiDifficulty = AIPlayer.DifficultySetting.MEDIUM;
		settings.createBitsFactory = false;
		
		//do not spawn into enemy for tutorial
		settings.aiColorPreference.Enqueue("Pink");
		settings.aiColorPreference.Enqueue("Green");
		settings.aiColorPreference.Enqueue("Blue");
		settings.aiColorPreference.Enqueue("Yellow");
		
		return settings;
	}
	
	public TelvetroGameMode.GameRulesType GetRulesType() {
		return TelvetroGameMode.GameRulesType.TUTORIAL;
	}

	public void OnAppPanelChange(MasterPanelManager.Panel oldPanel, MasterPanelManager.Panel newPanel) {
	}

	/// <summary>
	/// Leaving any panel other than the game ends the tutorial. The scene object references are
	/// dropped here and looked up again in OnSceneStart.
	/// </summary>
	public void OnSceneEnd(MasterPanelManager.Panel oldPanel) {
		if (oldPanel != MasterPanelManager.Panel.GAME) {
			Deactivate();
		}
		
		if (msgBox != null) {
			msgBox = null;
			controls = null;
		}
	}

	/// <summary>
	/// Looks the scene objects up again, and ends an active tutorial if the new scene is not the
	/// game panel.
	/// </summary>
	public void OnSceneStart(MasterPanelManager.Panel newPanel) {
		msgBox = GameObject.FindObjectOfType(typeof(TutorialMessageBox)) as TutorialMessageBox;
		controls = GameObject.FindObjectOfType(typeof(EZControl)) as EZControl;		

		if (active && newPanel != MasterPanelManager.Panel.GAME) {
			Deactivate();
		}		
	}	
	
	public enum TutorialAction {
		TURNED_LEFT,
		TURNED_RIGHT,
		SUCCESSFUL_JUMP,
		PICK_UP_POWERUP,
		USED_POWERUP,
		OK_ON_MSG_BOX,
		BACK_BUTTON,
		GAME_RESTART,
		GAME_START,
		KILLED_AI_BIKE,
	}	
	
	/// <summary>
	/// A message and the action that completes it.
	/// </summary>
	public class TutorialStep {
		public string tutorialText = null;
		public TutorialAction waitingForAction;
		
		public TutorialStep(string text, TutorialAction action) {
			tutorialText = text;
			waitingForAction = action;
		}
	}
	
	/// <summary>
	/// The list order is the play order: turn right, turn left, jump, pick up, use the powerup,
	/// kill the AI bike.
	/// </summary>
	private List<TutorialStep> BuildSteps() {
		List<TutorialStep> steps = new List<TutorialStep>(5);
		
		steps.Add(new TutorialStep("Turn right", TutorialAction.TURNED_RIGHT));
		steps.Add(new TutorialStep("Turn left", TutorialAction.TURNED_LEFT));
		steps.Add(new TutorialStep("Jump", TutorialAction.SUCCESSFUL_JUMP));
		steps.Add(new TutorialStep("Pick up a powerup\non the map", TutorialAction.PICK_UP_POWERUP));
		steps.Add(new TutorialStep("Press the button on\nthe bottom to use\nthe powerup", 
			TutorialAction.USED_POWERUP));
		steps.Add(new TutorialStep("Kill the other bike\nusing the bike wall\nor powerups",
			TutorialAction.KILLED_AI_BIKE));
		
		return steps;
	}
	
	/// <summary>
	/// Ignored while inactive, or when the action is not the current step's action: during "Turn
	/// right", TURNED_LEFT does nothing. A match hides the message and shows the next step. After
	/// the sixth step, curStepIndex reaches 6 and no step follows.
	/// </summary>
	public void ActionPerformed(TutorialAction action) {
		if (!active) {
			return;
		}
		
		if (curStep != null && curStep.waitingForAction == action) {
			DeactivateCurStep();
			
			curStepIndex++;
			
			if (curStepIndex < allSteps.Count) {
				ActivateStep(allSteps[curStepIndex]);
			}
		}
	}
	
	/// <summary>
	/// Unlocks the control or sets up what the step's action needs, then shows the step's message.
	/// </summary>
	private void ActivateStep(TutorialStep newStep) {
		curStep = newStep;
		
		switch (curStep.waitingForAction) {
			case TutorialAction.TURNED_LEFT: 
				controls.tutorialControls.EnableControl(EZControl.TutorialControls.ControlType.LEFT_TURN);
				
				break;
			case TutorialAction.TURNED_RIGHT: 
				controls.tutorialControls.EnableControl(EZControl.TutorialControls.ControlType.RIGHT_TURN);
				break;
			case TutorialAction.SUCCESSFUL_JUMP:
				controls.tutorialControls.EnableControl(EZControl.TutorialControls.ControlType.JUMP);
				break;
			case TutorialAction.USED_POWERUP:
				controls.tutorialControls.EnableControl(EZControl.TutorialControls.ControlType.POWERUPS);
				break;
			case TutorialAction.PICK_UP_POWERUP: 
				// Places the six powerups given by PopulatePowerupPositionsAndTypes and unlocks
				// the powerup button.
				Vector3[] tutorialSpawnPoints;
				PowerupType[] tutorialPowerups;
				PopulatePowerupPositionsAndTypes(out tutorialSpawnPoints, out tutorialPowerups);
				powerupFactory.SpawnForTutorial(tutorialSpawnPoints, tutorialPowerups);
				controls.tutorialControls.EnableControl(EZControl.TutorialControls.ControlType.POWERUPS);
				break;
			case TutorialAction.KILLED_AI_BIKE:
				// Spawns the AI bike if a Loader is in the scene, and hides the message box after
				// 4 s.
				Loader loader = GameObject.FindObjectOfType(typeof(Loader)) as Loader;
				if (loader != null) {
					loader.SpawnAIBike();
				}
				
				AyUtil.CallLater(
					4.0f,
					delegate {
						msgBox.Deactivate();
					}
				);
				break;
		}
		
		//if it's null, assume previous step is displaying the message box
		if (!string.IsNullOrEmpty(curStep.tutorialText)) {
			// The USED_POWERUP message appears 2 s after the step starts; every other step's
			// message shows at once.
			if (curStep.waitingForAction == TutorialAction.USED_POWERUP) {
				AyUtil.CallLater(
					2.0f, 
					delegate {
						// Reads curStep when the delay ends, not now, so it shows whichever step
						// is current at that point, if any.
						if (curStep != null) msgBox.Activate(curStep.tutorialText, false);
					}
				);
			} else msgBox.Activate(curStep.tutorialText, false);
		}
	}
	
	/// <summary>
	/// Clearing curStep makes ActionPerformed ignore actions until ActivateStep sets the next step.
	/// </summary>
	private void DeactivateCurStep() {		
		msgBox.Deactivate();
		
		curStep = null;
	}
	
	/// <summary>
	/// Waits until the first player exists, then locks every control, hides the kills and time HUD
	/// and turns off the arena's powerups. It then waits for startingGame to turn on and back off
	/// before showing the step at curStepIndex.
	/// </summary>
	private IEnumerator Activate_Coroutine() {
		activating = true;	
		GameModerator moderator = GameModerator.GetInstance();
		
		while (moderator.firstPlayerInfo == null) {
			yield return null; 
		}
		
		controls = moderator.firstPlayerInfo.control;
		controls.tutorialControls.DisableAllControls();
		DisplayHUD hud = moderator.firstPlayerInfo.hud;
		hud.killsHud.visible = false;
		hud.timeHud.visible = false;
		powerupFactory = moderator.arena.GetComponentInChildren<PowerupFactory>();
		powerupFactory.powerupsEnabled = false;
		
		// Waits through the whole start sequence, first until it begins and then until it ends.
		while (!moderator.startingGame) {
			yield return null;
		}
		
		while (moderator.startingGame) {
			yield return null;
		}
		
		ActivateStep(allSteps[curStepIndex]);
		activating = false;
	}
	
	/// <summary>
	/// Gives five fixed points 30 units along x or z around (1, 1.5, -7), plus one point 25 units
	/// ahead of the bike at height 1.5. With the bike at (10, 0, 0) facing (0, 0, 1), that point is
	/// (10, 1.5, 25).
	/// </summary>
	private void PopulatePowerupPositionsAndTypes(out Vector3[] positions, out PowerupType[] powerupTypes) {
		positions = new Vector3[6];
		BikeScript player = GameModerator.GetInstance().firstPlayerInfo.bikeScript;
		positions[0] = new Vector3(1, 1.5f, -7);
		positions[1] = positions[0] + new Vector3(30, 0, 0); //back
		positions[2] = positions[0] + new Vector3(-30, 0, 0);  //front
		positions[3] = positions[0] + new Vector3(0, 0, 30);	//right
		positions[4] = positions[0] + new Vector3(0, 0, -30);	//left
		//also do one that's near the bike's location
		Vector3 spawnAheadOfBike = player.transform.position + player.BikeForwardDirection() * 25.0f;
		spawnAheadOfBike.y = 1.5f;
		positions[5] = spawnAheadOfBike;
		
		powerupTypes = new PowerupType[6]; 
                powerupTypes[0] = PowerupType.Acceleration;
                powerupTypes[1] = PowerupType.NumOf;
                powerupTypes[2] = PowerupType.Acceleration;
                powerupTypes[3] = PowerupType.Juggernaut;
                powerupTypes[4] = PowerupType.Jump;
                powerupTypes[5] = PowerupType.NumOf;
	}
}
