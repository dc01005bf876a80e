/*
 * Runs the online-play menu scene, where the player picks a bike colour and jump speed, sees the
 * chosen skin on a preview bike, and hosts, joins or lists networked games. Start fills in missing
 * PlayerPrefs, computes every screen rectangle and builds the `bike1Prefs` table, which is the
 * state shared by the GUI, the swipe handler and Update. Each OnGUI call draws either a status
 * message or the menu, and the menu buttons, swatches and jump toggles write their choices into
 * `bike1Prefs`. Update then copies those choices into PlayerPrefs and reskins the preview bike.
 * Host and Connect save the settings and hand off to the "Online Helper" object's `OnlineHelper`
 * component.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class OnlineMenu : UnityEngine.MonoBehaviour
{
	private bool twoPlayers;

	public UnityEngine.GameObject bike1;

	public global::System.Collections.Hashtable bike1Prefs;

	private int bikeSkin1;

	/// <summary>
	/// Tooltip strings given to the four colour swatches, in colour-index order 0 to 3; PlayerMenu
	/// compares `lastTooltip` against them to pick the hover texture.
	/// </summary>
	private string[] bikeColorStrings;

	/// <summary>
	/// Tooltip strings for the three jump toggles, indexed like the 0-based `jumpSetting` value.
	/// </summary>
	private string[] bikeJumpStrings;

	[NonSerialized]
	public static string[] colorSelection = new string[] { GameModerator.playerOneString, GameModerator.playerTwoString, GameModerator.playerThreeString, GameModerator.playerFourString };

	[NonSerialized]
	public static global::System.Collections.Hashtable colorSelectionMap;

	[NonSerialized]
	public static string[] jumpSettings = new string[] { "Slow Jump", "Standard Jump", "Fast Jump" };

	/// <summary>
	/// Body textures indexed by colour index; Start refills this from the four player texture
	/// fields, so values set in the inspector here are replaced.
	/// </summary>
	public UnityEngine.Texture2D[] textureMap;

	public UnityEngine.Texture2D[] luminousTextureMap;

	public UnityEngine.Texture2D playerOneTexture;

	public UnityEngine.Texture2D playerTwoTexture;

	public UnityEngine.Texture2D playerThreeTexture;

	public UnityEngine.Texture2D playerFourTexture;

	public UnityEngine.Texture2D playerOneLuminousTexture;

	public UnityEngine.Texture2D playerTwoLuminousTexture;

	public UnityEngine.Texture2D playerThreeLuminousTexture;

	public UnityEngine.Texture2D playerFourLuminousTexture;

	[NonSerialized]
	public static float buttonWidth = 300f;

	[NonSerialized]
	public static float buttonHeight = 62f;

	/// <summary>
	/// Base spacing unit for the player menu layout; most vertical offsets are multiples of it.
	/// </summary>
	public float halfButtonGap;

	public UnityEngine.GUISkin guiSkin;

	public UnityEngine.GUISkin extraSkin;

	private bool aiToggled;

	/// <summary>
	/// Tooltip seen on the previous OnGUI pass; it drives the hover textures in PlayerMenu and
	/// stops the hover sound from repeating for the same tooltip.
	/// </summary>
	private string lastTooltip;

	/// <summary>
	/// Set after one pass with no tooltip; `lastTooltip` is only cleared on a second consecutive
	/// empty pass.
	/// </summary>
	private bool tooltipEmpty;

	public UnityEngine.AudioClip hoverSound;

	public UnityEngine.Font font14;

	public UnityEngine.Font font16;

	public UnityEngine.Font font18;

	public UnityEngine.Font font24;

	public UnityEngine.Font font36;

	public UnityEngine.Rect playerMenuBox1;

	public UnityEngine.Rect playerSwipeBox1;

	public UnityEngine.Rect colorSelectionBox;

	public UnityEngine.Rect jumpBox;

	public UnityEngine.Rect controlsBox;

	public UnityEngine.Rect controlsBoxText;

	public UnityEngine.Rect playerNameField;

	public UnityEngine.Rect ipField;

	public UnityEngine.Rect gameNameField;

	public UnityEngine.Rect pinkRect;

	public UnityEngine.Rect greenRect;

	public UnityEngine.Rect yellowRect;

	public UnityEngine.Rect blueRect;

	public UnityEngine.Rect jumpToggle1;

	public UnityEngine.Rect jumpText1;

	public UnityEngine.Rect jumpToggle2;

	public UnityEngine.Rect jumpText2;

	public UnityEngine.Rect jumpToggle3;

	public UnityEngine.Rect jumpText3;

	public UnityEngine.Rect playButton;

	public UnityEngine.Rect hostButton;

	public UnityEngine.Rect menuButton;

	public UnityEngine.Rect aiToggleRect;

	public UnityEngine.Rect aiOnRect;

	public UnityEngine.Rect aiOffRect;

	public UnityEngine.Rect aiOnText;

	public UnityEngine.Rect aiOffText;

	private bool loadingGame;

	private bool connectingToGame;

	private bool failedToConnect;

	private float failedMessageTimeTotal;

	/// <summary>
	/// Seconds the "Connection Failed" message has been shown; it is reset to 0 when it reaches
	/// `failedMessageTimeTotal`.
	/// </summary>
	private float failedMessageTimeElapsed;

	public UnityEngine.Texture2D leftButton;

	public UnityEngine.Texture2D rightButton;

	public UnityEngine.AudioClip selectSound;

	public UnityEngine.Texture2D pinkOff;

	public UnityEngine.Texture2D pinkOn;

	public UnityEngine.Texture2D greenOff;

	public UnityEngine.Texture2D greenOn;

	public UnityEngine.Texture2D yellowOff;

	public UnityEngine.Texture2D yellowOn;

	public UnityEngine.Texture2D blueOff;

	public UnityEngine.Texture2D blueOn;

	public UnityEngine.Texture2D pinkHover;

	public UnityEngine.Texture2D greenHover;

	public UnityEngine.Texture2D yellowHover;

	public UnityEngine.Texture2D blueHover;

	public UnityEngine.Vector2 scrollPosition;

	/// <summary>
	/// Per-colour texture sets laid out as [colour][0 = off, 1 = on, 2 = hover]; PlayerMenu
	/// rebuilds it on every call from the current texture fields.
	/// </summary>
	private UnityEngine.Texture2D[][] bikeColorTextures;

	public UnityEngine.GUISkin otherGUI;

	/// <summary>
	/// Only plain defaults are set here; the scene-dependent setup happens in Awake and Start.
	/// </summary>
	public OnlineMenu()
	{
		this.bikeColorStrings = new string[] { "Pink", "Green", "Yellow", "Blue" };
		this.bikeJumpStrings = new string[] { "Jump1", "Jump2", "Jump3" };
		this.halfButtonGap = 15f;
		this.lastTooltip = string.Empty;
		this.tooltipEmpty = true;
		this.failedMessageTimeTotal = 3f;
		this.scrollPosition = UnityEngine.Vector2.zero;
		// Built from the texture fields as they are at construction time; Start and PlayerMenu
		// replace this array later.
		this.bikeColorTextures = new UnityEngine.Texture2D[][] { new UnityEngine.Texture2D[] { this.pinkOff, this.pinkOn, this.pinkHover }, new UnityEngine.Texture2D[] { this.greenOff, this.greenOn, this.greenHover }, new UnityEngine.Texture2D[] { this.yellowOff, this.yellowOn, this.yellowHover }, new UnityEngine.Texture2D[] { this.blueOff, this.blueOn, this.blueHover } };
	}

	/// <summary>
	/// Builds the name-to-index map in Awake, which runs before any Start, so SetDefaultValues and
	/// InitBikes can look colours up in it.
	/// </summary>
	public virtual void Awake()
	{
		OnlineMenu.colorSelectionMap = new global::System.Collections.Hashtable();
		OnlineMenu.colorSelectionMap.Add(GameModerator.playerOneString, 0);
		OnlineMenu.colorSelectionMap.Add(GameModerator.playerTwoString, 1);
		OnlineMenu.colorSelectionMap.Add(GameModerator.playerThreeString, 2);
		OnlineMenu.colorSelectionMap.Add(GameModerator.playerFourString, 3);
	}

	/// <summary>
	/// Repairs the saved settings that InitBikes and the text fields read. Jump must be 1..3
	/// (default 2, standard); colour must map to an index 0..3 (default the first player string);
	/// name, remote IP and game name get defaults only when the key is absent.
	/// </summary>
	private void SetDefaultValues()
	{
		if (!UnityEngine.PlayerPrefs.HasKey("FirstPlayerJump") || UnityEngine.PlayerPrefs.GetInt("FirstPlayerJump") < 1 || UnityEngine.PlayerPrefs.GetInt("FirstPlayerJump") > 3)
		{
			UnityEngine.PlayerPrefs.SetInt("FirstPlayerJump", 2);
		}
		if (!UnityEngine.PlayerPrefs.HasKey("FirstPlayerColor") || HashtableUtils.GetInt(OnlineMenu.colorSelectionMap, UnityEngine.PlayerPrefs.GetString("FirstPlayerColor")) < 0 || HashtableUtils.GetInt(OnlineMenu.colorSelectionMap, UnityEngine.PlayerPrefs.GetString("FirstPlayerColor")) > 3)
		{
			UnityEngine.PlayerPrefs.SetString("FirstPlayerColor", GameModerator.playerOneString);
		}
		if (!UnityEngine.PlayerPrefs.HasKey("PlayerName"))
		{
			UnityEngine.PlayerPrefs.SetString("PlayerName", "Player");
		}
		if (!UnityEngine.PlayerPrefs.HasKey("RemoteIP"))
		{
			UnityEngine.PlayerPrefs.SetString("RemoteIP", "127.0.0.1");
		}
		if (!UnityEngine.PlayerPrefs.HasKey("GameName"))
		{
			UnityEngine.PlayerPrefs.SetString("GameName", "My Game");
		}
	}

	/// <summary>
	/// Lays out the screen from the current Screen size, so it only matches the resolution at the
	/// time Start ran. The player-menu group is placed at x = -0.5·(boxWidth − 300) and its
	/// contents at +0.5·(boxWidth − 300), which puts them at screen x 0, level with the Menu
	/// button. For example, a 1000×800 screen gives boxWidth 480, group x −90, content x 90, and
	/// the play button at y = 800/6 − 50 = 83 (integer division).
	/// </summary>
	private void InitializeButtonRectangles()
	{
		// Play and host sit at the right edge and menu at the left; the scroll list in ShowGames
		// fills the space between the play row and the host row.
		this.playButton = new UnityEngine.Rect(UnityEngine.Screen.width - 300, UnityEngine.Screen.height / 6 - OnlineMenu.buttonWidth / 6f, 300, 42);
		this.menuButton = new UnityEngine.Rect(0, UnityEngine.Screen.height / 6 - OnlineMenu.buttonWidth / 6f, 300, 42);
		this.hostButton = new UnityEngine.Rect(UnityEngine.Screen.width - 300, UnityEngine.Screen.height - OnlineMenu.buttonWidth / 6f, 300, 42);
		this.aiToggleRect = new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 100f, 0.25f * UnityEngine.Screen.height - 31f, 200, 62);
		this.aiOnRect = new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 65f - 16f, 0.25f * UnityEngine.Screen.height, 32, 32);
		this.aiOnText = new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 65f, 0.25f * UnityEngine.Screen.height - 16f, 64, 64);
		this.aiOffRect = new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f + 35f - 16f, 0.25f * UnityEngine.Screen.height, 32, 32);
		this.aiOffText = new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f + 35f, 0.25f * UnityEngine.Screen.height - 16f, 64, 64);
		// The IP and game-name fields sit one button width left of the right-hand buttons;
		// ShowGames reuses `ipField`'s x and width for its host labels.
		this.ipField = new UnityEngine.Rect(UnityEngine.Screen.width - 300f - OnlineMenu.buttonWidth, UnityEngine.Screen.height / 6 - OnlineMenu.buttonWidth / 6f, 300, 42);
		this.gameNameField = new UnityEngine.Rect(UnityEngine.Screen.width - 300f - OnlineMenu.buttonWidth, UnityEngine.Screen.height - OnlineMenu.buttonWidth / 6f, 300, 42);
		// The group is 45% of the screen width plus two gaps and spans the full height; the
		// rectangles below are relative to it.
		this.playerMenuBox1 = new UnityEngine.Rect(-0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth), 0f, UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap, UnityEngine.Screen.height);
		// Rows are stacked from a base of 0.4·(0.75·H − gap). With H = 800 and gap 15 the base is
		// 234, giving name 189, colour 264, jump 371 and controls 478.
		this.playerNameField = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth), -3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap), 300, 42);
		this.colorSelectionBox = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth), 2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap), OnlineMenu.buttonWidth, OnlineMenu.buttonHeight);
		this.jumpBox = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth), 3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap, OnlineMenu.buttonWidth, OnlineMenu.buttonHeight);
		this.controlsBox = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth), 6f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 2f * OnlineMenu.buttonHeight + 2f * this.halfButtonGap, OnlineMenu.buttonWidth, OnlineMenu.buttonHeight);
		this.controlsBoxText = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth), 6f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 2.5f * OnlineMenu.buttonHeight + 2f * this.halfButtonGap, OnlineMenu.buttonWidth, 0.5f * OnlineMenu.buttonHeight);
		// The four swatches are 64 px wide, at ±0.125 and ±0.375 button widths (75 px apart)
		// around the group centre, and shifted 35 px left and 0.45 button heights below the
		// "Colour" label.
		this.pinkRect = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 0.375f * OnlineMenu.buttonWidth - 35f, 2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 0.45f * OnlineMenu.buttonHeight, 64, 64);
		this.greenRect = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 0.125f * OnlineMenu.buttonWidth - 35f, 2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 0.45f * OnlineMenu.buttonHeight, 64, 64);
		this.yellowRect = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 0.125f * OnlineMenu.buttonWidth - 35f, 2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 0.45f * OnlineMenu.buttonHeight, 64, 64);
		this.blueRect = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 0.375f * OnlineMenu.buttonWidth - 35f, 2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 0.45f * OnlineMenu.buttonHeight, 64, 64);
		// The three jump toggles sit at −⅓, 0 and +⅓ button widths around the centre; each number
		// box starts 24 px to the right of its toggle.
		this.jumpToggle1 = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 0.33333334f * OnlineMenu.buttonWidth - 21f, 3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight, 32, 32);
		this.jumpText1 = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 0.33333334f * OnlineMenu.buttonWidth + 3f, 3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight, 32, 32);
		this.jumpToggle2 = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 21f, 3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight, 32, 32);
		this.jumpText2 = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 3f, 3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight, 32, 32);
		this.jumpToggle3 = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 0.33333334f * OnlineMenu.buttonWidth - 21f, 3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight, 32, 32);
		this.jumpText3 = new UnityEngine.Rect(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 0.33333334f * OnlineMenu.buttonWidth + 3f, 3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight, 32, 32);
	}

	/// <summary>
	/// Order matters here. SetDefaultValues must run before InitBikes reads FirstPlayerColor and
	/// FirstPlayerJump, and InitializeButtonRectangles must run before InitBikes copies
	/// `playerMenuBox1` into the prefs table.
	/// </summary>
	public virtual void Start()
	{
		this.loadingGame = false;
		UnityEngine.Vector3 position = this.bike1.transform.position;
		position.x = 0f;
		this.bike1.transform.position = position;
		this.aiToggled = true;
		// Swipes are read in a 320×400 area centred horizontally, starting 128 px from the top.
		this.playerSwipeBox1 = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 160, 128f, 320f, 400f);
		this.bikeColorTextures = new UnityEngine.Texture2D[][] { new UnityEngine.Texture2D[] { this.pinkOff, this.pinkOn }, new UnityEngine.Texture2D[] { this.greenOff, this.greenOn }, new UnityEngine.Texture2D[] { this.yellowOff, this.yellowOn }, new UnityEngine.Texture2D[] { this.blueOff, this.blueOn } };
		// Rebuilt so that index i holds the texture for `colorSelection[i]`.
		this.textureMap = new UnityEngine.Texture2D[4];
		this.textureMap[0] = this.playerOneTexture;
		this.textureMap[1] = this.playerTwoTexture;
		this.textureMap[2] = this.playerThreeTexture;
		this.textureMap[3] = this.playerFourTexture;
		this.luminousTextureMap = new UnityEngine.Texture2D[4];
		this.luminousTextureMap[0] = this.playerOneLuminousTexture;
		this.luminousTextureMap[1] = this.playerTwoLuminousTexture;
		this.luminousTextureMap[2] = this.playerThreeLuminousTexture;
		this.luminousTextureMap[3] = this.playerFourLuminousTexture;
		this.SetDefaultValues();
		this.InitializeButtonRectangles();
		this.InitBikes();
		// −1 never equals a colour index (0..3), so the first Update always applies the skin.
		this.bikeSkin1 = -1;
		UnityEngine.Debug.Log("Online Menu Start");
	}

	/// <summary>
	/// Creates `bike1Prefs`: menu box, colour index looked up from the saved colour name, an empty
	/// "otherBike" table, the 0-based jump setting (pref 1..3 minus 1), and a controls label. It
	/// also hooks a horizontal swipe on the preview bike to step the colour.
	/// </summary>
	private void InitBikes()
	{
		UnityEngine.Debug.Log("Initializing bikes");
		this.bike1Prefs = new global::System.Collections.Hashtable();
		global::System.Collections.Hashtable otherBikePrefs = new global::System.Collections.Hashtable();
		// Rect is a struct, so the table stores a copy; later changes to `playerMenuBox1` do not
		// reach it.
		this.bike1Prefs.Add("menuBox", this.playerMenuBox1);
		this.bike1Prefs.Add("selectedColor", OnlineMenu.colorSelectionMap[UnityEngine.PlayerPrefs.GetString("FirstPlayerColor")]);
		this.bike1Prefs.Add("otherBike", otherBikePrefs);
		this.bike1Prefs.Add("jumpSetting", UnityEngine.PlayerPrefs.GetInt("FirstPlayerJump") - 1);
		this.bike1Prefs.Add("controls", "Z/X and SPACE");
		SwipeDetector swipeDetector = null;
		if (this.bike1 != null)
		{
			swipeDetector = this.bike1.GetComponent(typeof(SwipeDetector)) as SwipeDetector;
			swipeDetector.swipeArea = this.playerSwipeBox1;
			UnityEngine.Debug.Log(swipeDetector.swipeArea);
			// Swipe direction sets the step: v.x ≥ 0 steps to the previous colour, negative v.x to
			// the next. SwitchBikeColour wraps both ends, so 3 + 1 gives 0 and 0 − 1 gives 3.
			swipeDetector.swipeFuncX = (UnityEngine.Vector2 v) => 
			{
				int selectedColor = RuntimeServices.UnboxInt32(this.bike1Prefs["selectedColor"]);
				this.SwitchBikeColour(this.bike1Prefs, selectedColor + ((!(v.x >= 0) ? 1 : -1)));
			};
		}
	}

	/// <summary>
	/// Keeps PlayerPrefs and the preview bike in step with `bike1Prefs`, which the GUI and swipes
	/// change. The jump pref is stored 1-based, so `jumpSetting` 1 is written as 2, and a change
	/// also makes the preview bike jump at the new speed.
	/// </summary>
	public virtual void Update()
	{
		if (UnityEngine.PlayerPrefs.GetInt("FirstPlayerJump") != HashtableUtils.GetInt(this.bike1Prefs, "jumpSetting") + 1)
		{
			UnityEngine.PlayerPrefs.SetInt("FirstPlayerJump", HashtableUtils.GetInt(this.bike1Prefs, "jumpSetting") + 1);
			(this.bike1.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).SetJumpSpeed(HashtableUtils.GetInt(this.bike1Prefs, "jumpSetting") + 1);
			(this.bike1.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).Jump();
		}
		// Writes the colour name back every frame, from the index-to-name array.
		UnityEngine.PlayerPrefs.SetString("FirstPlayerColor", OnlineMenu.colorSelection[HashtableUtils.GetInt(this.bike1Prefs, "selectedColor")]);
		// Reskins only when the colour index differs from the one last applied, tracked in
		// `bikeSkin1`.
		if (this.bikeSkin1 != HashtableUtils.GetInt(this.bike1Prefs, "selectedColor"))
		{
			// Child objects are found by name, so the bike prefab must contain these two
			// transforms. The body gets the tint from `GameModerator.colorMap` plus the main and
			// illumination textures for the same index.
			UnityEngine.Transform bodyTransform = this.bike1.transform.Find("Light_Wheel_Main_Body_GEO");
			int selectedColor = HashtableUtils.GetInt(this.bike1Prefs, "selectedColor");
			bodyTransform.renderer.material.color = HashtableUtils.GetColor(GameModerator.colorMap, OnlineMenu.colorSelection[selectedColor]);
			bodyTransform.renderer.material.SetTexture("_MainTex", this.textureMap[selectedColor]);
			bodyTransform.renderer.material.SetTexture("_Illum", this.luminousTextureMap[selectedColor]);
			UnityEngine.Transform lightsTransform = this.bike1.transform.Find("Light_Wheel_Lights_GEO");
			lightsTransform.renderer.material.SetColor("_Emission", HashtableUtils.GetColor(GameModerator.colorMap, OnlineMenu.colorSelection[selectedColor]));
			UnityEngine.Material material = lightsTransform.renderer.material;
			// The root renderer is given the lights' material after its emission colour is set.
			this.bike1.transform.renderer.material = material;
			this.bikeSkin1 = selectedColor;
		}
	}

	/// <summary>
	/// Status takes priority in this order: loading, connecting, failed, menu. Only the menu branch
	/// draws buttons or lists games.
	/// </summary>
	public virtual void OnGUI()
	{
		UnityEngine.GUI.skin = this.guiSkin;
		if (this.loadingGame)
		{
			UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 150, UnityEngine.Screen.height / 2 - 150, 300, 100), "Loading...");
		}
		else if (this.connectingToGame)
		{
			UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 150, UnityEngine.Screen.height / 2 - 150, 350, 100), "Connecting...");
		}
		else if (this.failedToConnect)
		{
			UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 150, UnityEngine.Screen.height / 2 - 150, 350, 100), "Connection Failed");
			// The timer advances by Time.deltaTime on each OnGUI call. When it reaches
			// `failedMessageTimeTotal` (3), it resets and the menu shows again.
			this.failedMessageTimeElapsed += UnityEngine.Time.deltaTime;
			if (this.failedMessageTimeElapsed >= this.failedMessageTimeTotal)
			{
				this.failedMessageTimeElapsed = 0f;
				this.failedToConnect = false;
			}
		}
		else
		{
			// The coroutine's first part runs straight away inside this OnGUI call, so its
			// GUI.Button calls draw this pass. Only after a click does it keep running on later
			// frames while the select sound plays.
			this.StartCoroutine_Auto(this.MenuButtons());
			this.PlayerMenu1();
			// The hover sound plays only when the tooltip changes and no audio is playing. The
			// two-step clear below needs two consecutive tooltip-free passes before `lastTooltip`
			// is emptied, so one pass without a tooltip does not drop the hover state.
			if (UnityEngine.GUI.tooltip != string.Empty)
			{
				if (this.lastTooltip != UnityEngine.GUI.tooltip && !this.audio.isPlaying)
				{
					this.audio.PlayOneShot(this.hoverSound);
				}
				this.lastTooltip = UnityEngine.GUI.tooltip;
				this.tooltipEmpty = false;
			}
			else if (this.tooltipEmpty)
			{
				this.lastTooltip = string.Empty;
			}
			else
			{
				this.tooltipEmpty = true;
			}
			this.ShowGames();
		}
	}

	/// <summary>
	/// Lists the games registered with the master server, one 30 px row each, in a scroll view
	/// between the Menu button and the right edge and between the Play and Host rows.
	/// </summary>
	public virtual void ShowGames()
	{
		// The list polled here is whatever the master server last returned; a fresh request is
		// sent on every call, so the list refreshes while the menu is open.
		UnityEngine.HostData[] hosts = UnityEngine.MasterServer.PollHostList();
		UnityEngine.MasterServer.RequestHostList(Constants.OnlineGameTypeName);
		int rowHeight = 30;
		int viewX = (int)(this.menuButton.xMax + this.halfButtonGap);
		int viewY = (int)(this.playButton.yMax + this.halfButtonGap);
		int viewWidth = UnityEngine.Screen.width - viewX;
		int viewHeight = (int)(this.hostButton.yMin - this.halfButtonGap - viewY);
		// 16 px is left for the vertical scrollbar, which the last argument of BeginScrollView
		// always shows.
		int contentWidth = viewWidth - 16;
		// Content is at least as tall as the view. For example, 5 hosts give 150 px, which is
		// raised to the view height if that is larger.
		int contentHeight = rowHeight * hosts.Length;
		if (contentHeight < viewHeight)
		{
			contentHeight = viewHeight;
		}
		this.scrollPosition = UnityEngine.GUI.BeginScrollView(new UnityEngine.Rect(viewX, viewY, viewWidth, viewHeight), this.scrollPosition, new UnityEngine.Rect(0f, 0f, contentWidth, contentHeight), false, true);
		UnityEngine.GUI.skin = this.extraSkin;
		UnityEngine.GUI.skin.button.normal.background = this.rightButton;
		for (int i = 0; i < hosts.Length; i++)
		{
			// Coordinates inside a scroll view are relative to it, so `viewX` is subtracted to
			// line rows up with `ipField` and `playButton` on screen.
			UnityEngine.Rect labelRect = new UnityEngine.Rect(this.ipField.xMin - viewX, rowHeight * i, this.ipField.width, rowHeight);
			string label = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(hosts[i].gameName, " ["), hosts[i].connectedPlayers), " / "), hosts[i].playerLimit), "]");
			UnityEngine.GUI.Label(labelRect, label);
			UnityEngine.Rect connectRect = new UnityEngine.Rect(this.playButton.xMin - viewX, rowHeight * i, this.playButton.width, rowHeight);
			if (UnityEngine.GUI.Button(connectRect, "Connect"))
			{
				// Settings are saved before joining so the next scene can read them; setting
				// `connectingToGame` switches OnGUI to the "Connecting..." message from the next
				// pass.
				this.ApplySettingsToPlayerPrefs();
				((OnlineHelper)UnityEngine.GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).Join(hosts[i]);
				this.connectingToGame = true;
			}
		}
		// Clears the button background set above before switching back to the main skin.
		UnityEngine.GUI.skin.button.normal.background = null;
		UnityEngine.GUI.skin = this.guiSkin;
		UnityEngine.GUI.EndScrollView();
	}

	/// <summary>
	/// Draws Menu, Host and Connect. A clicked button plays the select sound, waits one frame at a
	/// time until it ends, then acts. Menu destroys the "Online Helper" object and loads the main
	/// menu. Host saves the settings, starts hosting and loads the lobby. Connect saves the
	/// settings and joins without a chosen host.
	/// </summary>
	public virtual System.Collections.IEnumerator MenuButtons()
	{
		UnityEngine.GUI.skin = this.extraSkin;
		UnityEngine.GUI.skin.button.fontSize = 24;
		if (this.font24)
		{
			UnityEngine.GUI.skin.button.font = this.font24;
		}
		UnityEngine.GUI.skin.button.normal.background = this.leftButton;
		if (UnityEngine.GUI.Button(this.menuButton, "Menu"))
		{
			this.audio.clip = this.selectSound;
			this.audio.Play();
			while (this.audio.isPlaying)
			{
				yield return null;
			}
			// The helper object is destroyed before the main menu loads.
			UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("Online Helper"));
			UnityEngine.Application.LoadLevel(Constants.MenuScene);
			yield break;
		}
		UnityEngine.GUI.skin.button.normal.background = this.rightButton;
		if (UnityEngine.GUI.Button(this.hostButton, "Host"))
		{
			this.audio.clip = this.selectSound;
			this.audio.Play();
			while (this.audio.isPlaying)
			{
				yield return null;
			}
			// Set before loading so OnGUI shows "Loading..." instead of the menu while the scene
			// changes.
			this.loadingGame = true;
			this.ApplySettingsToPlayerPrefs();
			((OnlineHelper)UnityEngine.GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).Host();
			UnityEngine.Application.LoadLevel(Constants.OnlineLobby);
			yield break;
		}
		if (UnityEngine.GUI.Button(this.playButton, "Connect"))
		{
			this.audio.clip = this.selectSound;
			this.audio.Play();
			while (this.audio.isPlaying)
			{
				yield return null;
			}
			this.connectingToGame = true;
			this.ApplySettingsToPlayerPrefs();
			((OnlineHelper)UnityEngine.GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).Join();
		}
	}

	private void PlayerMenu1()
	{
		this.PlayerMenu(this.bike1Prefs);
	}

	/// <summary>
	/// Stores a colour index in 0..3: values of 4 or more wrap by modulo (4 gives 0), and any
	/// negative value becomes 3.
	/// </summary>
	private void SwitchBikeColour(global::System.Collections.Hashtable bikePrefs, int newIndex)
	{
		bikePrefs["selectedColor"] = ((newIndex >= 0) ? (newIndex % 4) : 3);
	}

	/// <summary>
	/// Copies the chosen colour as a name and the 0-based jump setting into PlayerPrefs for the
	/// next scene; the jump value goes under "FirstPlayerSpeed", not the 1-based "FirstPlayerJump"
	/// key that Update keeps.
	/// </summary>
	private void ApplySettingsToPlayerPrefs()
	{
		string colorName = BikeSkin.IndexToString(HashtableUtils.GetInt(this.bike1Prefs, "selectedColor"));
		UnityEngine.PlayerPrefs.SetString("FirstPlayerColor", colorName);
		int jumpSetting = RuntimeServices.UnboxInt32(this.bike1Prefs["jumpSetting"]);
		UnityEngine.PlayerPrefs.SetInt("FirstPlayerSpeed", jumpSetting);
	}

	/// <summary>
	/// Draws the settings panel for one bike's prefs table: IP and game-name fields in screen
	/// space, then, inside the table's menu box, the name field, four colour swatches and three
	/// jump toggles. Clicks write straight into the table.
	/// </summary>
	private void PlayerMenu(global::System.Collections.Hashtable bikePrefs)
	{
		if (RuntimeServices.EqualityOperator(bikePrefs, null))
		{
			UnityEngine.Debug.Log("THERE SEEMS TO BE A PORBLEM");
		}
		this.bikeColorTextures = new UnityEngine.Texture2D[][] { new UnityEngine.Texture2D[] { this.pinkOff, this.pinkOn, this.pinkHover }, new UnityEngine.Texture2D[] { this.greenOff, this.greenOn, this.greenHover }, new UnityEngine.Texture2D[] { this.yellowOff, this.yellowOn, this.yellowHover }, new UnityEngine.Texture2D[] { this.blueOff, this.blueOn, this.blueHover } };
		UnityEngine.GUI.skin = this.otherGUI;
		UnityEngine.GUI.skin.box.fontSize = 24;
		if (this.font24)
		{
			UnityEngine.GUI.skin.box.font = this.font24;
		}
		// The text fields are bound straight to PlayerPrefs and limited to 15 characters; each
		// call reads the saved value and writes the edited one back.
		UnityEngine.PlayerPrefs.SetString("RemoteIP", UnityEngine.GUI.TextField(this.ipField, UnityEngine.PlayerPrefs.GetString("RemoteIP"), 15));
		UnityEngine.PlayerPrefs.SetString("GameName", UnityEngine.GUI.TextField(this.gameNameField, UnityEngine.PlayerPrefs.GetString("GameName"), 15));
		UnityEngine.Texture2D[] colorTextures = new UnityEngine.Texture2D[4];
		UnityEngine.Texture2D[] jumpTextures = new UnityEngine.Texture2D[3];
		int i = 0;
		// Each swatch shows its "on" texture when its index is selected, its hover texture when
		// `lastTooltip` names it, and otherwise its "off" texture.
		for (; i < this.bikeColorTextures.Length; i++)
		{
			colorTextures[i] = ((!RuntimeServices.EqualityOperator(bikePrefs["selectedColor"], i)) ? ((!(this.lastTooltip == this.bikeColorStrings[i])) ? this.bikeColorTextures[i][0] : this.bikeColorTextures[i][2]) : this.bikeColorTextures[i][1]);
		}
		i = 0;
		// The jump toggles reuse the blue swatch's off, on and hover textures and follow the same
		// selected, hover, off order.
		for (; i < 3; i++)
		{
			jumpTextures[i] = ((!RuntimeServices.EqualityOperator(bikePrefs["jumpSetting"], i)) ? ((!(this.lastTooltip == this.bikeJumpStrings[i])) ? this.bikeColorTextures[3][0] : this.bikeColorTextures[3][2]) : this.bikeColorTextures[3][1]);
		}
		UnityEngine.GUIContent pinkContent = new UnityEngine.GUIContent(colorTextures[0], this.bikeColorStrings[0]);
		UnityEngine.GUIContent greenContent = new UnityEngine.GUIContent(colorTextures[1], this.bikeColorStrings[1]);
		UnityEngine.GUIContent yellowContent = new UnityEngine.GUIContent(colorTextures[2], this.bikeColorStrings[2]);
		UnityEngine.GUIContent blueContent = new UnityEngine.GUIContent(colorTextures[3], this.bikeColorStrings[3]);
		UnityEngine.GUIContent jump1Content = new UnityEngine.GUIContent(jumpTextures[0], "Jump1");
		UnityEngine.GUIContent jump2Content = new UnityEngine.GUIContent(jumpTextures[1], "Jump2");
		UnityEngine.GUIContent jump3Content = new UnityEngine.GUIContent(jumpTextures[2], "Jump3");
		// Positions from here to EndGroup are relative to the menu box, which is why the layout
		// uses the +0.5·(boxWidth − 300) offset.
		UnityEngine.GUI.BeginGroup(HashtableUtils.GetRect(bikePrefs, "menuBox"));
		UnityEngine.GUI.skin.label.fontSize = 24;
		if (this.font24)
		{
			UnityEngine.GUI.skin.label.font = this.font24;
		}
		UnityEngine.PlayerPrefs.SetString("PlayerName", UnityEngine.GUI.TextField(this.playerNameField, UnityEngine.PlayerPrefs.GetString("PlayerName"), 15));
		UnityEngine.GUI.Label(this.colorSelectionBox, "Colour");
		if (UnityEngine.GUI.Button(this.pinkRect, pinkContent))
		{
			this.SwitchBikeColour(bikePrefs, 0);
		}
		if (UnityEngine.GUI.Button(this.greenRect, greenContent))
		{
			this.SwitchBikeColour(bikePrefs, 1);
		}
		if (UnityEngine.GUI.Button(this.yellowRect, yellowContent))
		{
			this.SwitchBikeColour(bikePrefs, 2);
		}
		if (UnityEngine.GUI.Button(this.blueRect, blueContent))
		{
			this.SwitchBikeColour(bikePrefs, 3);
		}
		global::System.Collections.Hashtable otherBikePrefs = bikePrefs["otherBike"] as global::System.Collections.Hashtable;
		// Steps the other bike's colour index up, wrapping from 3 back to 0, while it equals this
		// bike's index, so the two bikes never share a colour.
		while (RuntimeServices.EqualityOperator(otherBikePrefs["selectedColor"], bikePrefs["selectedColor"]))
		{
			otherBikePrefs["selectedColor"] = HashtableUtils.GetInt(otherBikePrefs, "selectedColor") + 1;
			if (HashtableUtils.GetInt(otherBikePrefs, "selectedColor") > 3)
			{
				otherBikePrefs["selectedColor"] = 0;
			}
		}
		UnityEngine.GUI.skin.label.fontSize = 24;
		if (this.font24)
		{
			UnityEngine.GUI.skin.label.font = this.font24;
		}
		UnityEngine.GUI.Label(this.jumpBox, "Jump Speed");
		UnityEngine.GUI.skin.box.fontSize = 18;
		if (this.font18)
		{
			UnityEngine.GUI.skin.box.font = this.font18;
		}
		UnityEngine.GUI.Box(this.jumpText1, "1");
		UnityEngine.GUI.Box(this.jumpText2, "2");
		UnityEngine.GUI.Box(this.jumpText3, "3");
		// Buttons store 0, 1 or 2; Update turns that into the 1-based pref and the preview jump.
		if (UnityEngine.GUI.Button(this.jumpToggle1, jump1Content))
		{
			bikePrefs["jumpSetting"] = 0;
		}
		if (UnityEngine.GUI.Button(this.jumpToggle2, jump2Content))
		{
			bikePrefs["jumpSetting"] = 1;
		}
		if (UnityEngine.GUI.Button(this.jumpToggle3, jump3Content))
		{
			bikePrefs["jumpSetting"] = 2;
		}
		UnityEngine.GUI.EndGroup();
	}

	/// <summary>
	/// Called by Unity's networking when a connection attempt fails; it swaps the "Connecting..."
	/// message for "Connection Failed", which OnGUI times out.
	/// </summary>
	public virtual void OnFailedToConnect()
	{
		this.connectingToGame = false;
		this.failedToConnect = true;
	}

	public virtual void Main()
	{
	}
}
