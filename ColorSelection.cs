/*
 * Runs the bike colour and jump-speed selection screen for one or two human players, and saves
 * every choice to PlayerPrefs. Awake builds the static name-to-index map. Start then reads the
 * player count, corrects out-of-range stored preferences, lays out the rectangles and builds one
 * preference Hashtable per bike, each linked to the other. OnGUI draws the menus and changes those
 * Hashtables on clicks, and swipes change them through delegates handed to each bike's
 * SwipeDetector. Update writes the Hashtables back to PlayerPrefs and repaints the preview bikes
 * whenever a value changed.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ColorSelection : MonoBehaviour
{
	private bool twoPlayers;

	public GameObject bike1;

	public Hashtable bike1Prefs;

	public GameObject bike2;

	public Hashtable bike2Prefs;

	private int bikeSkin1;

	private int bikeSkin2;

	/// <summary>
	/// Tooltips for the four colour buttons, in colour-index order; PlayerMenu compares them with
	/// lastTooltip to pick the hover texture.
	/// </summary>
	private string[] bikeColorStrings = new string[4]
	{
		"Pink",
		"Green",
		"Yellow",
		"Blue"
	};

	/// <summary>
	/// Tooltips for the three jump buttons, matched against lastTooltip the same way as the colour
	/// strings.
	/// </summary>
	private string[] bikeJumpStrings = new string[3]
	{
		"Jump1",
		"Jump2",
		"Jump3"
	};

	/// <summary>
	/// Maps each GameModerator player string to its index 0..3, the reverse of the colorSelection
	/// array below.
	/// </summary>
	[NonSerialized]
	public static Hashtable colorSelectionMap;

	public Texture2D[] textureMap;

	public Texture2D[] luminousTextureMap;

	public Texture2D playerOneTexture;

	public Texture2D playerTwoTexture;

	public Texture2D playerThreeTexture;

	public Texture2D playerFourTexture;

	public Texture2D playerOneLuminousTexture;

	public Texture2D playerTwoLuminousTexture;

	public Texture2D playerThreeLuminousTexture;

	public Texture2D playerFourLuminousTexture;

	/// <summary>
	/// Base spacing unit for the layout; most offsets in InitializeButtonRectangles are multiples
	/// of it.
	/// </summary>
	public float halfButtonGap = 15f;

	public GUISkin guiSkin;

	/// <summary>
	/// Index-to-name table: the selected colour index stored in a bike's prefs picks the string
	/// saved to PlayerPrefs and looked up in GameModerator.colorMap.
	/// </summary>
	[NonSerialized]
	public static string[] colorSelection = new string[4]
	{
		GameModerator.playerOneString,
		GameModerator.playerTwoString,
		GameModerator.playerThreeString,
		GameModerator.playerFourString
	};

	[NonSerialized]
	public static string[] jumpSettings = new string[3]
	{
		"Slow Jump",
		"Standard Jump",
		"Fast Jump"
	};

	[NonSerialized]
	public static float buttonWidth = 300f;

	[NonSerialized]
	public static float buttonHeight = 62f;

	public GUISkin extraSkin;

	private bool aiToggled;

	private string lastTooltip = string.Empty;

	private bool tooltipEmpty = true;

	public AudioClip hoverSound;

	public Font font14;

	public Font font16;

	public Font font18;

	public Font font24;

	public Font font36;

	public Rect playerMenuBox1;

	public Rect playerSwipeBox1;

	public Rect colorSelectionBox;

	public Rect jumpBox;

	public Rect controlsBox;

	public Rect controlsBoxText;

	public Rect playerMenuBox2;

	public Rect playerSwipeBox2;

	public Rect pinkRect;

	public Rect greenRect;

	public Rect yellowRect;

	public Rect blueRect;

	public Rect jumpToggle1;

	public Rect jumpText1;

	public Rect jumpToggle2;

	public Rect jumpText2;

	public Rect jumpToggle3;

	public Rect jumpText3;

	public Rect playButton;

	public Rect menuButton;

	public Rect aiToggleRect;

	public Rect aiOnRect;

	public Rect aiOffRect;

	public Rect aiOnText;

	public Rect aiOffText;

	private bool loadingGame;

	public Texture2D leftButton;

	public Texture2D rightButton;

	public AudioClip selectSound;

	public Texture2D pinkOff;

	public Texture2D pinkOn;

	public Texture2D greenOff;

	public Texture2D greenOn;

	public Texture2D yellowOff;

	public Texture2D yellowOn;

	public Texture2D blueOff;

	public Texture2D blueOn;

	public Texture2D pinkHover;

	public Texture2D greenHover;

	public Texture2D yellowHover;

	public Texture2D blueHover;

	/// <summary>
	/// Indexed as [colour][state], where state 0 is off, 1 is on and 2 is hover; the jump and AI
	/// toggles reuse the blue row (index 3).
	/// </summary>
	private Texture2D[][] bikeColorTextures;

	public GUISkin otherGUI;

	public ColorSelection()
	{
		bikeColorTextures = new Texture2D[4][]
		{
			new Texture2D[3] { pinkOff, pinkOn, pinkHover },
			new Texture2D[3] { greenOff, greenOn, greenHover },
			new Texture2D[3] { yellowOff, yellowOn, yellowHover },
			new Texture2D[3] { blueOff, blueOn, blueHover }
		};
	}

	/// <summary>
	/// Unity runs Awake before Start, so the map exists by the time SetDefaultValues and InitBikes
	/// look names up in it.
	/// </summary>
	public virtual void Awake()
	{
		colorSelectionMap = new Hashtable();
		colorSelectionMap.Add(GameModerator.playerOneString, 0);
		colorSelectionMap.Add(GameModerator.playerTwoString, 1);
		colorSelectionMap.Add(GameModerator.playerThreeString, 2);
		colorSelectionMap.Add(GameModerator.playerFourString, 3);
	}

	/// <summary>
	/// Keeps stored preferences in range before InitBikes reads them: jump values must be 1..3 and
	/// fall back to 2, and a colour name must map to index 0..3 or is reset to the player one or
	/// player two string.
	/// </summary>
	private void SetDefaultValues()
	{
		if (!PlayerPrefs.HasKey("FirstPlayerJump") || PlayerPrefs.GetInt("FirstPlayerJump") < 1 || PlayerPrefs.GetInt("FirstPlayerJump") > 3)
		{
			PlayerPrefs.SetInt("FirstPlayerJump", 2);
		}
		if (!PlayerPrefs.HasKey("SecondPlayerJump") || PlayerPrefs.GetInt("SecondPlayerJump") < 1 || PlayerPrefs.GetInt("SecondPlayerJump") > 3)
		{
			PlayerPrefs.SetInt("SecondPlayerJump", 2);
		}
		// The colour is stored as a player string, not an index, so it is checked through
		// colorSelectionMap.
		if (!PlayerPrefs.HasKey("FirstPlayerColor") || HashtableUtils.GetInt(colorSelectionMap, PlayerPrefs.GetString("FirstPlayerColor")) < 0 || HashtableUtils.GetInt(colorSelectionMap, PlayerPrefs.GetString("FirstPlayerColor")) > 3)
		{
			PlayerPrefs.SetString("FirstPlayerColor", GameModerator.playerOneString);
		}
		if (!PlayerPrefs.HasKey("SecondPlayerColor") || HashtableUtils.GetInt(colorSelectionMap, PlayerPrefs.GetString("SecondPlayerColor")) < 0 || HashtableUtils.GetInt(colorSelectionMap, PlayerPrefs.GetString("SecondPlayerColor")) > 3)
		{
			PlayerPrefs.SetString("SecondPlayerColor", GameModerator.playerTwoString);
		}
	}

	/// <summary>
	/// Computes all widget rectangles from the current screen size. Except for the two menu boxes,
	/// the play and menu buttons and the AI widgets, they are local to a menu box, because
	/// PlayerMenu draws inside GUI.BeginGroup. The menu box is 0.45 of the screen width plus two
	/// gaps; for example, at 1280x720 with a gap of 15 it is 606 wide.
	/// </summary>
	private void InitializeButtonRectangles()
	{
		// Screen.height / 6 is integer division; at 720 high, y = 120 - 300 / 6 = 70.
		playButton = new Rect(Screen.width - 300, Screen.height / 6 - buttonWidth / 6f, 300f, 42f);
		menuButton = new Rect(0f, Screen.height / 6 - buttonWidth / 6f, 300f, 42f);
		aiToggleRect = new Rect((float)Screen.width * 0.5f - 100f, 0.25f * (float)Screen.height - 31f, 200f, 62f);
		aiOnRect = new Rect((float)Screen.width * 0.5f - 65f - 16f, 0.25f * (float)Screen.height, 32f, 32f);
		aiOnText = new Rect((float)Screen.width * 0.5f - 65f, 0.25f * (float)Screen.height - 16f, 64f, 64f);
		aiOffRect = new Rect((float)Screen.width * 0.5f + 35f - 16f, 0.25f * (float)Screen.height, 32f, 32f);
		aiOffText = new Rect((float)Screen.width * 0.5f + 35f, 0.25f * (float)Screen.height - 16f, 64f, 64f);
		// Two players put menu box 1 at the left edge, with box 2 to its right; one player centres
		// box 1. At 1280 wide the centred x is 640 - 288 - 15 = 337.
		if (twoPlayers)
		{
			playerMenuBox1 = new Rect(0f * halfButtonGap, -7f * halfButtonGap, (float)Screen.width * 0.45f + 2f * halfButtonGap, Screen.height);
		}
		else
		{
			playerMenuBox1 = new Rect((float)Screen.width * 0.5f - (float)Screen.width * 0.225f - halfButtonGap, -7f * halfButtonGap, (float)Screen.width * 0.45f + 2f * halfButtonGap, Screen.height);
		}
		// x centres the 300-wide label in the 606-wide box: 0.5 * (606 - 300) = 153. y at 720 high
		// is 30 + 0.4 * (540 - 15) = 240.
		colorSelectionBox = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap - buttonWidth), 2f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap), buttonWidth, buttonHeight);
		jumpBox = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap - buttonWidth), 3f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap, buttonWidth, buttonHeight);
		controlsBox = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap - buttonWidth), 6f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + 2f * buttonHeight + 2f * halfButtonGap, buttonWidth, buttonHeight);
		controlsBoxText = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap - buttonWidth), 6f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + 2.5f * buttonHeight + 2f * halfButtonGap, buttonWidth, 0.5f * buttonHeight);
		playerMenuBox2 = new Rect(5f * halfButtonGap + (float)Screen.width * 0.45f, -7f * halfButtonGap, (float)Screen.width * 0.45f + 2f * halfButtonGap, Screen.height);
		// The four swatches are offset -0.375, -0.125, +0.125 and +0.375 of buttonWidth from the
		// box centre, which spaces them evenly across the colour label.
		pinkRect = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) - 0.375f * buttonWidth - 35f, 2f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + 0.45f * buttonHeight, 64f, 64f);
		greenRect = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) - 0.125f * buttonWidth - 35f, 2f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + 0.45f * buttonHeight, 64f, 64f);
		yellowRect = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) + 0.125f * buttonWidth - 35f, 2f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + 0.45f * buttonHeight, 64f, 64f);
		blueRect = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) + 0.375f * buttonWidth - 35f, 2f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + 0.45f * buttonHeight, 64f, 64f);
		// The three jump toggles sit at -1/3, 0 and +1/3 of buttonWidth from the box centre, and
		// each number box is 24 pixels to the right of its toggle.
		jumpToggle1 = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) - 0.33333334f * buttonWidth - 21f, 3f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight, 32f, 32f);
		jumpText1 = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) - 0.33333334f * buttonWidth + 3f, 3f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight, 32f, 32f);
		jumpToggle2 = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) - 21f, 3f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight, 32f, 32f);
		jumpText2 = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) + 3f, 3f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight, 32f, 32f);
		jumpToggle3 = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) + 0.33333334f * buttonWidth - 21f, 3f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight, 32f, 32f);
		jumpText3 = new Rect(0.5f * ((float)Screen.width * 0.45f + 2f * halfButtonGap) + 0.33333334f * buttonWidth + 3f, 3f * halfButtonGap + 0.4f * ((float)Screen.height * 0.75f - halfButtonGap) + buttonHeight + 2f * halfButtonGap + 0.5f * buttonHeight, 32f, 32f);
	}

	public virtual void Start()
	{
		loadingGame = false;
		// Any value other than 2 counts as single player.
		twoPlayers = PlayerPrefs.GetInt("Humans") == 2;
		if (!twoPlayers)
		{
			Debug.Log("Single player mode");
			UnityEngine.Object.Destroy(bike2);
			bike1.transform.position = new Vector3(0f, bike1.transform.position.y, bike1.transform.position.z);
			// Single player always counts as AI on, so Update sets AIs to 4 - Humans.
			aiToggled = true;
			playerSwipeBox1 = new Rect(Screen.width / 2 - 160, 128f, 320f, 400f);
		}
		else
		{
			Debug.Log("Two player mode");
			aiToggled = PlayerPrefs.GetInt("AIToggled") == 1;
			playerSwipeBox1 = new Rect(128f, 128f, 320f, 400f);
			playerSwipeBox2 = new Rect(Screen.width - 448, 128f, 320f, 400f);
		}
		bikeColorTextures = new Texture2D[4][]
		{
			new Texture2D[2] { pinkOff, pinkOn },
			new Texture2D[2] { greenOff, greenOn },
			new Texture2D[2] { yellowOff, yellowOn },
			new Texture2D[2] { blueOff, blueOn }
		};
		textureMap = new Texture2D[4];
		textureMap[0] = playerOneTexture;
		textureMap[1] = playerTwoTexture;
		textureMap[2] = playerThreeTexture;
		textureMap[3] = playerFourTexture;
		luminousTextureMap = new Texture2D[4];
		luminousTextureMap[0] = playerOneLuminousTexture;
		luminousTextureMap[1] = playerTwoLuminousTexture;
		luminousTextureMap[2] = playerThreeLuminousTexture;
		luminousTextureMap[3] = playerFourLuminousTexture;
		// Order matters: the defaults must be valid before InitBikes reads them, and InitBikes
		// needs the menu and swipe boxes that Start and InitializeButtonRectangles have already
		// set.
		SetDefaultValues();
		InitializeButtonRectangles();
		InitBikes();
		// -1 never equals a colour index, so the first Update always applies both bikes' skins.
		bikeSkin1 = -1;
		bikeSkin2 = -1;
	}

	/// <summary>
	/// Builds both preference tables, even in single player, and attaches the swipe handlers.
	/// </summary>
	private void InitBikes()
	{
		Debug.Log("Initializing bikes");
		bike1Prefs = new Hashtable();
		bike2Prefs = new Hashtable();
		bike1Prefs.Add("menuBox", playerMenuBox1);
		bike1Prefs.Add("selectedColor", colorSelectionMap[PlayerPrefs.GetString("FirstPlayerColor")]);
		// Each table holds the other so PlayerMenu can push the other bike off a colour this bike
		// just took.
		bike1Prefs.Add("otherBike", bike2Prefs);
		// PlayerPrefs stores jump speed as 1..3; the table stores 0..2 to match the toggle
		// indices.
		bike1Prefs.Add("jumpSetting", PlayerPrefs.GetInt("FirstPlayerJump") - 1);
		bike1Prefs.Add("controls", "Z/X and SPACE");
		bike2Prefs.Add("menuBox", playerMenuBox2);
		bike2Prefs.Add("selectedColor", colorSelectionMap[PlayerPrefs.GetString("SecondPlayerColor")]);
		bike2Prefs.Add("otherBike", bike1Prefs);
		bike2Prefs.Add("jumpSetting", PlayerPrefs.GetInt("SecondPlayerJump") - 1);
		bike2Prefs.Add("controls", "Left/Right and Up");
		SwipeDetector swipeDetector = null;
		if (bike1 != null)
		{
			swipeDetector = bike1.GetComponent(typeof(SwipeDetector)) as SwipeDetector;
			swipeDetector.swipeArea = playerSwipeBox1;
			Debug.Log(swipeDetector.swipeArea);
			// A swipe with v.x >= 0 steps the colour down and a negative one steps it up, both
			// wrapping through SwitchBikeColour; for example, index 0 with a positive swipe
			// becomes -1, which wraps to 3.
			swipeDetector.swipeFuncX = delegate(Vector2 v)
			{
				int selectedColor = RuntimeServices.UnboxInt32(bike1Prefs["selectedColor"]);
				SwitchBikeColour(bike1Prefs, selectedColor + ((!(v.x >= 0f)) ? 1 : (-1)));
			};
		}
		if (bike2 != null)
		{
			swipeDetector = bike2.GetComponent(typeof(SwipeDetector)) as SwipeDetector;
			swipeDetector.swipeArea = playerSwipeBox2;
			swipeDetector.swipeFuncX = delegate(Vector2 v)
			{
				int selectedColor = RuntimeServices.UnboxInt32(bike2Prefs["selectedColor"]);
				SwitchBikeColour(bike2Prefs, selectedColor + ((!(v.x >= 0f)) ? 1 : (-1)));
			};
		}
	}

	/// <summary>
	/// Writes the table values to PlayerPrefs and updates the preview bikes. Each kind of change is
	/// applied only when the stored or cached value differs, so the jump animation and the material
	/// writes happen once per change.
	/// </summary>
	public virtual void Update()
	{
		// The difference also triggers a preview jump at the new speed (1..3).
		if (PlayerPrefs.GetInt("FirstPlayerJump") != HashtableUtils.GetInt(bike1Prefs, "jumpSetting") + 1)
		{
			PlayerPrefs.SetInt("FirstPlayerJump", HashtableUtils.GetInt(bike1Prefs, "jumpSetting") + 1);
			(bike1.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).SetJumpSpeed(HashtableUtils.GetInt(bike1Prefs, "jumpSetting") + 1);
			(bike1.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).Jump();
		}
		if (twoPlayers && PlayerPrefs.GetInt("SecondPlayerJump") != HashtableUtils.GetInt(bike2Prefs, "jumpSetting") + 1)
		{
			PlayerPrefs.SetInt("SecondPlayerJump", HashtableUtils.GetInt(bike2Prefs, "jumpSetting") + 1);
			(bike2.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).SetJumpSpeed(HashtableUtils.GetInt(bike2Prefs, "jumpSetting") + 1);
			(bike2.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).Jump();
		}
		// Saved on every frame, whether or not the colour changed.
		PlayerPrefs.SetString("FirstPlayerColor", colorSelection[HashtableUtils.GetInt(bike1Prefs, "selectedColor")]);
		// bikeSkin1 caches the index last applied to the model. The body gets the colour from
		// GameModerator.colorMap plus the main and illumination textures, and the lights get the
		// emission colour.
		if (bikeSkin1 != HashtableUtils.GetInt(bike1Prefs, "selectedColor"))
		{
			Transform bodyTransform = bike1.transform.Find("Light_Wheel_Main_Body_GEO");
			int selectedColor = HashtableUtils.GetInt(bike1Prefs, "selectedColor");
			bodyTransform.renderer.material.color = HashtableUtils.GetColor(GameModerator.colorMap, colorSelection[selectedColor]);
			bodyTransform.renderer.material.SetTexture("_MainTex", textureMap[selectedColor]);
			bodyTransform.renderer.material.SetTexture("_Illum", luminousTextureMap[selectedColor]);
			Transform lightsTransform = bike1.transform.Find("Light_Wheel_Lights_GEO");
			lightsTransform.renderer.material.SetColor("_Emission", HashtableUtils.GetColor(GameModerator.colorMap, colorSelection[selectedColor]));
			Material material = lightsTransform.renderer.material;
			// The bike root's renderer takes the lights material as well.
			bike1.transform.renderer.material = material;
			bikeSkin1 = selectedColor;
		}
		if (twoPlayers && !RuntimeServices.EqualityOperator(bikeSkin2, bike2Prefs["selectedColor"]))
		{
			int selectedColor2 = HashtableUtils.GetInt(bike2Prefs, "selectedColor");
			Transform bodyTransform2 = bike2.transform.Find("Light_Wheel_Main_Body_GEO");
			bodyTransform2.renderer.material.color = HashtableUtils.GetColor(GameModerator.colorMap, colorSelection[selectedColor2]);
			bodyTransform2.renderer.material.SetTexture("_MainTex", textureMap[selectedColor2]);
			bodyTransform2.renderer.material.SetTexture("_Illum", luminousTextureMap[selectedColor2]);
			Transform lightsTransform2 = bike2.transform.Find("Light_Wheel_Lights_GEO");
			lightsTransform2.renderer.material.SetColor("_Emission", HashtableUtils.GetColor(GameModerator.colorMap, colorSelection[selectedColor2]));
			Material material2 = lightsTransform2.renderer.material;
			bike2.transform.renderer.material = material2;
			bikeSkin2 = selectedColor2;
		}
		PlayerPrefs.SetString("SecondPlayerColor", colorSelection[RuntimeServices.UnboxInt32(bike2Prefs["selectedColor"])]);
		// With AI on, the bots fill the remaining seats: 4 - Humans, so two humans give 2 AIs.
		// AIToggled is saved only in two-player mode, so single player does not overwrite the
		// two-player choice.
		if (aiToggled)
		{
			if (twoPlayers)
			{
				PlayerPrefs.SetInt("AIToggled", 1);
			}
			PlayerPrefs.SetInt("AIs", 4 - PlayerPrefs.GetInt("Humans"));
		}
		else
		{
			if (twoPlayers)
			{
				PlayerPrefs.SetInt("AIToggled", 0);
			}
			PlayerPrefs.SetInt("AIs", 0);
		}
	}

	/// <summary>
	/// After Play is confirmed, only a loading label is drawn. Otherwise the menu buttons come
	/// first, then player one's menu, then in two-player mode player two's menu and the AI toggle.
	/// After that, the tooltip state is updated for hover sounds and hover textures.
	/// </summary>
	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;
		if (loadingGame)
		{
			GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 150, 300f, 100f), "Loading...");
			return;
		}
		// A new MenuButtons coroutine starts on each OnGUI call and draws its buttons before its
		// first yield.
		StartCoroutine(MenuButtons());
		PlayerMenu1();
		if (twoPlayers)
		{
			PlayerMenu2();
			GUI.skin = otherGUI;
			GUIContent aiOnContent = null;
			GUIContent aiOffContent = null;
			if (aiToggled)
			{
				// The highlighted (on) texture marks the current AI choice; the tooltips feed the
				// hover sound logic.
				aiOnContent = new GUIContent(bikeColorTextures[3][1], "aiOn");
				aiOffContent = new GUIContent(bikeColorTextures[3][0], "aiOff");
			}
			else
			{
				aiOnContent = new GUIContent(bikeColorTextures[3][0], "aiOn");
				aiOffContent = new GUIContent(bikeColorTextures[3][1], "aiOff");
			}
			if (font24)
			{
				GUI.skin.label.font = font24;
			}
			GUI.Label(aiToggleRect, "AI Bots");
			GUI.skin.box.fontSize = 16;
			if (font16)
			{
				GUI.skin.box.font = font16;
			}
			GUI.Box(aiOnText, "On");
			GUI.Box(aiOffText, "Off");
			if (GUI.Button(aiOnRect, aiOnContent))
			{
				aiToggled = true;
			}
			if (GUI.Button(aiOffRect, aiOffContent))
			{
				aiToggled = false;
			}
		}
		// The hover sound plays when a new non-empty tooltip appears and no clip is already
		// playing.
		if (GUI.tooltip != string.Empty)
		{
			if (lastTooltip != GUI.tooltip && !audio.isPlaying)
			{
				audio.PlayOneShot(hoverSound);
			}
			lastTooltip = GUI.tooltip;
			tooltipEmpty = false;
		}
		else if (tooltipEmpty)
		{
			// lastTooltip is cleared only after two consecutive calls with no tooltip, so one
			// empty pass does not drop the hover texture or retrigger the sound.
			lastTooltip = string.Empty;
		}
		else
		{
			tooltipEmpty = true;
		}
	}

	/// <summary>
	/// When one of these buttons is clicked, the coroutine plays the select sound, then yields
	/// frame by frame until the audio stops before loading the next scene.
	/// </summary>
	private System.Collections.IEnumerator MenuButtons()
	{
		GUI.skin = extraSkin;
		GUI.skin.button.fontSize = 24;
		if (font24)
		{
			GUI.skin.button.font = font24;
		}
		GUI.skin.button.normal.background = leftButton;
		if (GUI.Button(menuButton, "Menu"))
		{
			audio.clip = selectSound;
			audio.Play();
			while (audio.isPlaying)
			{
				yield return null;
			}
			Application.LoadLevel(Constants.MenuScene);
			yield break;
		}
		GUI.skin.button.normal.background = rightButton;
		// The label reads "Play" when DeathMatch is non-zero and "Next" otherwise.
		if (GUI.Button(playButton, (PlayerPrefs.GetInt("DeathMatch") != 0) ? "Play" : "Next"))
		{
			audio.clip = selectSound;
			audio.Play();
			while (audio.isPlaying)
			{
				yield return null;
			}
			loadingGame = true;
			// Two human players switch the screen to portrait before the arena loads.
			if (PlayerPrefs.GetInt("Humans") == 2)
			{
				Screen.orientation = ScreenOrientation.Portrait;
			}
			Application.LoadLevel(Constants.ArenaScene);
		}
	}

	private void PlayerMenu1()
	{
		PlayerMenu(bike1Prefs);
	}

	private void PlayerMenu2()
	{
		PlayerMenu(bike2Prefs);
	}

	/// <summary>
	/// Wraps the index into 0..3. Negative values become 3 and larger ones use modulo, so 4 gives 0
	/// and -1 gives 3; values below -1 also become 3.
	/// </summary>
	private void SwitchBikeColour(System.Collections.Hashtable bikePrefs, int newIndex)
	{
		bikePrefs["selectedColor"] = ((newIndex < 0) ? 3 : (newIndex % 4));
	}

	/// <summary>
	/// Draws one player's colour and jump controls inside that bike's menuBox group, and writes
	/// clicks straight into bikePrefs.
	/// </summary>
	private void PlayerMenu(System.Collections.Hashtable bikePrefs)
	{
		if (RuntimeServices.EqualityOperator(bikePrefs, null))
		{
			Debug.Log("THERE SEEMS TO BE A PORBLEM");
		}
		// Rebuilt on each call with the three-state rows, so the hover column (index 2) is present
		// here and for the AI toggle drawn after it.
		bikeColorTextures = new Texture2D[4][]
		{
			new Texture2D[3] { pinkOff, pinkOn, pinkHover },
			new Texture2D[3] { greenOff, greenOn, greenHover },
			new Texture2D[3] { yellowOff, yellowOn, yellowHover },
			new Texture2D[3] { blueOff, blueOn, blueHover }
		};
		GUI.skin = otherGUI;
		GUI.skin.box.fontSize = 24;
		if (font24)
		{
			GUI.skin.box.font = font24;
		}
		Texture2D[] colorTextures = new Texture2D[4];
		Texture2D[] jumpTextures = new Texture2D[3];
		int i = 0;
		// For each button the selected state wins over hover, and hover wins over off.
		while (i < bikeColorTextures.Length)
		{
			if (RuntimeServices.EqualityOperator(bikePrefs["selectedColor"], i))
			{
				colorTextures[i] = bikeColorTextures[i][1];
			}
			else if (lastTooltip == bikeColorStrings[i])
			{
				colorTextures[i] = bikeColorTextures[i][2];
			}
			else
			{
				colorTextures[i] = bikeColorTextures[i][0];
			}
			i++;
		}
		i = 0;
		while (i < 3)
		{
			if (RuntimeServices.EqualityOperator(bikePrefs["jumpSetting"], i))
			{
				jumpTextures[i] = bikeColorTextures[3][1];
			}
			else if (lastTooltip == bikeJumpStrings[i])
			{
				jumpTextures[i] = bikeColorTextures[3][2];
			}
			else
			{
				jumpTextures[i] = bikeColorTextures[3][0];
			}
			i++;
		}
		GUIContent pinkContent = new GUIContent(colorTextures[0], bikeColorStrings[0]);
		GUIContent greenContent = new GUIContent(colorTextures[1], bikeColorStrings[1]);
		GUIContent yellowContent = new GUIContent(colorTextures[2], bikeColorStrings[2]);
		GUIContent blueContent = new GUIContent(colorTextures[3], bikeColorStrings[3]);
		GUIContent jump1Content = new GUIContent(jumpTextures[0], "Jump1");
		GUIContent jump2Content = new GUIContent(jumpTextures[1], "Jump2");
		GUIContent jump3Content = new GUIContent(jumpTextures[2], "Jump3");
		// Rectangles drawn until EndGroup are relative to this box, so both players share the same
		// local layout.
		GUI.BeginGroup(HashtableUtils.GetRect(bikePrefs, "menuBox"));
		GUI.skin.label.fontSize = 24;
		if (font24)
		{
			GUI.skin.label.font = font24;
		}
		GUI.Label(colorSelectionBox, "Colour");
		if (GUI.Button(pinkRect, pinkContent))
		{
			SwitchBikeColour(bikePrefs, 0);
		}
		if (GUI.Button(greenRect, greenContent))
		{
			SwitchBikeColour(bikePrefs, 1);
		}
		if (GUI.Button(yellowRect, yellowContent))
		{
			SwitchBikeColour(bikePrefs, 2);
		}
		if (GUI.Button(blueRect, blueContent))
		{
			SwitchBikeColour(bikePrefs, 3);
		}
		// After this player's clicks, the other bike is moved off a clashing colour by stepping
		// its index up and wrapping 3 to 0; for example, if both are 2 the other becomes 3. It
		// runs in single player too, because bike2Prefs still exists.
		System.Collections.Hashtable otherBikePrefs = bikePrefs["otherBike"] as System.Collections.Hashtable;
		while (RuntimeServices.EqualityOperator(otherBikePrefs["selectedColor"], bikePrefs["selectedColor"]))
		{
			otherBikePrefs["selectedColor"] = HashtableUtils.GetInt(otherBikePrefs, "selectedColor") + 1;
			if (HashtableUtils.GetInt(otherBikePrefs, "selectedColor") > 3)
			{
				otherBikePrefs["selectedColor"] = 0;
			}
		}
		GUI.skin.label.fontSize = 24;
		if (font24)
		{
			GUI.skin.label.font = font24;
		}
		GUI.Label(jumpBox, "Jump Speed");
		GUI.skin.box.fontSize = 18;
		if (font18)
		{
			GUI.skin.box.font = font18;
		}
		GUI.Box(jumpText1, "1");
		GUI.Box(jumpText2, "2");
		GUI.Box(jumpText3, "3");
		// Stores 0..2; Update turns this into PlayerPrefs 1..3 and makes the preview bike jump.
		if (GUI.Button(jumpToggle1, jump1Content))
		{
			bikePrefs["jumpSetting"] = 0;
		}
		if (GUI.Button(jumpToggle2, jump2Content))
		{
			bikePrefs["jumpSetting"] = 1;
		}
		if (GUI.Button(jumpToggle3, jump3Content))
		{
			bikePrefs["jumpSetting"] = 2;
		}
		GUI.EndGroup();
	}
}
