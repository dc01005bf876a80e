/*
 * Shows a slowly rotating, flattened copy of one arena prefab and lets the player pick an arena.
 * Outside death match the player picks by swiping, by the row of per-level toggle buttons, or with
 * Play; in death match the arena comes from the stored CurrentLevel and loads itself after a short
 * timer. Start reads PlayerPrefs to choose the first arena and lays out the GUI rectangles.
 * SwitchArena replaces the displayed instance and records LastArena. OnGUI and Buttons set
 * loadingGame, and Update then makes a single load request. The powerups preference is cleared
 * while this screen is open and written back on Back or on load.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ArenaSelectionScreen : MonoBehaviour
{
    public static float buttonWidth = 300f;
    public static float buttonHeight = 62f;
    public float arenaRotationSpeed = 5.0f;
    public float arenaScaleFactor = 0.2024442f;
    public float levelDemoTimeRemaining = 3f;
    public GameObject[] arenaPrefabs;
    private GameObject currentArena;
    private int currentArenaIndex;
    private ArenaDesc currentArenaDesc;
    private string currentArenaName;
    private bool loadingGame = false;
    private bool loadRequested = false;
    private bool wasUsingPowerups;
    private bool loadAsynchronously = false;
    public GUISkin guiSkin;
    public Font font14;
    public Font font16;
    public Font font18;
    public Font font24;
    public Font font36;
    public Texture2D leftButton;
    public Texture2D rightButton;
    public Texture2D normalButton;
    public Texture2D toggleOff;
    public Texture2D toggleOn;
    private Rect menuButton;
    private Rect playButton;
    private Rect[] levelButtons;
    private Rect arenaLabel;
    private Rect loadingLabel;
    public AudioClip selectSound;
    public virtual void Start()
    {
        this.loadingGame = false;
        Time.timeScale = 1f;
        // In death match the swipe handler is replaced by one that does nothing, so swiping can't
        // change the arena there.
        if (PlayerPrefs.GetInt("DeathMatch") == 0)
        {
            (base.GetComponent(typeof(SwipeDetector)) as SwipeDetector).swipeFuncX = delegate(Vector2 v)
            {
                // A swipe with positive x moves to the next arena and any other swipe to the
                // previous one; SwitchArena wraps an index that falls off either end.
                this.SwitchArena(this.currentArenaIndex + ((v.x > 0) ? 1 : -1));
            };
        }
        else
        {
            (base.GetComponent(typeof(SwipeDetector)) as SwipeDetector).swipeFuncX = delegate(Vector2 v)
            {
            };
        }
        // If the key is absent, wasUsingPowerups stays false, so leaving the screen writes 0.
        if (PlayerPrefs.HasKey("PowerupsEnabled"))
        {
            this.wasUsingPowerups = (PlayerPrefs.GetInt("PowerupsEnabled") == 1);
        }
        // The value saved above is restored in Update before loading and in Buttons on Back.
        PlayerPrefs.SetInt("PowerupsEnabled", 0);
        if (PlayerPrefs.GetInt("DeathMatch") == 1)
        {
            // CurrentLevel is 1-based here, so level 1 selects index 0; a stored 0 gives -1, which
            // SwitchArena turns into the last arena.
            SwitchArena(PlayerPrefs.GetInt("CurrentLevel") - 1);
        }
        else
        {
            if (PlayerPrefs.HasKey("LastArena"))
            {
                this.currentArenaIndex = PlayerPrefs.GetInt("LastArena");
                this.SwitchArena(this.currentArenaIndex);
            }
            else
            {
                this.SwitchArena(0);
            }
        }
        // Integer division is used on Screen sizes, and buttonWidth / 6 is 50. On a 1280x720
        // screen the label sits at x 390, y 720 - (120 + 50) = 550.
        this.arenaLabel = new Rect(Screen.width / 2 - 250, Screen.height - (Screen.height / 6 + buttonWidth / 6), 500, 100);
        this.loadingLabel = new Rect(Screen.width / 2 - 150, Screen.height / 2 - 50, 300, 100);
        // The Play button sits against the right edge and the Back button against the left, both
        // at height / 6 - 50.
        this.playButton = new Rect(Screen.width - 300, Screen.height / 6 - buttonWidth / 6, 300, 42);
        this.menuButton = new Rect(0, Screen.height / 6 - buttonWidth / 6, 300, 42);
        this.levelButtons = new Rect[this.arenaPrefabs.Length];
        for (int i = 0; i < this.levelButtons.Length; i++)
        {
            // The 64-pixel buttons form a row centred on the screen. With 4 prefabs on a 1280-wide
            // screen the first starts at 640 - 128 = 512 and the last ends at 768.
            this.levelButtons[i] = new Rect(Screen.width / 2 - this.levelButtons.Length * 32 + i * 64, Screen.height - 64, 64, 64);
        }
    }
    public virtual void UpdateRotation()
    {
        // The speed is in degrees per second about the world-up y axis.
        currentArena.transform.Rotate(0.0f, this.arenaRotationSpeed * Time.deltaTime, 0.0f);
    }
    public virtual void Update()
    {
        this.UpdateRotation();
        if (PlayerPrefs.GetInt("DeathMatch") == 1)
        {
            // The timer only runs in death match; in other modes only the Play button sets
            // loadingGame.
            this.levelDemoTimeRemaining -= Time.deltaTime;
            // Once the timer reaches zero, loadingGame stays true on every later frame; the load
            // or host call below is made only once.
            this.loadingGame = this.levelDemoTimeRemaining <= 0;
        }
        // loadRequested keeps the load from being requested again while loadingGame stays true on
        // the frames that follow.
        if (this.loadingGame && !this.loadRequested)
        {
            this.loadRequested = true;
            PlayerPrefs.SetInt("PowerupsEnabled", this.wasUsingPowerups ? 1 : 0);
            // An object named Online Helper in the scene decides between hosting an online game
            // and loading the local game scene.
            if (GameObject.Find("Online Helper") != null)
            {
                (GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper)) as OnlineHelper).Host();
            }
            else
            {
                Application.LoadLevel(Constants.GameScene);
            }
        }
    }
    public virtual void OnGUI()
    {
        GUI.skin = this.guiSkin;
        if (PlayerPrefs.GetInt("DeathMatch") == 0)
        {
            // Index 0 is treated as unlocked; other levels need a nonzero Unlocked{index} key.
            // Buttons applies the same test before it shows Play.
            if (PlayerPrefs.GetInt("Unlocked" + this.currentArenaIndex, 0) != 0 || this.currentArenaIndex == 0)
            {
                GUI.Label(this.arenaLabel, "Level " + (this.currentArenaIndex + 1) + ": " + this.currentArenaName);
            }
            else
            {
                GUI.Label(this.arenaLabel, "This level has not yet been unlocked");
            }
        }
        else
        {
            // Death match shows the stored 1-based CurrentLevel, which matches the index Start
            // chose from it.
            GUI.Label(this.arenaLabel, "Level " + PlayerPrefs.GetInt("CurrentLevel") + ": " + this.currentArenaName);
        }
        if (this.loadingGame)
        {
            GUI.skin.label.fontSize = 24;
            // Fonts are only swapped when one is assigned; the font sizes are set either way.
            if (font24)
            {
                GUI.skin.label.font = font24;
            }
            GUI.skin.box.fontSize = 18;
            if (font18)
            {
                GUI.skin.box.font = font18;
            }
            GUI.Box(new Rect(Screen.width / 2 - 100, Screen.height - 50, 200, 75), "Loading...");
        }
        else
        {
            if (PlayerPrefs.GetInt("DeathMatch") == 0)
            {
                Buttons();
            }
            GUI.skin.label.fontSize = 24;
            if (font24)
            {
                GUI.skin.label.font = font24;
            }
        }
        // Buttons changes the skin's button background several times, so it is set back to
        // normalButton here.
        GUI.skin.button.normal.background = normalButton;
    }
    public virtual void Buttons()
    {
        GUI.skin.button.fontSize = 24;
        if (font24)
        {
            GUI.skin.button.font = font24;
        }
        GUI.skin.button.normal.background = leftButton;
        if (GUI.Button(this.menuButton, "Back"))
        {
            this.audio.PlayOneShot(this.selectSound);
            PlayerPrefs.SetInt("PowerupsEnabled", this.wasUsingPowerups ? 1 : 0);
            // The orientation is set to landscape before the menu scene is loaded.
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            if (GameObject.Find("Online Helper") != null)
            {
                Application.LoadLevel(Constants.OnlineMenu);
            }
            else
            {
                Application.LoadLevel(Constants.BikeScene);
            }
        }
        GUI.skin.button.normal.background = rightButton;
        if (PlayerPrefs.GetInt("Unlocked" + this.currentArenaIndex, 0) != 0 || this.currentArenaIndex == 0)
        {
            if (GUI.Button(this.playButton, "Play"))
            {
                this.audio.PlayOneShot(this.selectSound);
                this.loadingGame = true;
            }
        }
        for (int i = 0; i < this.levelButtons.Length; i++)
        {
            // The level toggles are drawn with no button background, so only the on or off texture
            // shows.
            GUI.skin.button.normal.background = null;
            if (GUI.Button(this.levelButtons[i], (this.currentArenaIndex != i) ? this.toggleOff : this.toggleOn))
            {
                this.audio.PlayOneShot(this.selectSound);
                this.SwitchArena(i);
            }
        }
        GUI.skin.button.normal.background = normalButton;
    }
    public virtual void  SwitchArena(  int index  )
    {
        Destroy(this.currentArena);
        // Any negative index becomes the last arena, and larger ones wrap with %. With 3 prefabs,
        // -1 → 2, -5 → 2 and 3 → 0.
        this.currentArenaIndex = ( index < 0 ? this.arenaPrefabs.Length - 1 : index % this.arenaPrefabs.Length );
        this.currentArena = (GameObject)Instantiate ( this.arenaPrefabs[ this.currentArenaIndex ] );
        this.currentArena.transform.position = Vector3.zero;
        // The y scale is 25 times smaller than x and z, flattening the arena; 0.2024442 gives
        // about 0.0081.
        this.currentArena.transform.localScale = new Vector3(arenaScaleFactor, this.arenaScaleFactor / 25f, this.arenaScaleFactor);
        this.currentArenaDesc = (this.currentArena.GetComponent(typeof(ArenaDesc)) as ArenaDesc);
        this.currentArenaName = (this.arenaPrefabs[this.currentArenaIndex].name);
        // The starting angle comes from the instance's ArenaDesc; UpdateRotation then adds to it
        // each frame.
        this.currentArena.transform.Rotate(0.0f, this.currentArenaDesc.arenaScreenRotation, 0.0f);
        // The choice is saved on every switch, including in death match, and Start reads it back
        // outside death match.
        PlayerPrefs.SetInt("LastArena", this.currentArenaIndex);
    }
}
