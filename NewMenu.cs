/*
 * Draws and runs the main menu with Unity's immediate-mode GUI and keeps every choice in
 * PlayerPrefs, which is how settings reach later scenes. Start repairs stored values, writes base
 * tuning values, lays out rectangles from the current screen size, and loads the speed index and
 * sound toggles into fields. OnGUI then draws either the main screen or one of three sub-screens,
 * chosen by boolean flags that buttons set and Done buttons clear. Update writes the speed and
 * sound fields back to PlayerPrefs every frame and loads the game scene once the tutorial flag is
 * set. Scene-changing buttons run as coroutines that wait for the click sound to end before
 * loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class NewMenu : MonoBehaviour
{
    /// <summary>
    ///Control the main menu: play button, settings, credits, tournament mode, etc.
    /// </summary>
    public float largeButtonWidth = 300;
    public float largeButtonHeight = 62;
    public float mediumButtonWidth = 300;
    public float mediumButtonHeight = 42;
    public float smallButtonWidth = 200;
    public float smallButtonHeight = 32;
    public float headingWidth = 512;
    public float headingHeight = 68;
    /// <summary>
    /// Any Inspector value is replaced in Start by a quarter of the screen width, and
    /// mainButtonHeight is then a fifth of that.
    /// </summary>
    public float mainButtonWidth;
    private float mainButtonHeight;
    /// <summary>
    /// Unit of vertical spacing: most row positions are whole or half multiples of this gap, so
    /// changing it moves nearly every element.
    /// </summary>
    public float halfButtonGap = 15;
    public GUISkin guiSkin;
    [NonSerialized] public static string[] speedSettings = {"1", "2", "3", "4", "5"};
    /// <summary>
    /// Index 0 to 4 into the five speed toggles, shown to the player as "1" to "5";
    /// SetDefaultValues keeps the stored value in that range.
    /// </summary>
    private int selectedSpeedSetting;
    public float baseMaximumSpeed = 55.5f;
    public float baseAcceleration = 3.8f;
    public float baseWallBonusDistance = 3.5f;
    public float baseWallBonusAcceleration = 4.5f;
    public float baseJumpSpeed = 27.2f;
    /// <summary>
    /// Holds the toggle clicked in the current GUI pass; SpeedMenu compares it with
    /// selectedSpeedSetting to play the select sound once, then copies it over.
    /// </summary>
    public int temporarySpeedSelection;
    public int page = 0;
    public int tournamentStartLevel = 1;
    /// <summary>
    /// Decides whether the tournament Continue button is drawn at all; set only in Start.
    /// </summary>
    private bool canContinue;
    public bool scaleBackground = false;
    private bool startingGame = false;
    private bool settingsMenu = false;
    private bool musicOn;
    private bool soundsOn;
    private bool screamsOn;
    private bool creditsMenu = false;
    private bool howtoplayMenu = false;
    private bool loadingTutorial = false;
    public Rect quickPlayLabel;
    public Rect quickPlayScore;
    public Rect onePlayerButton;
    public Rect twoPlayerButton;
    public Rect onlineButton;
    public Rect tournamentLabel;
    public Rect tournamentScore;
    public Rect newButton;
    public Rect continueButton;
    public Rect speedLabel;
    public Rect creditsButton;
    public Rect howtoplayButton;
    public Rect settingsButton;
    public GUITexture backgroundImage;
    public Texture2D toggleOff;
    public Texture2D toggleHover;
    public Texture2D toggleOn;
    public Texture2D normalTexture;
    public Texture2D activeTexture;
    public Texture2D lineTexture;
    public Texture2D leftTexture;
    public Texture2D rightTexture;
    /// <summary>
    /// Tooltip of the control under the mouse on the last GUI pass; SpeedMenu compares it with
    /// "Speed1" to "Speed5" to pick the hover texture.
    /// </summary>
    private string lastTooltip = string.Empty;
    /// <summary>
    /// Set to true on the first GUI pass with no tooltip, so lastTooltip is cleared only on a
    /// second consecutive empty pass.
    /// </summary>
    private bool tooltipEmpty = true;
    private float timeOfLastHover;
    public Font font14;
    public Font font16;
    public Font font18;
    public Font font24;
    public Font font36;
    /// <summary>
    /// Passed to HelpScreen.SwitchScreen together with a page index when the How To Play screen
    /// opens, changes page or closes.
    /// </summary>
    public HelpScreen[] help;
    public GUISkin speedGUI;
    public AudioClip hoverSound;
    public AudioClip selectSound;
    public AudioClip enterSound;

    public virtual void Start()
    {
        // The key check below wipes every stored preference once, on the first run that lacks the
        // key, so values left from earlier runs are discarded.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        startingGame = false;
        if (!PlayerPrefs.HasKey("FirstRunCheck_1"))
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("FirstRunCheck_1", 1);
        }
        if (!PlayerPrefs.HasKey("PowerupsEnabled"))
            PlayerPrefs.SetInt("PowerupsEnabled", 1);
        // Must run before the reads below so that Speed, AttemptsLeft, CurrentLevel and the sound
        // flags are already in range.
        SetDefaultValues();
        Time.timeScale = 1.0f;
        temporarySpeedSelection = -1;
        InitializeBaseValues();
        // Example: on a 1280-pixel-wide screen the main buttons are 320 by 64, and these sizes
        // feed the speed row, settings, credits and help layouts.
        mainButtonWidth = 0.25f * Screen.width;
        mainButtonHeight = 0.2f * mainButtonWidth;
        InitializeButtonRectangles();
        // Speed is stored as a float; the cast turns the repaired value 0 to 4 back into an index.
        selectedSpeedSetting = (int) PlayerPrefs.GetFloat("Speed");
        temporarySpeedSelection = selectedSpeedSetting;
        Debug.Log("Speed: " + selectedSpeedSetting);
        var attemptsLeft = PlayerPrefs.GetInt("AttemptsLeft");
        var lastArena = PlayerPrefs.GetInt("CurrentLevel");
        if (PlayerPrefs.GetInt("Sounds") != 0)
            soundsOn = true;
        else
            soundsOn = false;
        if (PlayerPrefs.GetInt("Screams") != 0)
            screamsOn = true;
        else
            screamsOn = false;
        if (PlayerPrefs.GetInt("Music") != 0)
            musicOn = true;
        else
            musicOn = false;
        // SetDefaultValues stores -1 in AttemptsLeft when there is no valid tournament, which
        // fails this test and hides Continue; LoadTournamentSettings stores the starting lives,
        // which passes it.
        if (attemptsLeft >= 0 && lastArena <= PlayerPrefs.GetInt("NumArenas"))
            canContinue = true;
        else
            canContinue = false;
        Loader.gameHasStarted = true;
        HelpScreen.leftButton = leftTexture;
        HelpScreen.rightButton = rightTexture;
    }

    /// <summary>
    /// Places the headings and buttons in two columns centred at one quarter and three quarters of
    /// the screen width, with the small buttons in a bottom row. Example with width 1280 and
    /// default sizes: the One Player button has x = 960 - 150 = 810 and y = 9*15 + 68 = 203. It
    /// also fits the background texture to the screen.
    /// </summary>
    private void InitializeButtonRectangles()
    {
        quickPlayLabel = new Rect(0.75f * Screen.width - 0.5f * headingWidth, 4 * halfButtonGap, headingWidth,
            headingHeight);
        quickPlayScore = new Rect(0.75f * Screen.width - 0.5f * headingWidth, 4.5f * halfButtonGap + headingHeight,
            headingWidth, 3 * halfButtonGap);
        onePlayerButton = new Rect(0.75f * Screen.width - 0.5f * mediumButtonWidth, 9 * halfButtonGap + headingHeight,
            mediumButtonWidth, mediumButtonHeight);
        twoPlayerButton = new Rect(0.75f * Screen.width - 0.5f * mediumButtonWidth,
            11 * halfButtonGap + headingHeight + mediumButtonHeight, mediumButtonWidth, mediumButtonHeight);
        onlineButton = new Rect(0.75f * Screen.width - 0.5f * mediumButtonWidth,
            12 * halfButtonGap + headingHeight + 2 * mediumButtonHeight, mediumButtonWidth, mediumButtonHeight);
        tournamentLabel = new Rect(0.25f * Screen.width - 0.5f * headingWidth, 4 * halfButtonGap, headingWidth,
            headingHeight);
        tournamentScore = new Rect(0.25f * Screen.width - 0.5f * headingWidth, 4.5f * halfButtonGap + headingHeight,
            headingWidth, 3 * halfButtonGap);
        newButton = new Rect(0.25f * Screen.width - 0.5f * mediumButtonWidth, 9 * halfButtonGap + headingHeight,
            mediumButtonWidth, mediumButtonHeight);
        continueButton = new Rect(0.25f * Screen.width - 0.5f * mediumButtonWidth,
            11 * halfButtonGap + headingHeight + mediumButtonHeight, mediumButtonWidth, mediumButtonHeight);
        // The three small buttons are centred at one sixth, one half and five sixths of the width,
        // one and a half gaps above the bottom edge.
        settingsButton = new Rect(Screen.width * 0.16666667f - smallButtonWidth * 0.5f,
            Screen.height - smallButtonHeight - 1.5f * halfButtonGap, smallButtonWidth, smallButtonHeight);
        creditsButton = new Rect(Screen.width * 0.5f - smallButtonWidth * 0.5f,
            Screen.height - smallButtonHeight - 1.5f * halfButtonGap, smallButtonWidth, smallButtonHeight);
        howtoplayButton = new Rect(Screen.width * 0.8333333f - smallButtonWidth * 0.5f,
            Screen.height - smallButtonHeight - 1.5f * halfButtonGap, smallButtonWidth, smallButtonHeight);
        var xDelta = Screen.width - backgroundImage.pixelInset.width;
        var yDelta = Screen.height - backgroundImage.pixelInset.height;
        // Scaling adds the size difference to the inset, so its width and height end up equal to
        // the screen size.
        if (scaleBackground)
        {
            var newWidth = backgroundImage.pixelInset.width + xDelta;
            var tempRect = backgroundImage.pixelInset;
            tempRect.width = newWidth;
            backgroundImage.pixelInset = tempRect;
            var newHeight = backgroundImage.pixelInset.height + yDelta;
            tempRect = backgroundImage.pixelInset;
            tempRect.height = newHeight;
            backgroundImage.pixelInset = tempRect;
        }
        else
        {
            // Without scaling the image keeps its size and is centred; for example a 1024-wide
            // inset on a 1280 screen gets x = 128.
            var newX = xDelta / 2;
            var insetWithX = backgroundImage.pixelInset;
            insetWithX.x = newX;
            backgroundImage.pixelInset = insetWithX;
            var newY = yDelta / 2;
            var insetWithY = backgroundImage.pixelInset;
            insetWithY.y = newY;
            backgroundImage.pixelInset = insetWithY;
        }
    }

    /// <summary>
    /// Repairs or creates stored settings before the menu reads them and is called from Start on
    /// every menu load. The conditions read as "key missing, or value out of range", because
    /// &amp;&amp; binds tighter than ||.
    /// </summary>
    private void SetDefaultValues()
    {
        Debug.Log("Sounds " + PlayerPrefs.GetInt("Sounds", 0));
        // Out-of-range or missing speed becomes 2, the middle toggle labelled "3".
        if (!PlayerPrefs.HasKey("Speed") || PlayerPrefs.GetFloat("Speed") < 0 || PlayerPrefs.GetFloat("Speed") > 4)
            PlayerPrefs.SetFloat("Speed", 2);
        if (!PlayerPrefs.HasKey("AttemptsLeft") || PlayerPrefs.GetInt("AttemptsLeft") > LSConstants.NumOfStartingLives)
            PlayerPrefs.SetInt("AttemptsLeft", -1);
        // CurrentLevel is held between 1 and the stored NumArenas; if NumArenas is missing it
        // reads as 0, so any level above 0 is reset to 1.
        if (!PlayerPrefs.HasKey("CurrentLevel") ||
            PlayerPrefs.GetInt("CurrentLevel") > PlayerPrefs.GetInt("NumArenas") ||
            PlayerPrefs.GetInt("CurrentLevel") < 1)
            PlayerPrefs.SetInt("CurrentLevel", 1);
        if (!PlayerPrefs.HasKey("Sounds") || PlayerPrefs.GetInt("Sounds") != 0 && PlayerPrefs.GetInt("Sounds") != 1)
            PlayerPrefs.SetInt("Sounds", 1);
        if (!PlayerPrefs.HasKey("Screams") || PlayerPrefs.GetInt("Screams") != 0 && PlayerPrefs.GetInt("Screams") != 1)
            PlayerPrefs.SetInt("Screams", 1);
        if (!PlayerPrefs.HasKey("Music") || PlayerPrefs.GetInt("Music") != 0 && PlayerPrefs.GetInt("Music") != 1)
            PlayerPrefs.SetInt("Music", 1);
        // The tutorial starts from this menu without the bike selection, which repairs the jump level.
        if (PlayerPrefs.GetInt("FirstPlayerJump") < 1 || PlayerPrefs.GetInt("FirstPlayerJump") > 3)
            PlayerPrefs.SetInt("FirstPlayerJump", 2);
        BikeEvolver.Clear();
    }

    /// <summary>
    /// Writes the Inspector base values for movement into PlayerPrefs on every Start, overwriting
    /// whatever a previous session stored under these keys.
    /// </summary>
    private void InitializeBaseValues()
    {
        PlayerPrefs.SetFloat("MaximumSpeed", baseMaximumSpeed);
        PlayerPrefs.SetFloat("Acceleration", baseAcceleration);
        PlayerPrefs.SetFloat("WallBonusDistance", baseWallBonusDistance);
        PlayerPrefs.SetFloat("WallBonusAcceleration", baseWallBonusAcceleration);
        PlayerPrefs.SetFloat("JumpSpeed", baseJumpSpeed);
    }

    public virtual void Update()
    {
        // loadingTutorial is set by the Tutorial button in HowToPlayMenu, so the scene load
        // happens in the next Update while OnGUI shows "Loading...".
        if (loadingTutorial)
            Application.LoadLevel(Constants.GameScene);
        // Speed is kept as a float, as SetDefaultValues repairs it and Start reads it back.
        PlayerPrefs.SetFloat("Speed", (float) selectedSpeedSetting);
        // Turning Sound off also clears Music and Screams before they are stored, so in the
        // settings screen those toggles fall back off on the next frame while Sound stays off.
        if (!soundsOn)
        {
            musicOn = false;
            screamsOn = false;
        }
        if (soundsOn)
            PlayerPrefs.SetInt("Sounds", 1);
        else
            PlayerPrefs.SetInt("Sounds", 0);
        if (screamsOn)
            PlayerPrefs.SetInt("Screams", 1);
        else
            PlayerPrefs.SetInt("Screams", 0);
        if (musicOn)
            PlayerPrefs.SetInt("Music", 1);
        else
            PlayerPrefs.SetInt("Music", 0);
    }

    /// <summary>
    /// Starts a fresh tournament: full lives, the Inspector start level, zero session score and an
    /// empty inventory. Used only by New Game; Continue leaves these keys as they are.
    /// </summary>
    private void LoadTournamentSettings()
    {
        PlayerPrefs.SetInt("AttemptsLeft", LSConstants.NumOfStartingLives);
        PlayerPrefs.SetInt("CurrentLevel", tournamentStartLevel);
        PlayerPrefs.SetFloat("SessionScore", 0);
        PlayerPrefs.SetInt("Humans", 1);
        PlayerPrefs.SetString("DeathMatchInventory", string.Empty);
    }

    /// <summary>
    /// OnGUI can run several times per frame, once per GUI event, and each pass redraws the whole
    /// menu. Sub-screen flags take priority over the main screen, and a loading label replaces
    /// everything once a scene load is under way.
    /// </summary>
    public virtual void OnGUI()
    {
        GUI.skin = guiSkin;
        if (startingGame || loadingTutorial)
            GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 50, 300, 100), "Loading...");
        else
        {
            if (settingsMenu || creditsMenu || howtoplayMenu)
            {
                if (settingsMenu)
                    SettingsMenu();
                if (creditsMenu)
                    CreditsMenu();
                if (howtoplayMenu)
                    HowToPlayMenu();
            }
            else
            {
                // The coroutines run synchronously up to their first yield, so without a click
                // they draw their controls and finish on the spot; only a click leaves them
                // waiting for the sound.
                StartCoroutine(QuickPlayMenu());
                StartCoroutine(TournamentMenu());
                SpeedMenu();
                AdditionalMenus();
            }
            // The hover sound plays when the tooltip changes to a new non-empty value and the
            // audio source is idle, so moving between buttons sounds once per button.
            if (GUI.tooltip != string.Empty)
            {
                if (lastTooltip != GUI.tooltip)
                {
                    timeOfLastHover = Time.time;
                    if (!audio.isPlaying)
                        audio.PlayOneShot(hoverSound);
                }
                lastTooltip = GUI.tooltip;
                tooltipEmpty = false;
            }
            else if (tooltipEmpty)
                lastTooltip = string.Empty;
            else
                tooltipEmpty = true;
        }
    }

    /// <summary>
    /// Draws the quick-play column. A chosen mode is stored as DeathMatch 0 with one human and
    /// LastArena 0; then the coroutine yields frame by frame until the audio source's own clip
    /// ends, and loads the bike scene or the online menu.
    /// </summary>
    private IEnumerator QuickPlayMenu()
    {
        // A Unity object reference tests false when unassigned, so each font is applied only if it
        // was set in the Inspector.
        if (font36)
            GUI.skin.label.font = font36;
        if (font14)
            GUI.skin.box.font = font14;
        if (font24)
            GUI.skin.button.font = font24;
        GUI.Label(quickPlayLabel, "Quick Play");
        // Changes the shared skin's box text colour for the rest of this pass, including later
        // boxes drawn with this skin.
        GUI.skin.box.normal.textColor = new Color(1, 1, 0);

        if (GUI.Button(onePlayerButton, new GUIContent("One Player", "Button One Player")))
        {
            audio.Play();
            PlayerPrefs.SetInt("DeathMatch", 0);
            PlayerPrefs.SetInt("Humans", 1);
            PlayerPrefs.SetInt("LastArena", 0);
            Debug.Log(audio.isPlaying);
            while (audio.isPlaying)
                yield return null;
            Application.LoadLevel(Constants.BikeScene);
        }
        if (GUI.Button(onlineButton, new GUIContent("Online", "Button Online")))
        {
            audio.Play();
            PlayerPrefs.SetInt("DeathMatch", 0);
            PlayerPrefs.SetInt("Humans", 1);
            PlayerPrefs.SetInt("LastArena", 0);
            Debug.Log(audio.isPlaying);
            while (audio.isPlaying)
                yield return null;
            Application.LoadLevel(Constants.OnlineMenu);
        }
    }

    /// <summary>
    /// Draws the tournament column. New Game sets DeathMatch 1, resets the tournament through
    /// LoadTournamentSettings and goes to the bike scene; Continue keeps the stored lives and level
    /// and goes straight to the arena scene.
    /// </summary>
    private IEnumerator TournamentMenu()
    {
        if (font36)
            GUI.skin.label.font = font36;
        if (font14)
            GUI.skin.box.font = font14;
        if (font24)
            GUI.skin.button.font = font24;
        GUI.Label(tournamentLabel, "Tournament");

        if (GUI.Button(newButton, new GUIContent("New Game", "Button New")))
        {
            audio.Play();
            PlayerPrefs.SetInt("DeathMatch", 1);
            PlayerPrefs.SetInt("LastDeathMatchArena", 0);
            LoadTournamentSettings();
            while (audio.isPlaying)
                yield return null;
            Application.LoadLevel(Constants.BikeScene);
        }
        // Because of the short-circuit the Continue button is not drawn at all when canContinue is
        // false.
        if (canContinue && GUI.Button(continueButton, new GUIContent("Continue", "Button Continue")))
        {
            audio.Play();
            PlayerPrefs.SetInt("DeathMatch", 1);
            PlayerPrefs.SetInt("Humans", 1);
            while (audio.isPlaying)
                yield return null;
            // Set only after the sound ends, so the loading label appears just before the arena
            // scene loads.
            startingGame = true;
            Application.LoadLevel(Constants.ArenaScene);
        }
    }

    /// <summary>
    /// Draws five toggle buttons in a row under the quick-play column, each beside a numbered box.
    /// Offsets from three quarters of the width are -1/3, -1/6, 0, +1/6 and +1/3 of
    /// largeButtonWidth; with 300 that is -100, -50, 0, 50 and 100 pixels. Each button sits 19
    /// pixels left of its box.
    /// </summary>
    private void SpeedMenu()
    {
        GUI.skin = speedGUI;
        // The row's y depends on mainButtonHeight; with 1280 width it is 14*15 + 3.5*64 = 434,
        // plus half a large button height for the toggles.
        speedLabel = new Rect(0.75f * Screen.width - 0.5f * largeButtonWidth,
            14 * halfButtonGap + 3.5f * mainButtonHeight, largeButtonWidth, largeButtonHeight);
        var speed1Label = new Rect(0.75f * Screen.width - (0.33333f * largeButtonWidth) - 19,
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight, 32, 32);
        var speed1Box = new Rect(0.75f * Screen.width - (0.33333f * largeButtonWidth),
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight - 2, 32, 32);
        GUIContent speed1Button = null;
        // Each toggle picks its texture in this order: selected index shows on, the tooltip of the
        // last hovered control shows hover, otherwise off.
        if (selectedSpeedSetting == 0)
            speed1Button = new GUIContent(toggleOn, "Speed1");
        else if (lastTooltip == "Speed1")
            speed1Button = new GUIContent(toggleHover, "Speed1");
        else
            speed1Button = new GUIContent(toggleOff, "Speed1");
        var speed2Label = new Rect(0.75f * Screen.width - (0.16666f * largeButtonWidth) - 19,
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight, 32, 32);
        var speed2Box = new Rect(0.75f * Screen.width - (0.16666f * largeButtonWidth),
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight - 2, 32, 32);
        GUIContent speed2Button = null;
        if (selectedSpeedSetting == 1)
            speed2Button = new GUIContent(toggleOn, "Speed2");
        else if (lastTooltip == "Speed2")
            speed2Button = new GUIContent(toggleHover, "Speed2");
        else
            speed2Button = new GUIContent(toggleOff, "Speed2");
        var speed3Label = new Rect(0.75f * Screen.width - 19,
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight, 32, 32);
        var speed3Box = new Rect(0.75f * Screen.width, 14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight - 2, 32, 32);
        GUIContent speed3Button = null;
        if (selectedSpeedSetting == 2)
            speed3Button = new GUIContent(toggleOn, "Speed3");
        else if (lastTooltip == "Speed3")
            speed3Button = new GUIContent(toggleHover, "Speed3");
        else
            speed3Button = new GUIContent(toggleOff, "Speed3");
        var speed4Label = new Rect(0.75f * Screen.width + (0.16666f * largeButtonWidth) - 19,
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight, 32, 32);
        var speed4Box = new Rect(0.75f * Screen.width + (0.16666f * largeButtonWidth),
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight - 2, 32, 32);
        GUIContent speed4Button = null;
        if (selectedSpeedSetting == 3)
            speed4Button = new GUIContent(toggleOn, "Speed4");
        else if (lastTooltip == "Speed4")
            speed4Button = new GUIContent(toggleHover, "Speed4");
        else
            speed4Button = new GUIContent(toggleOff, "Speed4");
        var speed5Label = new Rect(0.75f * Screen.width + (0.33333f * largeButtonWidth) - 19,
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight, 32, 32);
        var speed5Box = new Rect(0.75f * Screen.width + (0.33333f * largeButtonWidth),
            14 * halfButtonGap + 3.5f * mainButtonHeight + 0.5f * largeButtonHeight - 2, 32, 32);
        GUIContent speed5Button = null;
        if (selectedSpeedSetting == 4)
            speed5Button = new GUIContent(toggleOn, "Speed5");
        else if (lastTooltip == "Speed5")
            speed5Button = new GUIContent(toggleHover, "Speed5");
        else
            speed5Button = new GUIContent(toggleOff, "Speed5");
        if (font24)
            GUI.skin.button.font = font24;
        GUI.Label(speedLabel, "Speed");
        if (font18)
            GUI.skin.box.font = font18;
        GUI.Box(speed1Box, "1");
        GUI.Box(speed2Box, "2");
        GUI.Box(speed3Box, "3");
        GUI.Box(speed4Box, "4");
        GUI.Box(speed5Box, "5");

        if (GUI.Button(speed1Label, speed1Button))
            temporarySpeedSelection = 0;
        if (GUI.Button(speed2Label, speed2Button))
            temporarySpeedSelection = 1;
        if (GUI.Button(speed3Label, speed3Button))
            temporarySpeedSelection = 2;
        if (GUI.Button(speed4Label, speed4Button))
            temporarySpeedSelection = 3;
        if (GUI.Button(speed5Label, speed5Button))
            temporarySpeedSelection = 4;
        // A click on the already selected toggle leaves the values equal, so no sound plays;
        // Update stores the new index in PlayerPrefs.
        if (temporarySpeedSelection != selectedSpeedSetting)
            audio.PlayOneShot(selectSound);
        selectedSpeedSetting = temporarySpeedSelection;
    }

    /// <summary>
    /// Draws the bottom row. Each button only sets a flag, so the matching sub-screen replaces the
    /// main screen from the next GUI pass on.
    /// </summary>
    private void AdditionalMenus()
    {
        GUI.skin = guiSkin;
        if (font16)
            GUI.skin.button.font = font16;
        if (GUI.Button(settingsButton, new GUIContent("Settings", "Button Settings")))
        {
            audio.PlayOneShot(selectSound);
            settingsMenu = true;
        }
        if (GUI.Button(creditsButton, new GUIContent("Credits", "Button Credits")))
        {
            audio.PlayOneShot(selectSound);
            creditsMenu = true;
        }
        if (GUI.Button(howtoplayButton, new GUIContent("How To Play", "Button HowToPlay")))
        {
            audio.PlayOneShot(selectSound);
            howtoplayMenu = true;
            // Opens the help on page 0, the same page as the Introduction button in HowToPlayMenu.
            HelpScreen.SwitchScreen(0, help);
        }
        // The skin is shared by all screens, and the Done buttons set MiddleRight, so centred
        // alignment is restored here and after each Done button.
        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
    }

    /// <summary>
    /// Stacks five toggles down the middle of the screen, one row per mainButtonHeight plus one
    /// more gap, with a Done button below. Sound, Music and Screams only change fields that Update
    /// stores.
    /// </summary>
    private void SettingsMenu()
    {
        var settingsLabel = new Rect(Screen.width / 2 - headingWidth / 2, Screen.height / 5 - mainButtonHeight / 2,
            headingWidth, headingHeight);
        var musicButton = new Rect(Screen.width / 2 - 70, Screen.height / 5 + 4 * halfButtonGap, 32, 32);
        var soundsButton = new Rect(Screen.width / 2 - 70, Screen.height / 5 + mainButtonHeight + 5 * halfButtonGap, 32,
            32);
        var screamsButton = new Rect(Screen.width / 2 - 70, Screen.height / 5 + 2 * mainButtonHeight + 6 * halfButtonGap,
            32, 32);
        var powerupsButton = new Rect(Screen.width / 2 - 70,
            Screen.height / 5 + 3 * mainButtonHeight + 7 * halfButtonGap, 32, 32);
        var randomsButton = new Rect(Screen.width / 2 - 70, Screen.height / 5 + 4 * mainButtonHeight + 8 * halfButtonGap, 32,
            32);
        var doneButton = new Rect(Screen.width / 2 - smallButtonWidth / 2,
            Screen.height / 5 + 5 * mainButtonHeight + 9 * halfButtonGap, smallButtonWidth, smallButtonHeight);
        GUI.Label(settingsLabel, "Settings");
        // The Sound toggle is drawn in the second row and Music in the first.
        soundsOn = GUI.Toggle(soundsButton, soundsOn, new GUIContent("Sound", "Button Sound"));
        musicOn = GUI.Toggle(musicButton, musicOn, new GUIContent("Music", "Button Music"));
        screamsOn = GUI.Toggle(screamsButton, screamsOn, new GUIContent("Screams", "Button Screams"));
        // Powerups and Randoms are read from and written to PlayerPrefs on every pass rather than
        // kept in fields. Start creates PowerupsEnabled as 1, while SpawnRandoms has no default
        // and reads as 0, so it starts off.
        PlayerPrefs.SetInt("PowerupsEnabled",
            GUI.Toggle(powerupsButton, PlayerPrefs.GetInt("PowerupsEnabled") == 1,
                new GUIContent("Powerups", "Button Powerups")) == true
                ? 1
                : 0);
        PlayerPrefs.SetInt("SpawnRandoms",
            GUI.Toggle(randomsButton, PlayerPrefs.GetInt("SpawnRandoms") == 1,
                new GUIContent("Randoms", "Spawn random objects in quickplay mode")) == true
                ? 1
                : 0);
        GUI.skin.button.alignment = TextAnchor.MiddleRight;
        if (GUI.Button(doneButton, new GUIContent("Done", "Button Done")))
        {
            audio.PlayOneShot(selectSound);
            settingsMenu = false;
        }
        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
    }

    /// <summary>
    /// Shows a heading, the credits text in a wide box and a Done button that clears creditsMenu.
    /// </summary>
    private void CreditsMenu()
    {
        GUI.skin = guiSkin;
        // Screen.height / 10 is integer division before the cast; for example a height of 1079
        // gives 107.
        var creditsLabel = new Rect(Screen.width / 2 - headingWidth / 2, (float) (Screen.height / 10), headingWidth,
            headingHeight);
        var creditsList = new Rect(halfButtonGap, Screen.height / 10 + mainButtonHeight + 5 * halfButtonGap,
            Screen.width - 2 * halfButtonGap, Screen.height / 5 + 3 * mainButtonHeight + 6 * halfButtonGap);
        var doneButton = new Rect(Screen.width / 2 - smallButtonWidth / 2,
            Screen.height / 5 + 5 * mainButtonHeight + 10 * halfButtonGap, smallButtonWidth, smallButtonHeight);
        GUI.Label(creditsLabel, "Credits");
        GUI.Label(new Rect(halfButtonGap, Screen.height / 10 + mainButtonHeight + 4 * halfButtonGap, Screen.width, 1),
            string.Empty);
        // The box colour is changed on the shared skin, so it is saved and restored to leave other
        // boxes unaffected.
        var oldColor = GUI.skin.box.normal.textColor;
        GUI.skin.box.normal.textColor = new Color(0, 2.0f / 3, 1);
        GUI.Box(creditsList,
            "Produced by Belvavia Games \n" + " \n " + "Pat Example, Chris Sample - Programming \n" + " \n " +
            "Jordan Placeholder, Casey Demo - Creative Direction \n" + " \n " +
            "Morgan Test, Riley Mock, Chris Sample - Graphics \n" + " \n " + "Taylor Stub, Chris Sample - Audio \n" + " \n " +
            "Jamie Fake - Music \n" + " \n " + "Thanks to: Unity Technologies, Belvavia Games Inc.");
        GUI.skin.box.normal.textColor = oldColor;
        GUI.Label(new Rect(halfButtonGap, Screen.height / 5 + 5 * mainButtonHeight + 8 * halfButtonGap, Screen.width, 1),
            string.Empty);
        GUI.skin.button.alignment = TextAnchor.MiddleRight;
        if (GUI.Button(doneButton, new GUIContent("Done", "Button Done")))
        {
            audio.PlayOneShot(selectSound);
            creditsMenu = false;
        }
        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
    }

    /// <summary>
    /// Draws a left column of help buttons, placed at one to four main-button heights above
    /// mid-screen, that switch HelpScreen to pages 3 down to 0. Also holds the Tutorial and Done
    /// buttons.
    /// </summary>
    private void HowToPlayMenu()
    {
        GUI.skin = guiSkin;
        var howtoplayLabel = new Rect(Screen.width / 2 - headingWidth / 2, (float) (Screen.height / 10), headingWidth,
            headingHeight);
        var doneButton = new Rect(0, Screen.height - mainButtonHeight * 1.5f, mainButtonWidth, mainButtonHeight);
        GUI.Label(howtoplayLabel, "How To Play");
        if (GUI.Button(new Rect(0, Screen.height / 2 - mainButtonHeight * 4, mainButtonWidth, mainButtonHeight),
            "Introduction"))
            HelpScreen.SwitchScreen(0, help);
        if (GUI.Button(new Rect(0, Screen.height / 2 - mainButtonHeight * 3, mainButtonWidth, mainButtonHeight),
            "Controls"))
            HelpScreen.SwitchScreen(1, help);
        if (GUI.Button(new Rect(0, Screen.height / 2 - mainButtonHeight * 2, mainButtonWidth, mainButtonHeight),
            "Powerups"))
            HelpScreen.SwitchScreen(2, help);
        if (GUI.Button(new Rect(0, Screen.height / 2 - mainButtonHeight * 1, mainButtonWidth, mainButtonHeight),
            "Game modes"))
            HelpScreen.SwitchScreen(3, help);
        // Prepares a one-player, non-tournament game in tutorial mode. The scene itself is loaded
        // by Update once loadingTutorial is set, and OnGUI shows the loading label in the
        // meantime.
        if (GUI.Button(new Rect(0, Screen.height - mainButtonHeight * 3, mainButtonWidth, mainButtonHeight), "Tutorial"))
        {
            Debug.Log("Time to play the tutorial.");
            Loader.tutorialMode = true;
            PlayerPrefs.SetInt("DeathMatch", 0);
            PlayerPrefs.SetInt("Humans", 1);
            PlayerPrefs.SetInt("LastArena", 0);
            PlayerPrefs.SetString("FirstPlayerColor", GameModerator.playerFourString);
            loadingTutorial = true;
            TutorialControl.tutorial_stage = 0;
            // Passes -1 to SwitchScreen here and on Done, in place of a page index from 0 to 3.
            HelpScreen.SwitchScreen(-1, help);
        }
        if (GUI.Button(doneButton, new GUIContent("Done", "Button Done")))
        {
            audio.PlayOneShot(selectSound);
            howtoplayMenu = false;
            HelpScreen.SwitchScreen(-1, help);
        }
    }
}
