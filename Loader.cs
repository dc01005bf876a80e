/*
 * Builds a race scene: on the first load it opens the menu scene instead, and on later loads
 * StartGame reads PlayerPrefs to pick the arena, the human and AI bike counts, speed, wall size
 * and random pickups. SpawnBike takes the next numbered spawn point and then a colour tied to that
 * spawn count. The single-player bike is made before any AI bike, so it gets SpawnPoint1 and, when
 * the Humans preference is at least one, the first player's colour. StartGame fills the texture
 * maps and colour list before any bike is spawned, since SpawnBike reads them. AI bikes also get a
 * scream sound and one of two AI components.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public partial class Loader : MonoBehaviour
{
    public GUISkin skin;
    public GameObject arena;
    /// <summary>
    /// Count of tournament arenas; it scales tournament speed and is saved as the NumArenas
    /// preference.
    /// </summary>
    public int numDeathMatchArenas = 5;
    /// <summary>
    /// Arena prefabs picked by index modulo their count, so indices past the end wrap around.
    /// </summary>
    public GameObject[] arenas;
    public GameObject tutorialArena;
    public GameObject bike;
    public GameObject bikeWall;
    public GameObject playerCamera;
    public GameObject noPlayerCamera;
    /// <summary>
    /// Spectator camera made when no human plays; it starts at the bike prefab's position.
    /// </summary>
    public GameObject noPlayerCameraInstance;
    public GameObject scoreManager;
    public MiniMapCamera minimapCamera1;
    public MiniMapCamera minimapCamera2;
    public GameObject tutorialJumpwall;
    public GameObject tutorialMaze;
    public Texture2D playerOneTexture;
    public Texture2D playerTwoTexture;
    public Texture2D playerThreeTexture;
    public Texture2D playerFourTexture;
    public Texture2D playerOneLuminousTexture;
    public Texture2D playerTwoLuminousTexture;
    public Texture2D playerThreeLuminousTexture;
    public Texture2D playerFourLuminousTexture;
    /// <summary>
    /// Maps each player colour string to its body texture; built in StartGame and read by
    /// SpawnBike.
    /// </summary>
    public Hashtable textureMap;
    /// <summary>
    /// Same keys as textureMap, giving the texture for the material's _Illum slot.
    /// </summary>
    public Hashtable luminousTextureMap;
    /// <summary>
    /// Speedometer offset the single-player camera script receives.
    /// </summary>
    public float singlePlayerCameraOffset = -192.98f;
    public float twoPlayerCameraOffset = -117.32f;
    public float minimumSpeedOutput = 0.5f;
    public float maximumSpeedOutput = 1.75f;
    public float bikeStartingHeight = 0.7f;
    /// <summary>
    /// How many spawn points have been handed out; reset to zero in StartGame and read by NextName
    /// to tell which bike is being named.
    /// </summary>
    public int spawnPointsUsed;
    /// <summary>
    /// Colour names not yet given to a bike; NextName removes from it or pops it.
    /// </summary>
    public Array colorsLeft;
    /// <summary>
    /// Static, so it stays set across scene loads; it is false only until the first Awake, which
    /// then sends the player to the menu.
    /// </summary>
    public static bool gameHasStarted;
    /// <summary>
    /// Static switch read by StartGame, SetupSinglePlayer and LoadSpeedSettings to build the
    /// tutorial instead of a race.
    /// </summary>
    public static bool tutorialMode;
    /// <summary>
    /// Touch-control textures handed to the tutorial or second-player control component.
    /// </summary>
    public Texture2D left_arrow;
    public Texture2D right_arrow;
    public Texture2D jump_arrow;
    public Texture2D left_arrow_inverted;
    public Texture2D right_arrow_inverted;
    public Texture2D jump_arrow_inverted;
    public Texture2D pause;
    public Texture2D powerup;
    /// <summary>
    /// Eleven scream clips; RandomScream picks one for each AI bike.
    /// </summary>
    public AudioClip scream1;
    public AudioClip scream2;
    public AudioClip scream3;
    public AudioClip scream4;
    public AudioClip scream5;
    public AudioClip scream6;
    public AudioClip scream7;
    public AudioClip scream8;
    public AudioClip scream9;
    public AudioClip screamA;
    public AudioClip screamB;
    /// <summary>
    /// Holds the prefab at first; StartGame replaces it with the live instance when it creates one.
    /// </summary>
    public GameObject musicPlayer;
    
    public new virtual void Awake()
    {
        // A loader given Settings before it woke (the app's game, see GameFactory) builds from them.
        if (settings != null)
            StartGame(settings);
        else if (!gameHasStarted) {
            // Set before loading so that the next time this scene loads, Awake builds the game
            // instead of going back to the menu.
            gameHasStarted = true;
            Application.LoadLevel(Constants.MenuScene);
        }
        else
            StartGame ();
    }
    
    /// <summary>
    /// Seeds the random generator and fills the colour and texture tables, then builds the arena,
    /// player setup, AI weights, random pickups and AI bikes in that order. The human setup runs
    /// before the AI loop, so humans take the first spawn points.
    /// </summary>
    public virtual void StartGame()
    {
        // The cast drops the fraction, so 3.7 seconds since launch gives seed 3; loads within the
        // same whole second get the same seed.
        UnityEngine.Random.seed = (int) Time.realtimeSinceStartup;
        MakeAllColorsAvailable();
        textureMap = new Hashtable();
        textureMap[GameModerator.playerOneString] = playerOneTexture;
        textureMap[GameModerator.playerTwoString] = playerTwoTexture;
        textureMap[GameModerator.playerThreeString] = playerThreeTexture;
        textureMap[GameModerator.playerFourString] = playerFourTexture;
        luminousTextureMap = new Hashtable();
        luminousTextureMap[GameModerator.playerOneString] = playerOneLuminousTexture;
        luminousTextureMap[GameModerator.playerTwoString] = playerTwoLuminousTexture;
        luminousTextureMap[GameModerator.playerThreeString] = playerThreeLuminousTexture;
        luminousTextureMap[GameModerator.playerFourString] = playerFourLuminousTexture;
        PlayerPrefs.SetInt("NumArenas", numDeathMatchArenas);
        // Quick play uses the saved LastArena, or 1 when none is saved.
        int arenaIndex = (!PlayerPrefs.HasKey("LastArena")) ? 1 : PlayerPrefs.GetInt("LastArena");
        if (PlayerPrefs.GetInt("DeathMatch") != 0)
        {
            // Tournament level N plays arena N-1 and marks it unlocked, e.g. CurrentLevel 3 gives
            // index 2 and sets Unlocked2 to 1.
            arenaIndex = PlayerPrefs.GetInt("CurrentLevel", 0) - 1;
            PlayerPrefs.SetInt(RuntimeServices.op_Addition("Unlocked", arenaIndex), 1);
        }
        if (tutorialMode)
        {
            arena = Instantiate(tutorialArena, new Vector3(), Quaternion.identity) as GameObject;
            // Static references so the tutorial controller can reach these objects.
            TutorialControl.tutorialJumpWall = tutorialJumpwall;
            TutorialControl.tutorialMaze = tutorialMaze;
        }
        else
        {
            Debug.Log(RuntimeServices.op_Addition("index: ", arenaIndex.ToString()));
            // The modulo wraps high indices: with 5 arenas, index 6 picks arenas[1].
            arena = Instantiate(arenas[arenaIndex % arenas.Length], new Vector3(), Quaternion.identity) as GameObject;
        }
        // Reset so the first bike spawned in this scene takes SpawnPoint1.
        spawnPointsUsed = 0;
        int numHumans;
        int numAI;
        // Tournament is always one human against three AI bikes; the tutorial has one human and no
        // AI.
        if (PlayerPrefs.GetInt("DeathMatch") != 0)
        {
            numHumans = 1;
            numAI = 3;
        }
        else if (tutorialMode)
        {
            numHumans = 1;
            numAI = 0;
        }
        else
        {
            numHumans = PlayerPrefs.GetInt("Humans");
            numAI = PlayerPrefs.GetInt("AIs");
        }
        // Sets the static BikeScript speed values before any bike below is spawned.
        LoadSpeedSettings();
        LoadWallSettings();
        // Zero humans gives a spectator camera and one or two humans call their setup; any other
        // count makes no player camera.
        if (numHumans == 0)
            noPlayerCameraInstance = Instantiate(noPlayerCamera, bike.transform.position, bike.transform.rotation) as GameObject;
        else 
            if (numHumans == 1)
                SetupSinglePlayer ();
        else 
            if (numHumans == 2)
                SetupTwoPlayer ();
        if (PlayerPrefs.GetInt("DeathMatch") == 1)
        {
            // Tournament AI weights take the AI count and the level plus one.
            BikeEvolver.GenerateWeights(numAI, PlayerPrefs.GetInt ("CurrentLevel") + 1);
        }
        else
        {
            // Range with int bounds excludes the maximum, so this is 0 or 1, and quick play asks
            // for weights for all AI bikes or for one fewer.
            int lowest = UnityEngine.Random.Range(0, 2);
            BikeEvolver.GenerateWeights(numAI - lowest);
        }
        // Random pickups appear in tournament levels past the last arena, or in quick play when
        // SpawnRandoms is 1.
        if (PlayerPrefs.GetInt ("DeathMatch") == 1 && PlayerPrefs.GetInt ("CurrentLevel") > arenas.Length 
            || PlayerPrefs.GetInt ("DeathMatch") == 0 && PlayerPrefs.GetInt ("SpawnRandoms") == 1) {
            Debug.Log (PlayerPrefs.GetInt ("SpawnRandoms", 0));
            RandomSpawnZone[] zones = UnityEngine.Object.FindObjectsOfType(
                typeof(RandomSpawnZone)
            ) as RandomSpawnZone[];
            // Quick play picks 3 to 6 objects; a tournament uses CurrentLevel + 3 - arena count,
            // e.g. level 6 with 5 arenas gives 4.
            int count = (PlayerPrefs.GetInt ("DeathMatch") != 1)
                ? UnityEngine.Random.Range (3, 7)
                        : PlayerPrefs.GetInt ("CurrentLevel") + 3  - arenas.Length;
            
            // Each zone runs its own GenerateSpawns coroutine with the same count.
            foreach (var zone in zones)
                zone.StartCoroutine(zone.GenerateSpawns(count));
        }
        // Each AI bike takes the next spawn point after the human ones.
        while (numAI > 0)
        {
            SpawnAIBike();
            numAI--;
        }
        // The music player kept across scene loads is made only when no object tagged Music Player
        // exists, so reloads do not stack players.
        if (GameObject.FindWithTag("Music Player") == null)
        {
            musicPlayer = Instantiate(musicPlayer, new Vector3(), Quaternion.identity) as GameObject;
            DontDestroyOnLoad(musicPlayer);
        }
        else
        {
            Debug.Log("Music player found!");
        }
    }

    /// <summary>
    /// Spawns the lone human bike and wires up its control components, camera, minimap, score
    /// manager and jump speed; in the tutorial a TutorialControl replaces the P1Control and
    /// P2Control pair.
    /// </summary>
    private void SetupSinglePlayer()
    {
        P1Control p1 = null;
        P2Control p2 = null;
        TutorialControl tutorialControl = null;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        // Spawned before any AI bike, so it takes SpawnPoint1 and the colour NextName gives the
        // first spawn.
        GameObject playerBike = SpawnBike();
        
        if (tutorialMode)
        {
            tutorialControl = playerBike.AddComponent("TutorialControl") as TutorialControl;
            tutorialControl.left_arrow = left_arrow;
            tutorialControl.right_arrow = right_arrow;
            tutorialControl.jump_arrow = jump_arrow;
            tutorialControl.pause = pause;
            tutorialControl.powerup = powerup;
        }
        else
        {
            // Outside the tutorial the bike carries both control components; P1Control's on-screen
            // controls are off and P2Control gets the touch textures.
            p1 = playerBike.AddComponent(typeof(P1Control)) as P1Control;
            p2 = playerBike.AddComponent(typeof(P2Control)) as P2Control;
            p1.draw_iOS_controls = false;
            p2.left_arrow = left_arrow;
            p2.right_arrow = right_arrow;
            p2.jump_arrow = jump_arrow;
            p2.pause = pause;
            p2.powerup = powerup;
        }
        minimapCamera1.target = playerBike;
        // Whether the minimap follows the bike comes from the arena's ArenaDesc.
        minimapCamera1.trackTarget = (arena.GetComponent(typeof(ArenaDesc)) as ArenaDesc).minimapTracking;
        // The camera starts at the bike prefab's position, then moves up by the spawned bike's
        // height minus 0.84.
        var playerCam = Instantiate(playerCamera, bike.transform.position, bike.transform.rotation) as GameObject;
        var camScript = playerCam.GetComponent(typeof(CameraScript)) as CameraScript;
        playerCam.transform.Translate(0, playerBike.transform.position.y - 0.84f, 0);
        (playerBike.GetComponent(typeof(BikeScript)) as BikeScript).bikeCam = playerCam.camera;
        camScript.target = playerBike;
        camScript.minimap = minimapCamera1;
        GameObject scores = Instantiate (scoreManager, new Vector3 (), Quaternion.identity) as GameObject;
        (scores.GetComponent (typeof(ScoreManager)) as ScoreManager).target = 
                playerBike.GetComponent (typeof(BikeScript)) as BikeScript;
        // The camera script and the score display share one ScoreManager instance that follows
        // this bike.
        camScript.scoreManager = (scores.GetComponent (typeof(ScoreManager)) as ScoreManager);
        camScript.SetSpeedometerOffset (singlePlayerCameraOffset);
        int jumpLevel = UnityEngine.PlayerPrefs.GetInt ("FirstPlayerJump");
        // The cast truncates, so a fractional jump speed loses its fraction.
        int playerBikeJumpSpeed = (int) GetJumpSpeed(jumpLevel);
        (playerBike.GetComponent (typeof(BikeScript)) as BikeScript).SetJumpingSpeed(playerBikeJumpSpeed);
        // Skins are assigned last, after whichever control component was created.
        if (tutorialMode)
            tutorialControl.guiSkin = skin;
        else 
        {
            p1.guiSkin = skin;
            p2.guiSkin = skin;
        }
        print ("It's iOS or Android");
        print ("Is it iOS or Android????");
    }
    
    /// <summary>
    /// Resets the colour table and refills colorsLeft in player one to four order; Pop takes from
    /// the end, so bikes without a preference get player four's colour first.
    /// </summary>
    private void MakeAllColorsAvailable()
    {
        GameModerator.InitializeColours();
        colorsLeft = new Array();
        colorsLeft.Add(GameModerator.playerOneString);
        colorsLeft.Add(GameModerator.playerTwoString);
        colorsLeft.Add(GameModerator.playerThreeString);
        colorsLeft.Add(GameModerator.playerFourString);
    }
    
    /// <summary>
    /// Scales the saved MaximumSpeed for the mode and stores it, with the saved Acceleration, on
    /// BikeScript's static fields.
    /// </summary>
    private void LoadSpeedSettings()
    {
        float speedScale;
        if (PlayerPrefs.GetInt("DeathMatch") != 0)
        {
            // Tournament scale rises from 0.5 by one arena-count fraction per level: with 5
            // arenas, level 3 gives 0.2 * 2 + 0.5 = 0.9.
            speedScale = 1f / numDeathMatchArenas;
            speedScale *= PlayerPrefs.GetInt("CurrentLevel") - 1;
            speedScale += 0.5f;
            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("In tournament mode level ", PlayerPrefs.GetInt("CurrentLevel")), " speed = "), speedScale));
        }
        else if (tutorialMode)
            speedScale = 0.25f;
        else
        {
            // Quick play maps the saved Speed through (Speed + 2) * 0.25, so Speed 2 gives 1.0 and
            // Speed 0 gives 0.5.
            speedScale = PlayerPrefs.GetFloat("Speed") + 2;
            speedScale *= 0.25f;
            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("In Quick play mode level ", PlayerPrefs.GetInt("CurrentLevel")), " speed = "), speedScale));
        }
        BikeScript.bikeBaseMaximumSpeed = PlayerPrefs.GetFloat("MaximumSpeed") * speedScale;
        // Acceleration is not scaled by mode.
        BikeScript.bikeBaseAcceleration = PlayerPrefs.GetFloat("Acceleration");
    }
    
    /// <summary>
    /// Sizes walls from the bike height: 70% as tall and shifted down by 10%.
    /// </summary>
    private void LoadWallSettings()
    {
        WallScript.wallHeight = 0.7f * BikeScript.Height();
        WallScript.wallVerticalOffset = -0.1f * BikeScript.Height();
    }
    
    /// <summary>
    /// Turns a jump level into a jump speed of level thirds of the saved JumpSpeed, falling back to
    /// baseJumpSpeed; level 3 gives the full value and level 0 gives zero.
    /// </summary>
    private float GetJumpSpeed(int jumpLevel)
    {
        float speedScale = jumpLevel;
        speedScale *= 0.33333334f;
        return PlayerPrefs.GetFloat("JumpSpeed", baseJumpSpeed) * speedScale;
    }
    
    public new virtual void Update()
    {
        // The scene is built in Awake, so this loader is removed after one frame. A loader of the
        // app's game stays for the tutorial, which has it spawn an AI bike later.
        if (settings == null)
            Destroy(gameObject);
    }
    
    /// <summary>
    /// Hands out SpawnPoint1 to SpawnPoint4 by name, one per call in order. The counter rises
    /// first, so the first call gets SpawnPoint1; from the fifth call on it logs and returns null.
    /// </summary>
    public virtual Transform NextSpawnPoint()
    {
        spawnPointsUsed++;
        Transform point = null;

        switch (spawnPointsUsed)
        {
            case 1:
                point = GameObject.Find("SpawnPoint1").transform;
                break;
            case 2:
                point = GameObject.Find("SpawnPoint2").transform;
                break;
            case 3:
                point = GameObject.Find("SpawnPoint3").transform;
                break;
            case 4:
                point = GameObject.Find("SpawnPoint4").transform;
                break;
            default:
                Debug.Log("Ran out of spawn points!");
                break;
        }

        return point;
    }

    /// <summary>
    /// Picks a colour name for the bike that was just given a spawn point, so it must run after
    /// NextSpawnPoint.
    /// </summary>
    public virtual string NextName()
    {
        int spawnCount = spawnPointsUsed;
        String nextBikeName;
        int i;
        
        // Spawn 1 uses the first player's saved colour when the Humans preference is at least one,
        // and spawn 2 the second player's when it is two; other bikes pop the last colour left.
        if (spawnCount == 1 && PlayerPrefs.GetInt("Humans") >= 1)
        {
            //We have a preference, remove it from the colour list and use it.
            for (i = 0; i < colorsLeft.length; i++)
                if (RuntimeServices.EqualityOperator(colorsLeft[i], PlayerPrefs.GetString("FirstPlayerColor")))
                    colorsLeft.RemoveAt(i);
            nextBikeName = PlayerPrefs.GetString("FirstPlayerColor");
        }
        else
            if (spawnCount == 2 && PlayerPrefs.GetInt("Humans") == 2)
            {
                //We have a preference, remove it from the colour list and use it.
                for (i = 0; i < colorsLeft.length; i++)
                    if (RuntimeServices.EqualityOperator(colorsLeft[i], PlayerPrefs.GetString("SecondPlayerColor")))
                        colorsLeft.RemoveAt(i);
                nextBikeName = PlayerPrefs.GetString("SecondPlayerColor");
            }
            else //No preference, use next available name
                nextBikeName = colorsLeft.Pop().ToString();
        return nextBikeName;
    }
    
    /// <summary>
    /// Chooses an AI scream by rounding a value in [0, 1] times 11 to an index from 0 to 11, e.g.
    /// 0.5 gives 6.0 and scream6. Indices 0 and 1 both give scream1, so scream1 comes up about
    /// three times as often as screamB.
    /// </summary>
    private AudioClip RandomScream()
    {
        float rand = UnityEngine.Random.value;
        int screamIndex = (int) (rand * 11 + 0.5f);
        Debug.Log(screamIndex);
        AudioClip scream = null;
        
        switch (screamIndex)
        {
            case 0:
            case 1:
                scream = scream1;
                break;
            case 2:
                scream = scream2;
                break;
            case 3:
                scream = scream3;
                break;
            case 4:
                scream = scream4;
                break;
            case 5:
                scream = scream5;
                break;
            case 6:
                scream = scream6;
                break;
            case 7:
                scream = scream7;
                break;
            case 8:
                scream = scream8;
                break;
            case 9:
                scream = scream9;
                break;
            case 10:
                scream = screamA;
                break;
            case 11:
                scream = screamB;
                break;
            default:
                Debug.Log("Something went wrong selecting a random scream!");
                break;
        }
        return scream;
    }
    
    /// <summary>
    /// Makes one bike at the next spawn point, names it by colour and paints its body with a tint
    /// from GameModerator.colorMap and the main and glow textures from the maps built in StartGame.
    /// </summary>
    protected virtual GameObject SpawnBike()
    {
        Transform point = NextSpawnPoint();
        GameObject newBike = Instantiate (bike, point.position, point.rotation) as GameObject;
        string bikeColor = NextName ();
        BikeScript bikeScript = newBike.GetComponent(typeof(BikeScript)) as BikeScript;
        Debug.Log(RuntimeServices.op_Addition("script: ", bikeScript));
        bikeScript.bikeName = bikeColor;
        // The body mesh is found by child name, and the material changes go on that child only.
        Transform bikeMainBody = newBike.transform.Find("Light_Wheel_Main_Body_GEO");
        bikeMainBody.renderer.material.color = HashtableUtils.GetColor(GameModerator.colorMap, bikeColor);
        bikeMainBody.renderer.material.SetTexture ("_MainTex", textureMap[bikeColor] as Texture2D);
        bikeMainBody.renderer.material.SetTexture ("_Illum", luminousTextureMap[bikeColor] as Texture2D);
        return newBike;
    }

    /// <summary>
    /// Public so that a bike can be added after setup. With settings the bike comes from
    /// SpawnSettingsBike with the next AI colour; otherwise it comes from SpawnBike.
    /// </summary>
    public void SpawnAIBike()
    {
        var playerBike = (settings != null) ? SpawnSettingsBike(NextAIColor()) : SpawnBike();
        // Add scream
        AudioSource screamSource = playerBike.AddComponent(typeof(AudioSource)) as AudioSource;
        screamSource.playOnAwake = false;
        screamSource.loop = false;
        screamSource.bypassEffects = true;
        screamSource.volume = 1.0f;
        screamSource.rolloffMode = AudioRolloffMode.Linear;
        screamSource.clip = RandomScream();
        // Without settings, the newer AIPlayer3 is chosen when a random value is at least
        // Constants.OldAISpawnProbability, so that constant is roughly the chance of getting the
        // older AIPlayer.
        if ((settings != null) ? settings.useNewAI : UnityEngine.Random.value >= Constants.OldAISpawnProbability)
        {
            Debug.Log("Using AI 2");
            AIPlayer3 ai = playerBike.AddComponent(typeof(AIPlayer3)) as AIPlayer3;
            ai.scream = screamSource;
        }
        else
        {
            Debug.Log("Using AI 1");
            AIPlayer ai = playerBike.AddComponent(typeof(AIPlayer)) as AIPlayer;
            ai.scream = screamSource;
            // Only the older AI takes a difficulty from settings.
            if (settings != null)
                ai.difficulty = settings.aiDifficulty;
        }
        
    }
}
