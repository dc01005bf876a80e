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

	private string[] bikeColorStrings;

	private string[] bikeJumpStrings;

	[NonSerialized]
	public static string[] colorSelection = new string[] { GameModerator.playerOneString, GameModerator.playerTwoString, GameModerator.playerThreeString, GameModerator.playerFourString };

	[NonSerialized]
	public static global::System.Collections.Hashtable colorSelectionMap;

	[NonSerialized]
	public static string[] jumpSettings = new string[] { "Slow Jump", "Standard Jump", "Fast Jump" };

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

	public float halfButtonGap;

	public UnityEngine.GUISkin guiSkin;

	public UnityEngine.GUISkin extraSkin;

	private bool aiToggled;

	private string lastTooltip;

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

	private UnityEngine.Texture2D[][] bikeColorTextures;

	public UnityEngine.GUISkin otherGUI;

	public OnlineMenu()
	{
		this.bikeColorStrings = new string[] { "Pink", "Green", "Yellow", "Blue" };
		this.bikeJumpStrings = new string[] { "Jump1", "Jump2", "Jump3" };
		this.halfButtonGap = 15f;
		this.lastTooltip = string.Empty;
		this.tooltipEmpty = true;
		this.failedMessageTimeTotal = 3f;
		this.scrollPosition = UnityEngine.Vector2.zero;
		// PlayerMenu rebuilds this table on every call with Off, On and Hover textures per colour,
		// and Start replaces it with Off and On only. Whatever is set here is therefore
		// overwritten before it is read.
		this.bikeColorTextures = new UnityEngine.Texture2D[][] { new UnityEngine.Texture2D[] { this.pinkOff, this.pinkOn, this.pinkHover }, new UnityEngine.Texture2D[] { this.greenOff, this.greenOn, this.greenHover }, new UnityEngine.Texture2D[] { this.yellowOff, this.yellowOn, this.yellowHover }, new UnityEngine.Texture2D[] { this.blueOff, this.blueOn, this.blueHover } };
	}

	public virtual void Awake()
	{
		OnlineMenu.colorSelectionMap = new global::System.Collections.Hashtable();
		OnlineMenu.colorSelectionMap.Add((object)GameModerator.playerOneString, (object)0);
		OnlineMenu.colorSelectionMap.Add((object)GameModerator.playerTwoString, (object)1);
		OnlineMenu.colorSelectionMap.Add((object)GameModerator.playerThreeString, (object)2);
		OnlineMenu.colorSelectionMap.Add((object)GameModerator.playerFourString, (object)3);
	}

	private void SetDefaultValues()
	{
		// A missing jump value or one outside 1..3 is reset to 2, the middle setting.
		if (!UnityEngine.PlayerPrefs.HasKey("FirstPlayerJump") || UnityEngine.PlayerPrefs.GetInt("FirstPlayerJump") < 1 || UnityEngine.PlayerPrefs.GetInt("FirstPlayerJump") > 3)
		{
			UnityEngine.PlayerPrefs.SetInt("FirstPlayerJump", (int)2);
		}
		// A missing colour, or one whose mapped index is outside 0..3, falls back to the
		// player-one colour.
		if (!UnityEngine.PlayerPrefs.HasKey("FirstPlayerColor") || HashtableUtils.GetInt(OnlineMenu.colorSelectionMap, (object)UnityEngine.PlayerPrefs.GetString("FirstPlayerColor")) < 0 || HashtableUtils.GetInt(OnlineMenu.colorSelectionMap, (object)UnityEngine.PlayerPrefs.GetString("FirstPlayerColor")) > 3)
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

	private void InitializeButtonRectangles()
	{
		// The top buttons sit at height/6 - 50. On a 600-pixel-high screen that is y 50.
		this.playButton = new UnityEngine.Rect((float)(UnityEngine.Screen.width - 300), UnityEngine.Screen.height / 6 - OnlineMenu.buttonWidth / 6f, (float)300, (float)42);
		this.menuButton = new UnityEngine.Rect((float)0, UnityEngine.Screen.height / 6 - OnlineMenu.buttonWidth / 6f, (float)300, (float)42);
		// With buttonWidth 300, this is 50 pixels above the bottom edge. The 42-pixel-high button
		// then ends 8 pixels above it.
		this.hostButton = new UnityEngine.Rect((float)(UnityEngine.Screen.width - 300), UnityEngine.Screen.height - OnlineMenu.buttonWidth / 6f, (float)300, (float)42);
		this.aiToggleRect = new UnityEngine.Rect((float)(UnityEngine.Screen.width * 0.5f - 100f), (float)(0.25f * UnityEngine.Screen.height - 31f), (float)200, (float)62);
		this.aiOnRect = new UnityEngine.Rect((float)(UnityEngine.Screen.width * 0.5f - 65f - 16f), (float)(0.25f * UnityEngine.Screen.height), (float)32, (float)32);
		this.aiOnText = new UnityEngine.Rect((float)(UnityEngine.Screen.width * 0.5f - 65f), (float)(0.25f * UnityEngine.Screen.height - 16f), (float)64, (float)64);
		this.aiOffRect = new UnityEngine.Rect((float)(UnityEngine.Screen.width * 0.5f + 35f - 16f), (float)(0.25f * UnityEngine.Screen.height), (float)32, (float)32);
		this.aiOffText = new UnityEngine.Rect((float)(UnityEngine.Screen.width * 0.5f + 35f), (float)(0.25f * UnityEngine.Screen.height - 16f), (float)64, (float)64);
		this.ipField = new UnityEngine.Rect((float)UnityEngine.Screen.width - 300f - OnlineMenu.buttonWidth, UnityEngine.Screen.height / 6 - OnlineMenu.buttonWidth / 6f, (float)300, (float)42);
		this.gameNameField = new UnityEngine.Rect((float)UnityEngine.Screen.width - 300f - OnlineMenu.buttonWidth, UnityEngine.Screen.height - OnlineMenu.buttonWidth / 6f, (float)300, (float)42);
		// The box's x is the negative of the inner x offset used below. Inner controls at that
		// offset therefore land at screen x 0, in the same 300-wide column as the Menu button.
		// Colour buttons are spread around the column centre, 150: pink at 150 - 112.5 - 35 = 2.5.
		this.playerMenuBox1 = new UnityEngine.Rect((float)(-0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth)), (float)0f, (float)(UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap), (float)UnityEngine.Screen.height);
		this.playerNameField = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth)), (float)(-3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap)), (float)300, (float)42);
		this.colorSelectionBox = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth)), (float)(2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap)), OnlineMenu.buttonWidth, OnlineMenu.buttonHeight);
		this.jumpBox = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth)), (float)(3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap), OnlineMenu.buttonWidth, OnlineMenu.buttonHeight);
		this.controlsBox = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth)), (float)(6f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 2f * OnlineMenu.buttonHeight + 2f * this.halfButtonGap), OnlineMenu.buttonWidth, OnlineMenu.buttonHeight);
		this.controlsBoxText = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap - OnlineMenu.buttonWidth)), (float)(6f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 2.5f * OnlineMenu.buttonHeight + 2f * this.halfButtonGap), OnlineMenu.buttonWidth, 0.5f * OnlineMenu.buttonHeight);
		this.pinkRect = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 0.375f * OnlineMenu.buttonWidth - 35f), (float)(2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 0.45f * OnlineMenu.buttonHeight), (float)64, (float)64);
		this.greenRect = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 0.125f * OnlineMenu.buttonWidth - 35f), (float)(2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 0.45f * OnlineMenu.buttonHeight), (float)64, (float)64);
		this.yellowRect = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 0.125f * OnlineMenu.buttonWidth - 35f), (float)(2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 0.45f * OnlineMenu.buttonHeight), (float)64, (float)64);
		this.blueRect = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 0.375f * OnlineMenu.buttonWidth - 35f), (float)(2f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + 0.45f * OnlineMenu.buttonHeight), (float)64, (float)64);
		this.jumpToggle1 = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 0.33333334f * OnlineMenu.buttonWidth - 21f), (float)(3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight), (float)32, (float)32);
		this.jumpText1 = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 0.33333334f * OnlineMenu.buttonWidth + 3f), (float)(3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight), (float)32, (float)32);
		this.jumpToggle2 = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) - 21f), (float)(3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight), (float)32, (float)32);
		this.jumpText2 = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 3f), (float)(3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight), (float)32, (float)32);
		this.jumpToggle3 = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 0.33333334f * OnlineMenu.buttonWidth - 21f), (float)(3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight), (float)32, (float)32);
		this.jumpText3 = new UnityEngine.Rect((float)(0.5f * (UnityEngine.Screen.width * 0.45f + 2f * this.halfButtonGap) + 0.33333334f * OnlineMenu.buttonWidth + 3f), (float)(3f * this.halfButtonGap + 0.4f * (UnityEngine.Screen.height * 0.75f - this.halfButtonGap) + OnlineMenu.buttonHeight + 2f * this.halfButtonGap + 0.5f * OnlineMenu.buttonHeight), (float)32, (float)32);
	}

	public virtual void Start()
	{
		OnlineMenu that = this;
		that.loadingGame = false;
		int num = 0;
		UnityEngine.Vector3 position = that.bike1.transform.position;
		float num2;
		// This places the preview bike at x 0 and keeps its y and z.
		position.x = (float)(num2 = (float)num);
		UnityEngine.Vector3 vector;
		that.bike1.transform.position = vector = position;
		that.aiToggled = true;
		that.playerSwipeBox1 = new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 160), (float)128, (float)320, (float)400);
		that.bikeColorTextures = new UnityEngine.Texture2D[][] { new UnityEngine.Texture2D[] { that.pinkOff, that.pinkOn }, new UnityEngine.Texture2D[] { that.greenOff, that.greenOn }, new UnityEngine.Texture2D[] { that.yellowOff, that.yellowOn }, new UnityEngine.Texture2D[] { that.blueOff, that.blueOn } };
		that.textureMap = new UnityEngine.Texture2D[4];
		that.textureMap[0] = that.playerOneTexture;
		that.textureMap[1] = that.playerTwoTexture;
		that.textureMap[2] = that.playerThreeTexture;
		that.textureMap[3] = that.playerFourTexture;
		that.luminousTextureMap = new UnityEngine.Texture2D[4];
		that.luminousTextureMap[0] = that.playerOneLuminousTexture;
		that.luminousTextureMap[1] = that.playerTwoLuminousTexture;
		that.luminousTextureMap[2] = that.playerThreeLuminousTexture;
		that.luminousTextureMap[3] = that.playerFourLuminousTexture;
		that.SetDefaultValues();
		that.InitializeButtonRectangles();
		that.InitBikes();
		// -1 matches no colour index, so the first Update always applies the material and textures
		// to the preview bike.
		that.bikeSkin1 = -1;
		UnityEngine.Debug.Log((object)"Online Menu Start");
	}

	private void InitBikes()
	{
		UnityEngine.Debug.Log((object)"Initializing bikes");
		this.bike1Prefs = new global::System.Collections.Hashtable();
		global::System.Collections.Hashtable hashtable = new global::System.Collections.Hashtable();
		this.bike1Prefs.Add((object)"menuBox", (object)this.playerMenuBox1);
		// This needs colorSelectionMap, which Awake fills before Start runs, and a colour name
		// that SetDefaultValues has already validated.
		this.bike1Prefs.Add((object)"selectedColor", OnlineMenu.colorSelectionMap[(object)UnityEngine.PlayerPrefs.GetString("FirstPlayerColor")]);
		this.bike1Prefs.Add((object)"otherBike", (object)hashtable);
		// The pref is 1..3, and it is stored here as 0..2.
		this.bike1Prefs.Add((object)"jumpSetting", (object)(UnityEngine.PlayerPrefs.GetInt("FirstPlayerJump") - 1));
		this.bike1Prefs.Add((object)"controls", (object)"Z/X and SPACE");
		SwipeDetector swipeDetector = null;
		if ((UnityEngine.Object)this.bike1 != (UnityEngine.Object)null)
		{
			swipeDetector = (object)(SwipeDetector)this.bike1.GetComponent(typeof(SwipeDetector)) as SwipeDetector;
			swipeDetector.swipeArea = this.playerSwipeBox1;
			UnityEngine.Debug.Log((object)swipeDetector.swipeArea);
			swipeDetector.swipeFuncX = (UnityEngine.Vector2 v) => 
			{
				int num = (int)RuntimeServices.UnboxInt32(this.bike1Prefs["selectedColor"]);
				OnlineMenu that = this;
				// A swipe with negative x moves to the next colour (+1) and a positive or zero x
				// moves to the previous one (-1). SwitchBikeColour wraps the result, so 3 + 1
				// gives 0 and 0 - 1 gives 3.
				that.SwitchBikeColour(this.bike1Prefs, num + ((!(v.x >= 0) ? 1 : -1)));
			};
		}
	}

	public virtual void Update()
	{
		// jumpSetting is 0-based (0..2) while the "FirstPlayerJump" pref is 1-based (1..3), so
		// jumpSetting 2 is stored as 3. The preview bike is only updated and made to jump when the
		// two disagree, which happens once per change.
		if (UnityEngine.PlayerPrefs.GetInt("FirstPlayerJump") != HashtableUtils.GetInt(this.bike1Prefs, (object)"jumpSetting") + 1)
		{
			UnityEngine.PlayerPrefs.SetInt("FirstPlayerJump", HashtableUtils.GetInt(this.bike1Prefs, (object)"jumpSetting") + 1);
			((object)(BikeSelectionShow)this.bike1.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).SetJumpSpeed(HashtableUtils.GetInt(this.bike1Prefs, (object)"jumpSetting") + 1);
			((object)(BikeSelectionShow)this.bike1.GetComponent(typeof(BikeSelectionShow)) as BikeSelectionShow).Jump();
		}
		// This writes the colour name to prefs on every frame, so the saved colour always follows
		// the current selection.
		UnityEngine.PlayerPrefs.SetString("FirstPlayerColor", OnlineMenu.colorSelection[HashtableUtils.GetInt(this.bike1Prefs, (object)"selectedColor")] as string);
		if (this.bikeSkin1 != HashtableUtils.GetInt(this.bike1Prefs, (object)"selectedColor"))
		{
			UnityEngine.Transform transform = this.bike1.transform.Find("Light_Wheel_Main_Body_GEO");
			int @int = HashtableUtils.GetInt(this.bike1Prefs, (object)"selectedColor");
			transform.renderer.material.color = HashtableUtils.GetColor(GameModerator.colorMap, (object)OnlineMenu.colorSelection[@int]);
			transform.renderer.material.SetTexture("_MainTex", (UnityEngine.Texture)this.textureMap[@int]);
			transform.renderer.material.SetTexture("_Illum", (UnityEngine.Texture)this.luminousTextureMap[@int]);
			UnityEngine.Transform transform2 = this.bike1.transform.Find("Light_Wheel_Lights_GEO");
			transform2.renderer.material.SetColor("_Emission", HashtableUtils.GetColor(GameModerator.colorMap, (object)OnlineMenu.colorSelection[@int]));
			UnityEngine.Material material = transform2.renderer.material;
			// The lights material is also assigned to the renderer on the bike's root transform.
			transform2 = this.bike1.transform;
			transform2.renderer.material = material;
			this.bikeSkin1 = @int;
		}
	}

	public virtual void OnGUI()
	{
		OnlineMenu that = this;
		UnityEngine.GUI.skin = this.guiSkin;
		if ((bool)this.loadingGame)
		{
			UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 150), (float)(UnityEngine.Screen.height / 2 - 150), (float)300, (float)100), "Loading...");
		}
		else if ((bool)this.connectingToGame)
		{
			UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 150), (float)(UnityEngine.Screen.height / 2 - 150), (float)350, (float)100), "Connecting...");
		}
		else if ((bool)this.failedToConnect)
		{
			UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 150), (float)(UnityEngine.Screen.height / 2 - 150), (float)350, (float)100), "Connection Failed");
			that.failedMessageTimeElapsed += UnityEngine.Time.deltaTime;
			if (that.failedMessageTimeElapsed >= that.failedMessageTimeTotal)
			{
				that.failedMessageTimeElapsed = 0f;
				that.failedToConnect = false;
			}
		}
		else
		{
			// OnGUI runs for every GUI event, so this starts a new coroutine each time. A click
			// registers only in the pass where GUI.Button returns true, and that coroutine then
			// waits for the select sound to finish before it acts.
			this.StartCoroutine_Auto(this.MenuButtons());
			that.PlayerMenu1();
			if (UnityEngine.GUI.tooltip != string.Empty)
			{
				// The hover sound plays only when the tooltip changes to a new non-empty value and
				// no other sound is playing.
				if (that.lastTooltip != UnityEngine.GUI.tooltip && !((UnityEngine.Component)that).audio.isPlaying)
				{
					((UnityEngine.Component)that).audio.PlayOneShot(that.hoverSound);
				}
				that.lastTooltip = UnityEngine.GUI.tooltip;
				that.tooltipEmpty = false;
			}
			else if (that.tooltipEmpty)
			{
				that.lastTooltip = string.Empty;
			}
			else
			{
				that.tooltipEmpty = true;
			}
			this.ShowGames();
		}
	}

	public virtual void ShowGames()
	{
		OnlineMenu oM = this;
		// PollHostList returns the most recently received list. Requesting again here refreshes it
		// for later passes, so the first passes may show no hosts.
		UnityEngine.HostData[] array = UnityEngine.MasterServer.PollHostList();
		UnityEngine.MasterServer.RequestHostList(Constants.OnlineGameTypeName);
		int num2 = 30;
		int num3 = (int)(this.menuButton.xMax + this.halfButtonGap);
		int num4 = (int)(this.playButton.yMax + this.halfButtonGap);
		int num5 = UnityEngine.Screen.width - num3;
		int num6 = (int)(this.hostButton.yMin - this.halfButtonGap - (float)num4);
		int num7 = 0;
		int num8 = 0;
		// 16 pixels are left for the vertical scrollbar, which BeginScrollView is told always to
		// show.
		int num9 = num5 - 16;
		// Each row is 30 pixels high, and the content is never shorter than the view. With 5 hosts
		// the content would be 150 pixels, so it is raised to the view height.
		int num10 = num2 * array.Length;
		if (num10 < num6)
		{
			num10 = num6;
		}
		oM.scrollPosition = UnityEngine.GUI.BeginScrollView(new UnityEngine.Rect((float)num3, (float)num4, (float)num5, (float)num6), oM.scrollPosition, new UnityEngine.Rect((float)num7, (float)num8, (float)num9, (float)num10), false, true);
		UnityEngine.GUI.skin = oM.extraSkin;
		UnityEngine.GUI.skin.button.normal.background = oM.rightButton;
		int num11 = 0;
		int num12 = 0;
		UnityEngine.HostData[] array8 = array;
		for (int num13 = array8.Length; num12 < num13; num12++)
		{
			// Rows are placed in scroll-view coordinates. Subtracting the view's left edge keeps
			// the labels under the address field and the Connect buttons under the play button.
			UnityEngine.Rect rect = new UnityEngine.Rect((float)(oM.ipField.xMin - (float)num3), (float)(num2 * num11), (float)oM.ipField.width, (float)num2);
			string text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(array[num12].gameName, (object)" ["), (object)array[num12].connectedPlayers), (object)" / "), (object)array[num12].playerLimit), (object)"]");
			UnityEngine.GUI.Label(rect, text);
			UnityEngine.Rect rect2 = new UnityEngine.Rect((float)(oM.playButton.xMin - (float)num3), (float)(num2 * num11), (float)oM.playButton.width, (float)num2);
			if ((bool)UnityEngine.GUI.Button(rect2, "Connect"))
			{
				oM.ApplySettingsToPlayerPrefs();
				((OnlineHelper)UnityEngine.GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).Join(array[num12]);
				// Settings are saved before joining, so the chosen colour and jump reach the prefs
				// that are read after the connection.
				oM.connectingToGame = true;
			}
			num11++;
		}
		// The skin is a shared asset, so the button background changed above is reset before the
		// skin is swapped back.
		UnityEngine.GUI.skin.button.normal.background = (UnityEngine.Texture2D)null;
		UnityEngine.GUI.skin = oM.guiSkin;
		UnityEngine.GUI.EndScrollView();
	}

	public virtual System.Collections.IEnumerator MenuButtons()
	{
		UnityEngine.GUI.skin = this.extraSkin;
		UnityEngine.GUI.skin.button.fontSize = (int)24;
		if ((bool)this.font24)
		{
			UnityEngine.GUI.skin.button.font = this.font24;
		}
		UnityEngine.GUI.skin.button.normal.background = this.leftButton;
		if ((bool)UnityEngine.GUI.Button(this.menuButton, "Menu"))
		{
			((UnityEngine.Component)this).audio.clip = this.selectSound;
			((UnityEngine.Component)this).audio.Play();
			while (((UnityEngine.Component)this).audio.isPlaying)
			{
				yield return null;
			}
			// The "Online Helper" object is destroyed before the menu scene loads.
			UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Online Helper"));
			UnityEngine.Application.LoadLevel(Constants.MenuScene);
			yield break;
		}
		UnityEngine.GUI.skin.button.normal.background = this.rightButton;
		if ((bool)UnityEngine.GUI.Button(this.hostButton, "Host"))
		{
			((UnityEngine.Component)this).audio.clip = this.selectSound;
			((UnityEngine.Component)this).audio.Play();
			while (((UnityEngine.Component)this).audio.isPlaying)
			{
				yield return null;
			}
			// Setting loadingGame makes OnGUI show only the Loading label from now on, so no
			// further buttons are drawn while the lobby loads.
			this.loadingGame = true;
			this.ApplySettingsToPlayerPrefs();
			((OnlineHelper)UnityEngine.GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).Host();
			UnityEngine.Application.LoadLevel(Constants.OnlineLobby);
			yield break;
		}
		if ((bool)UnityEngine.GUI.Button(this.playButton, "Connect"))
		{
			((UnityEngine.Component)this).audio.clip = this.selectSound;
			((UnityEngine.Component)this).audio.Play();
			while (((UnityEngine.Component)this).audio.isPlaying)
			{
				yield return null;
			}
			// Setting connectingToGame makes OnGUI show "Connecting..." until OnFailedToConnect
			// clears it.
			this.connectingToGame = true;
			this.ApplySettingsToPlayerPrefs();
			((OnlineHelper)UnityEngine.GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).Join();
		}
	}

	private void PlayerMenu1()
	{
		OnlineMenu that = this;
		that.PlayerMenu(this.bike1Prefs);
	}

	private void SwitchBikeColour(global::System.Collections.Hashtable bikePrefs, int newIndex)
	{
		// Negative indices always map to 3 and larger ones wrap modulo 4, so -1 gives 3, 4 gives 0
		// and 5 gives 1. The stored colour therefore stays within 0..3, the range that
		// colorSelection and textureMap are indexed by.
		bikePrefs["selectedColor"] = (object)((newIndex >= 0) ? (newIndex % 4) : 3);
	}

	private void ApplySettingsToPlayerPrefs()
	{
		string text = BikeSkin.IndexToString(HashtableUtils.GetInt(this.bike1Prefs, (object)"selectedColor"));
		UnityEngine.PlayerPrefs.SetString("FirstPlayerColor", text);
		int num = (int)RuntimeServices.UnboxInt32(this.bike1Prefs["jumpSetting"]);
		// This stores the 0-based jump setting under "FirstPlayerSpeed", a key separate from the
		// 1-based "FirstPlayerJump".
		UnityEngine.PlayerPrefs.SetInt("FirstPlayerSpeed", num);
	}

	private void PlayerMenu(global::System.Collections.Hashtable bikePrefs)
	{
		OnlineMenu oM = this;
		if (RuntimeServices.EqualityOperator((object)bikePrefs, (object)null))
		{
			UnityEngine.Debug.Log((object)"THERE SEEMS TO BE A PORBLEM");
		}
		oM.bikeColorTextures = new UnityEngine.Texture2D[][] { new UnityEngine.Texture2D[] { oM.pinkOff, oM.pinkOn, oM.pinkHover }, new UnityEngine.Texture2D[] { oM.greenOff, oM.greenOn, oM.greenHover }, new UnityEngine.Texture2D[] { oM.yellowOff, oM.yellowOn, oM.yellowHover }, new UnityEngine.Texture2D[] { oM.blueOff, oM.blueOn, oM.blueHover } };
		UnityEngine.GUI.skin = oM.otherGUI;
		UnityEngine.GUI.skin.box.fontSize = (int)24;
		if ((bool)oM.font24)
		{
			UnityEngine.GUI.skin.box.font = oM.font24;
		}
		// Both text fields are limited to 15 characters and written back to prefs on every GUI
		// pass, so edits persist immediately.
		UnityEngine.PlayerPrefs.SetString("RemoteIP", UnityEngine.GUI.TextField(oM.ipField, UnityEngine.PlayerPrefs.GetString("RemoteIP"), (int)15));
		UnityEngine.PlayerPrefs.SetString("GameName", UnityEngine.GUI.TextField(oM.gameNameField, UnityEngine.PlayerPrefs.GetString("GameName"), (int)15));
		UnityEngine.Texture2D[] array = new UnityEngine.Texture2D[4];
		UnityEngine.Texture2D[] array2 = new UnityEngine.Texture2D[3];
		int num = 0;
		for (; num < oM.bikeColorTextures.Length; num++)
		{
			// The priority is selected first (On), then hovered (Hover), then Off. A button counts
			// as hovered when lastTooltip equals its tooltip text, so the strings in
			// bikeColorStrings must stay identical to the tooltips given to the GUIContents below.
			array[num] = ((!RuntimeServices.EqualityOperator(bikePrefs["selectedColor"], (object)num)) ? ((!(oM.lastTooltip == oM.bikeColorStrings[num])) ? oM.bikeColorTextures[num][0] : oM.bikeColorTextures[num][2]) : oM.bikeColorTextures[num][1]);
		}
		num = 0;
		for (; num < 3; num++)
		{
			// The jump toggles reuse the blue colour textures, row 3, for their Off, On and Hover
			// looks. Their hover test compares lastTooltip with bikeJumpStrings, which must match
			// the "Jump1".."Jump3" tooltips.
			array2[num] = ((!RuntimeServices.EqualityOperator(bikePrefs["jumpSetting"], (object)num)) ? ((!(oM.lastTooltip == oM.bikeJumpStrings[num])) ? oM.bikeColorTextures[3][0] : oM.bikeColorTextures[3][2]) : oM.bikeColorTextures[3][1]);
		}
		UnityEngine.GUIContent gUIContent = new UnityEngine.GUIContent((UnityEngine.Texture)array[0], oM.bikeColorStrings[0]);
		UnityEngine.GUIContent gUIContent2 = new UnityEngine.GUIContent((UnityEngine.Texture)array[1], oM.bikeColorStrings[1]);
		UnityEngine.GUIContent gUIContent3 = new UnityEngine.GUIContent((UnityEngine.Texture)array[2], oM.bikeColorStrings[2]);
		UnityEngine.GUIContent gUIContent4 = new UnityEngine.GUIContent((UnityEngine.Texture)array[3], oM.bikeColorStrings[3]);
		UnityEngine.GUIContent gUIContent5 = new UnityEngine.GUIContent((UnityEngine.Texture)array2[0], "Jump1");
		UnityEngine.GUIContent gUIContent6 = new UnityEngine.GUIContent((UnityEngine.Texture)array2[1], "Jump2");
		UnityEngine.GUIContent gUIContent7 = new UnityEngine.GUIContent((UnityEngine.Texture)array2[2], "Jump3");
		UnityEngine.GUI.BeginGroup(HashtableUtils.GetRect(bikePrefs, (object)"menuBox"));
		UnityEngine.GUI.skin.label.fontSize = (int)24;
		if ((bool)oM.font24)
		{
			UnityEngine.GUI.skin.label.font = oM.font24;
		}
		UnityEngine.PlayerPrefs.SetString("PlayerName", UnityEngine.GUI.TextField(oM.playerNameField, UnityEngine.PlayerPrefs.GetString("PlayerName"), (int)15));
		UnityEngine.GUI.Label(oM.colorSelectionBox, "Colour");
		if ((bool)UnityEngine.GUI.Button(oM.pinkRect, gUIContent))
		{
			oM.SwitchBikeColour(bikePrefs, 0);
		}
		if ((bool)UnityEngine.GUI.Button(oM.greenRect, gUIContent2))
		{
			oM.SwitchBikeColour(bikePrefs, 1);
		}
		if ((bool)UnityEngine.GUI.Button(oM.yellowRect, gUIContent3))
		{
			oM.SwitchBikeColour(bikePrefs, 2);
		}
		if ((bool)UnityEngine.GUI.Button(oM.blueRect, gUIContent4))
		{
			oM.SwitchBikeColour(bikePrefs, 3);
		}
		global::System.Collections.Hashtable hashtable = bikePrefs["otherBike"] as global::System.Collections.Hashtable;
		// otherBike starts as an empty Hashtable, so its "selectedColor" is null and never equals
		// the boxed int; the loop then does nothing. Once it holds an int, the loop steps it
		// through 0..3, wrapping from 4 back to 0, until it differs from this bike's colour. With
		// four colours it ends within three steps.
		while (RuntimeServices.EqualityOperator(hashtable["selectedColor"], bikePrefs["selectedColor"]))
		{
			hashtable["selectedColor"] = (object)(HashtableUtils.GetInt(hashtable, (object)"selectedColor") + 1);
			if (HashtableUtils.GetInt(hashtable, (object)"selectedColor") > 3)
			{
				hashtable["selectedColor"] = (object)0;
			}
		}
		UnityEngine.GUI.skin.label.fontSize = (int)24;
		if ((bool)oM.font24)
		{
			UnityEngine.GUI.skin.label.font = oM.font24;
		}
		UnityEngine.GUI.Label(oM.jumpBox, "Jump Speed");
		UnityEngine.GUI.skin.box.fontSize = (int)18;
		if ((bool)oM.font18)
		{
			UnityEngine.GUI.skin.box.font = oM.font18;
		}
		UnityEngine.GUI.Box(oM.jumpText1, "1");
		UnityEngine.GUI.Box(oM.jumpText2, "2");
		UnityEngine.GUI.Box(oM.jumpText3, "3");
		if ((bool)UnityEngine.GUI.Button(oM.jumpToggle1, gUIContent5))
		{
			bikePrefs["jumpSetting"] = (object)0;
		}
		if ((bool)UnityEngine.GUI.Button(oM.jumpToggle2, gUIContent6))
		{
			bikePrefs["jumpSetting"] = (object)1;
		}
		if ((bool)UnityEngine.GUI.Button(oM.jumpToggle3, gUIContent7))
		{
			bikePrefs["jumpSetting"] = (object)2;
		}
		UnityEngine.GUI.EndGroup();
	}

	public virtual void OnFailedToConnect()
	{
		// When a connection fails, the "Connection Failed" label is shown. OnGUI clears it once
		// failedMessageTimeElapsed reaches failedMessageTimeTotal (3).
		this.connectingToGame = false;
		this.failedToConnect = true;
	}

	public virtual void Main()
	{
	}
}
