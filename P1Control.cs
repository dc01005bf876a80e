/*
 * Reads on-screen touch buttons for one bike and draws them, either as GUITexture objects it
 * creates or through immediate-mode GUI calls. Start takes the BikeScript on the same GameObject,
 * makes the camera following that bike render layer 15, and, when touch controls are on, builds
 * five button GUITextures plus one per powerup slot. While time runs, Update calls ControlBike,
 * recomputes the button rectangles and polls touches, and OnGUI then draws against the same
 * rectangles. The rectangles start zero-sized, so they mean nothing until UpdateControlRects has
 * run.
 */
using UnityEngine;

[System.Serializable]
public partial class P1Control : MonoBehaviour
{
	/// <summary>
	/// Overwritten in Start by the BikeScript on this same GameObject, so a value assigned in the
	/// Inspector is not kept.
	/// </summary>
	public BikeScript bikeScript;
	
	public GUISkin guiSkin;
	
	private bool leftControl;
	private bool rightControl;
	private bool heightControl;
	
    /// <summary>
    /// When true, buttons are GUITexture objects placed by pixelInset. When false, OnGUI draws them
    /// with GUI.DrawTexture.
    /// </summary>
    public bool use_guitextures = true;

	public bool draw_iOS_controls = true;
	/// <summary>
	/// Swaps both the arrow images and the turn direction of the two upper buttons, so each button
	/// still shows the turn it performs.
	/// </summary>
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
    /// Slots 0 to 4 are the left turn, right turn, two jump buttons and pause. Slot 5 + i is the
    /// icon for powerup slot i.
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
                // OR-ing 32768 (bit 15) into the culling mask makes this bike's camera render
                // layer 15, which is the layer the camera effects and every button GUITexture
                // below are put on.
                cs.camera.cullingMask = cs.camera.cullingMask | 32768;
                cs.cameraEffects.gameObject.layer = 15;
            }
        }

        //Set-up the powerup GUI stuff if this is a iOS device.
        if(draw_iOS_controls)
        {
            powerupRects = new Rect[Constants.PowerupInventorySize];
            // The five fixed buttons come first, then one entry per inventory slot. For example,
            // an inventory of 6 gives 11 GUITextures.
            int maxGui = powerupRects.Length + 5;

            //create the powerup icons
            if (use_guitextures)
            {
                graphics = new GUITexture[maxGui];
                for (int i = 0; i < graphics.Length; i++)
                {
                    graphics[i] = new GameObject().AddComponent(typeof(GUITexture)) as GUITexture;
                    // With zero scale, a GUITexture's screen size comes only from pixelInset,
                    // which UpdateControlRects sets every frame.
                    graphics[i].transform.localScale = Vector3.zero;
                    graphics[i].transform.position = new Vector3(0, -1);
                    graphics[i].name = "UIBtn" + i;
                    graphics[i].color = bikeScript.bikeColor * .5f;
                    graphics[i].gameObject.layer = 15;
                }

                // Slot 0 lands on leftBtnRectTop and slot 1 on rightBtnRectTop. For the top player
                // the arrow images are mirrored against the slot names, matching the is_on_top swap
                // in DrawControls and PollControls.
                graphics[0].texture = is_on_top ? right_arrow : left_arrow;
                graphics[1].texture = is_on_top ? left_arrow : right_arrow;
                graphics[2].texture = jump_arrow;
                graphics[3].texture = jump_arrow;
                graphics[4].texture = pause;

            }
        }
	}
    virtual public void OnDisable()
    {
        // graphics stays null when draw_iOS_controls or use_guitextures was false at Start, so it
        // is checked before disabling.
        if (graphics != null)
        {
            foreach (GUITexture graphic in graphics)
            {
                if (graphic != null)
                {
                    graphic.enabled = false;
                }
            }
        }
    }
    virtual public void UpdateControlRects(int offset)
    {
        int triSize = 180;
        int sqSize = 128;
        
        // Rects are in GUI coordinates with the origin at the top left. The upper buttons are
        // 180-pixel squares at the left and right edges, and the jump buttons are 128-pixel
        // squares at y 64.
        leftBtnRectTop = new Rect(0, triSize, triSize, triSize);
        rightBtnRectTop = new Rect(Screen.width - triSize, triSize, triSize, triSize);
        leftBtnRectBot = new Rect(0, sqSize - 64, sqSize, sqSize);
        rightBtnRectBot = new Rect(Screen.width - sqSize, sqSize - 64, sqSize, sqSize);
        pauseBtn = new Rect(128, 32, 128, 128);

        if(use_guitextures)
        {
            graphics[0].pixelInset = leftBtnRectTop;
            graphics[1].pixelInset = rightBtnRectTop;
            graphics[2].pixelInset = leftBtnRectBot;
            graphics[3].pixelInset = rightBtnRectBot;
            graphics[4].pixelInset = pauseBtn;
        }

        for(int i = 0; i < powerupRects.Length; i++)
        {
            // Slots 0 to 3 run rightward from x 8 in 64-pixel steps (8, 72, 136, 200). From slot 4
            // they run leftward from the right edge, so slot 4 is at width-64 and slot 5 at
            // width-128, all on the bottom 64 pixels.
            powerupRects[i] = new Rect((i >= 4) ? Screen.width - 64 * (i - 3) : 8 + 64 * i, Screen.height - 64, 64, 64);
            if(use_guitextures) graphics[i + 5].pixelInset = powerupRects[i];
        }

        if(use_guitextures)
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                // GUITextures measure y from the bottom, so each GUI rect is flipped. For example,
                // with a height of 1080, leftBtnRectTop (y 180, height 180) becomes y 1080-180-180
                // = 720.
                float newY = Screen.height - graphics[i].pixelInset.y - graphics[i].pixelInset.height;
                graphics[i].pixelInset = new Rect(graphics[i].pixelInset.x, newY, graphics[i].pixelInset.width, graphics[i].pixelInset.height);
            }
        }
    }

    private void DrawControls()
    {
        GUI.skin = guiSkin;
        Color saveColor = GUI.color;
        GUI.color = bikeScript.bikeColor;
        // The bike colour is used at full opacity, whatever alpha bikeColor carries.
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
        if (!use_guitextures) GUI.DrawTexture(pauseBtn, pause);

        // A blown-up or disabled bike hides every button GUITexture, including the powerup icons.
        if(bikeScript.wasBlownUp || !bikeScript.enabled)
        {
            if (use_guitextures)
            {
                foreach (GUITexture graphic in graphics)
                {
                    graphic.enabled = false;
                }
            }
        }
        else
        {
            if(!use_guitextures)
            {
                GUI.DrawTexture(leftBtnRectTop, is_on_top ? right_arrow : left_arrow);
                GUI.DrawTexture(rightBtnRectTop, is_on_top ? left_arrow : right_arrow);
                GUI.DrawTexture(leftBtnRectBot, jump_arrow);
                GUI.DrawTexture(rightBtnRectBot, jump_arrow);
            }
            
            UsesPowerups userPowerups = bikeScript.powerups;
            // Indexes graphics[i + 5] and powerupRects[i], so holdingPowerups must be no longer
            // than Constants.PowerupInventorySize.
            for (int i = 0; i < userPowerups.holdingPowerups.Length; i++)
            {
                if (userPowerups.holdingPowerups[i] != null)
                {
                    Color playerTint = GUI.color;
                    GUI.color = userPowerups.holdingPowerups[i].color.color;
                    // The GUITexture shows the icon, in the held powerup's tint; without
                    // GUITextures it is drawn here.
                    if(use_guitextures)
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
                else if(use_guitextures)
                {
                    // An empty slot hides its icon, so a used powerup stops showing.
                    graphics[i + 5].enabled = false;
                }
            }
            GUI.color = saveColor;
        }
    }

    virtual public void Update()
	{
		if(Time.timeScale > 0) {
			ControlBike();
		}

        if(draw_iOS_controls && Time.timeScale > 0)
        {
            // Rebuilt every frame so that changes to Screen.width or Screen.height move the
            // buttons.
            UpdateControlRects(64);
            PollControls();
        }
    }

    virtual public void PollControls()
    {
		// Pause is checked before the blown-up return, so a destroyed bike's player can still
		// pause.
		if(iOSButton(pauseBtn))
		{
			(GameObject.Find("Moderator").GetComponent(typeof(GameModerator)) as GameModerator).pause = true;
		}
        if (bikeScript.wasBlownUp) return;
        // For the top player, the left-hand button turns right and the right-hand button turns
        // left, matching the arrows swapped in Start and DrawControls.
        if(iOSButton(leftBtnRectTop))
        {
            if(!is_on_top)
            {
                bikeScript.TurnLeft();
            }
            else
            {
                bikeScript.TurnRight();
            }
        }
        if (iOSButton(rightBtnRectTop))
        {
            if (!is_on_top)
            {
                bikeScript.TurnRight();
            }
            else
            {
                bikeScript.TurnLeft();
            }
        }
        // Either bottom button jumps. If both are touched, Jump is still called once.
        if (iOSButton(leftBtnRectBot) || iOSButton(rightBtnRectBot))
        {
            bikeScript.Jump();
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
        if(Input.touches.Length > 0)
        {
            foreach(Touch t in Input.touches)
            {
                // Touch positions have their origin at the bottom left, so y is flipped to match
                // the GUI-space rects.
                if (area.Contains(new Vector2(t.position.x, Screen.height - t.position.y)))
                {
                    // Only a touch in its Began phase counts, so a held finger acts once. The
                    // first matching touch ends the search.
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
