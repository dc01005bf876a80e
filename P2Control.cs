/*
 * Handles the second bike's input from named input buttons and touch buttons, and draws the touch
 * buttons. Start takes the BikeScript on this object, makes its camera render layer 16, always
 * builds the rectangle array, and, when use_guitextures is set, creates GUITextures for five
 * buttons plus one per powerup slot. Update runs ControlBike while time runs, recomputes the
 * rectangles every frame, and polls touches when touch controls are on. OnGUI draws against those
 * rectangles. ControlBike latches each button so that a held press acts once, except for jumping
 * while the bike is not flipped.
 */
using UnityEngine;

[System.Serializable]
public partial class P2Control : MonoBehaviour
{
	/// <summary>
	/// Overwritten in Start by the BikeScript on this GameObject.
	/// </summary>
	public BikeScript bikeScript;
	
	public GUISkin guiSkin;
	
	/// <summary>
	/// Each latch is set when its button goes down and cleared when it comes up, which limits a
	/// press to a single action.
	/// </summary>
	private bool leftControl;
	private bool rightControl;
	private bool heightControl;
	
    public bool use_guitextures = true;

	public bool draw_iOS_controls = true;
	public bool is_on_top;
	public bool two_player;
	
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

    /// <summary>
    /// Slots 0 to 4 are the left turn, right turn, two jump buttons and pause. Slot 5 + i shows
    /// powerup slot i.
    /// </summary>
    private GUITexture[] graphics;

    virtual public void Start()
    {
		bikeScript = GetComponent(typeof(BikeScript)) as BikeScript;

        //Turn off 3d reflection for this player
        CameraScript[] cameras = FindObjectsOfType(typeof(CameraScript)) as CameraScript[];
        foreach (CameraScript cs in cameras)
        {
            if (cs.target == bikeScript.gameObject)
            {
                // OR-ing 65536 (bit 16) into the culling mask makes this camera render layer 16,
                // where the camera effects and the button GUITextures below are placed.
                cs.camera.cullingMask = cs.camera.cullingMask | 65536;
                cs.cameraEffects.gameObject.layer = 16;
            }
        }

        // Built even when touch controls are off, because Update calls UpdateControlRects every
        // frame.
        powerupRects = new Rect[Constants.PowerupInventorySize];
        int maxGui = powerupRects.Length + 5;

        //create the powerup icons
        if (use_guitextures)
        {
            graphics = new GUITexture[maxGui];
            for (int i = 0; i < graphics.Length; i++)
            {
                graphics[i] = new GameObject().AddComponent(typeof(GUITexture)) as GUITexture;
                // Zero scale makes pixelInset alone set each GUITexture's size on screen.
                graphics[i].transform.localScale = Vector3.zero;
                graphics[i].name = "UIBtn" + i;
                graphics[i].color = bikeScript.bikeColor * .5f;
                graphics[i].gameObject.layer = 16;
            }

            graphics[0].texture = left_arrow;
            graphics[1].texture = right_arrow;
            graphics[2].texture = jump_arrow;
            graphics[3].texture = jump_arrow;
            graphics[4].texture = pause;
        }
    }

    virtual public void UpdateControlRects(int offset)
    {
        int triSize = 180;
        int sqSize = 128;
        
        // GUI coordinates with a top-left origin. With a height of 1080, the 180-pixel turn
        // buttons sit at y 1080-360 = 720, the 128-pixel jump buttons at y 1080-192 = 888, and
        // pause at y 920, 256 pixels in from the right edge.
        leftBtnRectTop = new Rect(0, Screen.height - (triSize * 2), triSize, triSize);
        rightBtnRectTop = new Rect(Screen.width - triSize, Screen.height - (triSize * 2), triSize, triSize);
        leftBtnRectBot = new Rect(0, Screen.height - sqSize - 64, sqSize, sqSize);
        rightBtnRectBot = new Rect(Screen.width - sqSize, Screen.height - sqSize - 64, sqSize, sqSize);
        pauseBtn = new Rect(Screen.width - 128 * 2, Screen.height - 128 - 32, 128, 128);

        if (use_guitextures)
        {
            graphics[0].pixelInset = leftBtnRectTop;
            graphics[1].pixelInset = rightBtnRectTop;
            graphics[2].pixelInset = leftBtnRectBot;
            graphics[3].pixelInset = rightBtnRectBot;
            graphics[4].pixelInset = pauseBtn;
        }

        for (int i = 0; i < powerupRects.Length; i++)
        {
            // Slots 0 to 3 step right from x 8 by 64. Slot 4 and later step left from the right
            // edge (width-64, width-128, and so on) along the bottom 64 pixels.
            powerupRects[i] = new Rect(i >= 4 ? Screen.width - 64 * (i - 3) : 8 + 64 * i, Screen.height - 64, 64, 64);
            if (use_guitextures) graphics[i + 5].pixelInset = powerupRects[i];
        }

        if (use_guitextures)
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                // Converts to the bottom-left origin GUITextures use. For example, a rect at y 720
                // with height 180 on a 1080 screen becomes y 180.
                float newY = Screen.height - graphics[i].pixelInset.y - graphics[i].pixelInset.height;
                graphics[i].pixelInset = new Rect(graphics[i].pixelInset.x, newY, graphics[i].pixelInset.width, graphics[i].pixelInset.height);
            }
        }
    }

    virtual public void Update()
    {
        if (Time.timeScale > 0)
        {
            ControlBike();
        }
        UpdateControlRects(is_on_top == false ? 64 : 384);
        if (draw_iOS_controls && Time.timeScale > 0)
        {
            PollControls();
        }
    }
	
	virtual public void ControlBike()
	{
		// Turns once on the frame the button goes down. Further turns wait until GetButtonUp
		// clears the latch.
		if(leftControl)
		{
			if(Input.GetButtonUp("P2Left"))
			{        
				leftControl = false; 
			}
		} 
		else if(Input.GetButtonDown("P2Left")) 
		{
			leftControl = true;
            bikeScript.TurnLeft(); 
		} 
		
		if(rightControl) 
		{
			if(Input.GetButtonUp("P2Right"))
			{
				rightControl = false;
			}
		}
		else if(Input.GetButtonDown("P2Right"))
		{
			rightControl = true;
            bikeScript.TurnRight(); 
		}
		
		// While flipped, jump and duck share one latch. Releasing either button clears it, and
		// neither can fire again until it is cleared.
		if(bikeScript.flipped)
		{
			if(heightControl) 
			{
				if(Input.GetButtonUp("P2Jump"))
				{
					heightControl = false;
				}
				if(Input.GetButtonUp("P2Duck"))
				{
					heightControl = false;			
				}
			}
			else 
			{
				if(Input.GetButtonDown("P2Jump"))
				{
					heightControl = true;
                    bikeScript.Jump(); 
				}
				if(Input.GetButtonDown("P2Duck"))
				{
					heightControl = true;
                    bikeScript.Duck(); 
				}
			}
		}
		else 
		{
			// While not flipped, Jump is called on every frame the axis is non-zero, with no
			// latch, and the duck button is not read.
			if(Input.GetAxis("P2Jump") != 0) 
			{
                bikeScript.Jump(); 
			}		  
		} 

	}

    virtual public void OnDisable()
    {
        if (graphics != null)
        {
            // graphics is null when use_guitextures was false at Start.
            foreach (GUITexture graphic in graphics)
            {
                if (graphic != null)
                {
                    graphic.enabled = false;
                }
            }
        }
    }

    private void DrawControls()
    {
        GUI.skin = guiSkin;
        Color saveColor = GUI.color;
        GUI.color = bikeScript.bikeColor;

        // Full opacity in the bike's colour.
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
        if(!use_guitextures) GUI.DrawTexture(pauseBtn, pause);

        // Nothing else is drawn or updated for a blown-up or disabled bike.
        if (bikeScript.wasBlownUp || !bikeScript.enabled) return;
        if(!use_guitextures)
        {
            GUI.DrawTexture(leftBtnRectTop, left_arrow);
            GUI.DrawTexture(rightBtnRectTop, right_arrow);
            GUI.DrawTexture(leftBtnRectBot, jump_arrow);
            GUI.DrawTexture(rightBtnRectBot, jump_arrow);
        }

        UsesPowerups userPowerups = bikeScript.powerups;
        // Uses graphics[i + 5] and powerupRects[i], so holdingPowerups must be no longer than
        // Constants.PowerupInventorySize.
        for (int i = 0; i < userPowerups.holdingPowerups.Length; i++)
        {
            if (userPowerups.holdingPowerups[i] != null)
            {
                Color playerTint = GUI.color;
                GUI.color = userPowerups.holdingPowerups[i].color.color;
                // The GUITexture shows the icon, in the held powerup's tint; without GUITextures
                // it is drawn here.
                if (use_guitextures)
                {
                    graphics[i + 5].enabled = true;
                    graphics[i + 5].color = GUI.color * .5f;
                    graphics[i + 5].texture = powerup;
                }
                else
                {
                    GUI.DrawTexture(powerupRects[i], powerup);
                }
                GUI.color = playerTint;
            }
            else if (use_guitextures)
            {
                // An empty slot hides its icon.
                graphics[i + 5].enabled = false;
            }
        }
        GUI.color = saveColor;
    }

    virtual public void PollControls()
    {
		// Checked before the blown-up return, so pausing still works after the bike is destroyed.
		if(iOSButton(pauseBtn))
		{
			(GameObject.Find("Moderator").GetComponent(typeof(GameModerator)) as GameModerator).pause = true;
		}
        if (bikeScript.wasBlownUp) return;
        if(iOSButton(leftBtnRectTop))
        {
            bikeScript.TurnLeft();
        }
        if (iOSButton(rightBtnRectTop))
        {
            bikeScript.TurnRight();
        }
        // Touching both jump buttons still calls Jump once.
        if (iOSButton(leftBtnRectBot) || iOSButton(rightBtnRectBot))
        {
            bikeScript.Jump();
        }
        UsesPowerups userPowerups = bikeScript.powerups;
        for(int i = 0; i < userPowerups.holdingPowerups.Length; i++)
        {
            if(userPowerups.holdingPowerups[i] != null)
            {
                // A touch that begins on the icon, or holding the number key for the slot (key "1"
                // for slot 0), triggers it. GetKey is true on every frame the key is held, and the
                // break limits triggering to one powerup per frame.
                if(iOSButton(powerupRects[i]) || Input.GetKey((i + 1).ToString()))
                {
                    userPowerups.triggerPowerUp(i);
                    break;
                }
            }
        }

	}
	
	virtual public void OnGUI()
    {
        if (draw_iOS_controls && Time.timeScale > 0)
        {
            DrawControls();
        }
	}
    virtual public bool iOSButton(Rect area)
    {
        if (Input.touches.Length > 0)
        {
            foreach (Touch t in Input.touches)
            {
                // Flips the touch's bottom-left-origin y into the GUI space of the rects.
                if (area.Contains(new Vector2(t.position.x, Screen.height - t.position.y)))
                {
                    // Only a touch that has just begun counts, so one tap gives one action.
                    if (t.phase == TouchPhase.Began)
                    {
                        Debug.Log(t.position);
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
