/*
 * Runs a one-player tutorial. A coroutine started from Start walks a static stage counter through
 * timed messages and waits on flags set by input, while Update, OnGUI and a trigger callback feed
 * it. Keyboard input (ControlBike) and touch input (PollControls) steer, jump and set turned_left,
 * turned_right and jumped, which the coroutine polls. PollControls hit-tests touches through
 * iOSButton against rectangles that UpdateControlRects rebuilds each frame. The tutorial_turning
 * and tutorial_jumping flags set by the coroutine decide which on-screen buttons are shown and
 * accepted. Stages that spawn a wall or maze advance only when the bike enters a trigger tagged
 * Objective.
 */
using UnityEngine;
using System.Collections;

using Boo.Lang.Runtime;

[System.Serializable()]
public class TutorialControl : MonoBehaviour {
	public BikeScript bikeScript;
	public GUISkin guiSkin;  
	/// <summary>
	/// Latches set on button-down and cleared on button-up, so a held key acts once per press;
	/// heightControl is shared by jump and duck.
	/// </summary>
	private bool leftControl;  
	private bool rightControl;  
	private bool heightControl;  
	public bool use_guitextures = true;  
	public bool draw_iOS_controls = true;  
	public bool is_on_top;    
	
	// tutorial
	public bool tutorial_turning = true;
	public bool tutorial_jumping = false;
	public bool tutorial_powerups = false;
	[System.NonSerialized]
	public static int tutorial_stage = 0;
	public string[] tutorial_text;
	/// <summary>
	/// Input sets these true and nothing here resets them, so a keyboard turn made before stage 2
	/// lets that stage pass at once.
	/// </summary>
	public bool turned_left = false;
	public bool turned_right = false;
	public bool jumped = false;
	public bool jumped_over_wall = false;
	public bool finished_maze = false;
	[System.NonSerialized]
	public static bool had_randoms = false;
	[System.NonSerialized]
	public static GameObject tutorialJumpWall;
	[System.NonSerialized]
	public static GameObject tutorialMaze;
	[System.NonSerialized]
	public static bool had_powerups = true;
  
  public Texture2D left_arrow;
  public Texture2D right_arrow;
  public Texture2D jump_arrow;
  public Texture2D pause;
 
  public Texture2D powerup;
  
  private Rect leftBtnRectBot;
  private Rect rightBtnRectBot;
  private Rect leftBtnRectTop;
  private Rect rightBtnRectTop;
  
  private Rect pauseBtn;
  
  private Rect[] powerupRects;
  
  private GUITexture[] graphics;
  
  /// <summary>
  /// Each case shows its message (logged here, drawn by TutorialText), enables its buttons, then
  /// waits a fixed time or for a flag. goto chains every case to the next, so one run plays from
  /// the saved stage to the end. Because the stage is static, a new instance resumes where the last
  /// one stopped.
  /// </summary>
  IEnumerator Tutorial() {
    float timeAccum = 0;
    float timeDelay = 2.5f;
    
    tutorial_turning = false;
    tutorial_jumping = false;
    tutorial_powerups = false;
    // All buttons start hidden and each stage re-enables only the ones it teaches; the power-up
    // slots are switched by DrawControls instead.
    for (int i = 0; i < graphics.Length; i++)
      graphics[i].enabled = false;
    graphics[4].enabled = true; // pause is always there
    
    switch(tutorial_stage) {
      
      case -1:
      tutorial_stage = 0;
      goto case 0;
      
      case 0:
      Debug.Log(tutorial_text[tutorial_stage]);
      // The opening message waits timeDelay - 0.5, that is 2 seconds; the other timed stages wait
      // the full 2.5.
      while (timeAccum < timeDelay - 0.5f) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      // Reset so the next timed stage counts from zero.
      timeAccum = 0;
      goto case 1;

      case 1:
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      goto case 2;

      case 2:
      graphics[0].enabled = true;
      tutorial_turning = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      
      // Polled once per frame; with no left turn this stage waits indefinitely.
      while (!turned_left)
        yield return null;
      tutorial_stage++;
      goto case 3;

      case 3:
      graphics[0].enabled = true;
      tutorial_turning = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      goto case 4;

      case 4:
      tutorial_turning = true;
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      while (!turned_right)
        yield return null;
      tutorial_stage++;
      goto case 5;
        
      case 5:
      tutorial_turning = true;
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      goto case 6;
        
      case 6:
      tutorial_turning = true;
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      goto case 7;
      
      case 7:
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      graphics[2].enabled = true;
      graphics[3].enabled = true;
      tutorial_turning = true;
      tutorial_jumping = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      while (!jumped)
        yield return null;
      tutorial_stage++;
      goto case 8;
        
      case 8:
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      graphics[2].enabled = true;
      graphics[3].enabled = true;
      tutorial_turning = true;
      tutorial_jumping = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      goto case 9;

      case 9:
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      graphics[2].enabled = true;
      graphics[3].enabled = true;
      tutorial_turning = true;
      tutorial_jumping = true;
      
      // add a wall
      GameObject wall = (GameObject) Instantiate(tutorialJumpWall, transform.position + bikeScript.BikeForwardDirection() * 50, transform.rotation);
      
      // wait until player sucessfully jumps over wall
      while (tutorial_stage == 9)
        yield return null;
      
      // Reached only after OnTriggerEnter moves the stage past 9, so the counter already reads 10
      // when case 10 shows its text.
      Destroy(wall);
      goto case 10;

      case 10:
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      graphics[2].enabled = true;
      graphics[3].enabled = true;
      tutorial_turning = true;
      tutorial_jumping = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      goto case 11;
        
      case 11:
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      graphics[2].enabled = true;
      graphics[3].enabled = true;
      tutorial_turning = true;
      tutorial_jumping = true;
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      goto case 12;
      
      case 12:
      graphics[0].enabled = true;
      graphics[1].enabled = true;
      graphics[2].enabled = true;
      graphics[3].enabled = true;
      tutorial_turning = true;
      tutorial_jumping = true;
      
      // add a maze
      GameObject maze = (GameObject) Instantiate(tutorialMaze, transform.position + bikeScript.BikeForwardDirection() * 75, transform.rotation);
      
      // wait until player manages to complete the maze
      while (tutorial_stage == 12)
        yield return null;
      
      // After the maze the stage is 13, so the two messages below are indexes 13 and 14. The stage
      // then becomes 15 and case 13 sets it to -1 in the same frame, before TutorialText can read
      // index 15.
      Destroy(maze);
      
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      
      
      Debug.Log(tutorial_text[tutorial_stage]);
      while (timeAccum < timeDelay) {
        timeAccum += Time.deltaTime;
        yield return null;
      }
      tutorial_stage++;
      timeAccum = 0;
      goto case 13;
            
      case 13:
      default:
      // -1 hides the text in TutorialText and makes the next run start over.
      tutorial_stage = -1;
      break;
    }

    yield return null;
  }
  
  public virtual void OnTriggerEnter(Collider other)
	{
		// Any Objective trigger advances the stage, whatever stage is active; only stages 9 and 12
		// wait for it.
		if (other.tag == "Objective")
			tutorial_stage++;
    
	}
  
  public virtual void Awake() {
    // Fifteen messages, one per stage 0 to 14; Tutorial and TutorialText index this array directly
    // by tutorial_stage.
    tutorial_text = new string[]{"Welcome to the Lightspeeder tutorial.", "First we'll learn how to steer.", "Tap the left arrow to turn your bike to the left.", "Good.", "Now tap the right arrow to turn your bike to the right.", "Great!", "Now we'll learn to jump.", "Tap either of the jump buttons to make your bike jump.", "Good. Now we'll try something harder.", "Try jumping over this wall.", "Good job.", "Now let's put it all together.", "Get to the other side of the maze.", "Well done!", "This concludes the tutorial."};
  }
  
  
  public virtual void Start() {
    bikeScript = (BikeScript) GetComponent(typeof(BikeScript));
    CameraScript[] cameraScripts = (CameraScript[]) FindObjectsOfType(typeof(CameraScript));
    // Cameras following this bike get bit 16 (0x00010000 is 1 << 16) in their culling mask,
    // matching layer 16 given to the effects object and the button graphics, so those cameras
    // render them.
    for (int i = 0; i < cameraScripts.Length; i++)
      if (cameraScripts[i].target == bikeScript.gameObject) {
        cameraScripts[i].camera.cullingMask = cameraScripts[i].camera.cullingMask | 0x00010000;
        cameraScripts[i].cameraEffects.gameObject.layer = 16;
      }
    
    powerupRects = new Rect[Constants.PowerupInventorySize];
    
    // Five fixed buttons (0-3 arrows and jump, 4 pause), then one slot per powerup. The tutorial
    // switches them by stage, so they are made without GUITextures too, then with no texture.
    graphics = new GUITexture[powerupRects.Length + 5];
    for (int i = 0; i < graphics.Length; i++) {
      graphics[i] = (GUITexture) new GameObject().AddComponent(typeof(GUITexture));
      // Zero scale makes a GUITexture take its screen size and position from pixelInset alone,
      // which UpdateControlRects sets every frame.
      graphics[i].transform.localScale = Vector3.zero;
      graphics[i].name = "UIBtn" + i;
      // Each button is tinted at half the bike colour.
      graphics[i].color = bikeScript.bikeColor * 0.5f;
      graphics[i].gameObject.layer = 16;
    }
    
    if (use_guitextures) {
      graphics[0].texture = left_arrow;
      graphics[1].texture = right_arrow;
      graphics[2].texture = jump_arrow;
      graphics[3].texture = jump_arrow;
      graphics[4].texture = pause;
    }
    
    // Started last because Tutorial toggles entries of graphics immediately.
    StartCoroutine(Tutorial());
  }
  
  public virtual void UpdateControlRects(int offset) {
    // Rects are in GUI space, origin top-left. On a 1024x768 screen the upper turn buttons are 180
    // px squares at y 408, the jump buttons 128 px squares at y 576, and the pause button sits at
    // (768, 608).
    int btnWidthTop = 180;
    int btnWidthBot = 128;
    // top of screen
    leftBtnRectTop = new Rect(0, Screen.height - btnWidthTop * 2, btnWidthTop, btnWidthTop);
    rightBtnRectTop = new Rect(Screen.width - btnWidthTop, Screen.height - btnWidthTop * 2, btnWidthTop, btnWidthTop);
    
    // bottom of screen
    leftBtnRectBot = new Rect(0, Screen.height - btnWidthBot - 64, btnWidthBot, btnWidthBot);
    rightBtnRectBot = new Rect(Screen.width - btnWidthBot, Screen.height - btnWidthBot - 64, btnWidthBot, btnWidthBot);
    
    pauseBtn = new Rect(Screen.width - 128 - 64 * 2, Screen.height - 128 - 32, 128, 128);
    
    if (use_guitextures) {
      graphics[0].pixelInset = leftBtnRectTop;
      graphics[1].pixelInset = rightBtnRectTop;
      graphics[2].pixelInset = leftBtnRectBot;
      graphics[3].pixelInset = rightBtnRectBot;
      graphics[4].pixelInset = pauseBtn;
    }
    
    for (int i = 0; i < powerupRects.Length; i++) {
      // Slots 0 to 3 run left to right from x 8 in 64 px steps (8, 72, 136, 200). Slots 4 and up
      // run right to left from the right edge, slot 4 at width - 64 and slot 5 at width - 128, all
      // along the bottom row.
      powerupRects[i] = new Rect(i >= 4 ? Screen.width - (64 * (i - 3)) : (8 + 64 * i), Screen.height - 64, 64, 64);
      if (use_guitextures)
        graphics[i+5].pixelInset = powerupRects[i];
    }

    // GUITexture insets count y from the bottom, so each is flipped: the 180 px top-left button at
    // GUI y 408 on a 768 px screen gets inset y 768 - 408 - 180 = 180. The rects are rebuilt above
    // on every call, so the flip is applied once per call rather than stacked.
    if (use_guitextures) {
      for (int i = 0; i < graphics.Length; i++) {
        Rect inset = graphics[i].pixelInset;
        inset.y = Screen.height - inset.y - inset.height;
        graphics[i].pixelInset = inset;
      }      
    }
  }                

  /// <summary>
  /// Keyboard path. It is not gated by tutorial_turning or tutorial_jumping, and it sets the same
  /// flags the coroutine waits on.
  /// </summary>
  public virtual void ControlBike() {
    if (leftControl) {        
      if (Input.GetButtonUp("P2Left"))        
        leftControl = false;    
    } else if (Input.GetButtonDown("P2Left")) {        
      leftControl = true;        
      turned_left = true;
      bikeScript.TurnLeft ();      
    }      
    
    if (rightControl) {        
      if (Input.GetButtonUp("P2Right"))        
        rightControl = false;    
    } else if (Input.GetButtonDown("P2Right")) {        
      rightControl = true;        
      turned_right = true;
      bikeScript.TurnRight ();      
    }      
    
    // When flipped, jump and duck fire once per press and a release of either clears the shared
    // latch; otherwise Jump is called on every frame the P2Jump axis is non-zero.
    if (bikeScript.flipped) {          
      if (heightControl) {          
        if (Input.GetButtonUp("P2Jump"))          
          heightControl = false;          
        if (Input.GetButtonUp("P2Duck"))          
          heightControl = false;        
      } else {          
        if (Input.GetButtonDown("P2Jump")) {          
          heightControl = true;          
          bikeScript.Jump ();          
          jumped = true;
        }          
        if (Input.GetButtonDown("P2Duck")) {          
          heightControl = true;          
          bikeScript.Duck ();          
        }        
      }      
    } else      
      if (Input.GetAxis("P2Jump") != 0) {        
        bikeScript.Jump ();      
        jumped = true;
      }      
  }
  
    
  public virtual void OnDisable() {

    // graphics is still null if the component is disabled before Start has built it.
    if (graphics != null)
      for (int i = 0; i < graphics.Length; i++)
        if (graphics[i] != null)
          graphics[i].enabled = false;
  }
  
  private void DrawControls() {
    GUISkin orgSkin = GUI.skin;    
    GUI.skin = guiSkin;    
    
    Color orgColor = GUI.color;    
    GUI.color = bikeScript.bikeColor;
    
    // The bike colour is used at full opacity whatever its own alpha.
    float alpha = 1f;
    Color color = GUI.color;    
    color.a = alpha;
    GUI.color = color;
    
    // Pause is drawn before the early return, so it stays visible after the bike is blown up or
    // disabled.
    if (!use_guitextures)
      GUI.DrawTexture(pauseBtn, pause);
    if (bikeScript.wasBlownUp || !bikeScript.enabled) return;
    
    if (!use_guitextures) {
      if (tutorial_turning) {
        GUI.DrawTexture(leftBtnRectTop, left_arrow);
        GUI.DrawTexture(rightBtnRectTop, right_arrow);
      }

      if (tutorial_jumping) {
        GUI.DrawTexture(leftBtnRectBot, jump_arrow);
        GUI.DrawTexture(rightBtnRectBot, jump_arrow);
      }
    }
    
    UsesPowerups powerups = bikeScript.powerups;
    // Runs only while tutorial_powerups is set; slot i uses graphics[i+5] and powerupRects[i].
    for (int i = 0; i < powerups.holdingPowerups.Length && tutorial_powerups; i++) {
      if (powerups.holdingPowerups[i] != null) {
        Color orgPowerupColor = GUI.color;
        GUI.color = powerups.holdingPowerups[i].color.color;
        // With GUITextures, a held slot whose graphic is off gets it switched on with the power-up
        // texture at half the power-up colour; empty slots switch it off below.
        if (use_guitextures && !graphics[i+5].enabled) {
          graphics[i+5].enabled = true;
          graphics[i+5].color = GUI.color * 0.5f;
          graphics[i+5].texture = powerup;
        } else {
          GUI.DrawTexture(powerupRects[i], powerup);
        }
        GUI.color = orgPowerupColor;
      } else {
        if (use_guitextures) {
          graphics[i+5].enabled = false;
        }
      }
    }

    GUI.color = orgColor;    
  }
  
  public virtual void PollControls() {
    // Pause is polled before the wasBlownUp check so it still works after the bike is blown up.
    if (iOSButton(pauseBtn)) {
      ((GameModerator) GameObject.Find("Moderator").GetComponent(typeof(GameModerator))).pause = true;
    }
    
    if (bikeScript.wasBlownUp) return;

    // Taps count only while the current stage allows them, and they set the flags Tutorial waits
    // on.
    if (iOSButton(leftBtnRectTop) && tutorial_turning) {
      bikeScript.TurnLeft();
      turned_left = true;
    }

    if (iOSButton(rightBtnRectTop) && tutorial_turning) {
      bikeScript.TurnRight();
      turned_right = true;
    }

    if (iOSButton(leftBtnRectBot) || iOSButton(rightBtnRectBot)) {
      if (tutorial_jumping) {
        bikeScript.Jump();
        jumped = true;
      }
    }
    
    UsesPowerups powerups = bikeScript.powerups;
    // At most one power-up fires per frame. The first held slot that is tapped, or whose number
    // key is down (slot 0 is key 1), triggers, and the loop breaks.
    for (int i = 0; i < powerups.holdingPowerups.Length && tutorial_powerups; i++) {
      if (powerups.holdingPowerups[i] != null) {
        if (iOSButton(powerupRects[i]) || Input.GetKey((i+1).ToString())) {
          powerups.triggerPowerUp(i);
          break;
        }
      }
    }
  }

  public virtual void OnGUI() {
    if (draw_iOS_controls && Time.timeScale > 0)
      DrawControls();

    TutorialText();
  }
  
  public virtual void Update() {
    // Keyboard steering is skipped while paused (timeScale 0).
    if (Time.timeScale > 0)
      ControlBike();
    
    // Rects are rebuilt every frame so they follow screen size changes, and before PollControls
    // hit-tests them.
    UpdateControlRects(is_on_top ? 128 * 2 + 64 : 64);

    if (draw_iOS_controls && Time.timeScale > 0)
      PollControls();
  }
  
  /// <summary>
  /// Touch positions have a bottom-left origin, so y is flipped into GUI space: a touch at y 100 on
  /// a 768 px screen tests 668. Only touches in the Began phase count, so a held finger triggers
  /// once.
  /// </summary>
  public virtual bool iOSButton(Rect area) {
    int i = 0;
    while (i < Input.touches.Length) {
      if ((area.Contains(new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y)) && (Input.touches[i].phase == TouchPhase.Began))) {
        Debug.Log(Input.touches[i].position);
        return true;
      }
      ++i;
    }

    return false;
  }
  
  public virtual void TutorialText() {    
    // A 500 by 100 box centred on screen, at (262, 234) on 1024x768.
    Rect textArea = new Rect(Screen.width / 2 - 250, Screen.height / 2 - 150, 500, 100);
    // Drawn only in tutorial mode, while a stage is active and the game is not paused.
    if (Loader.tutorialMode && tutorial_stage != -1 && Time.timeScale > 0)
      GUI.Label(textArea, tutorial_text[tutorial_stage]);
  }
}
