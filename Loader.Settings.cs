using System.Collections.Generic;
using UnityEngine;

// The app's game: GameFactory hands the loader the Settings its game mode's rules build, and the
// game takes its values from them instead of from PlayerPrefs.
public partial class Loader
{
    public class Settings
    {
        public GameObject arenaPrefab;
        public int numOfHumans;
        public int numOfAI;
        public float speedMultiplier;
        public bool isSpawningObstacles;
        public int numOfSpawningObstacles;
        public bool useNewAI;
        public AIPlayer.DifficultySetting aiDifficulty;
        // Rules that have no use for a bits factory turn it off.
        public bool createBitsFactory = true;
        // AI bikes take these colours in order.
        public Queue<string> aiColorPreference;

        public Settings()
        {
            aiColorPreference = new Queue<string>();
        }
    }

    // Null for a game started from NewMenu's scenes.
    [System.NonSerialized]
    public Settings settings;
    // Spawns bits capsules (objects tagged "Coin") in the arena during a round.
    public GameObject bitsFactory;
    // The base values NewMenu stores in PlayerPrefs (NewMenu.InitializeBaseValues); the app has no
    // such menu.
    public float baseMaximumSpeed = 55.5f;
    public float baseAcceleration = 3.8f;
    public float baseJumpSpeed = 27.2f;

    /// <summary>
    /// The arena, the player's bike with camera, score and controls, the bits factory, the spawning
    /// obstacles and the AI bikes; the moderator is told the arena and the player. The app's rules all
    /// play one human.
    /// </summary>
    public virtual void StartGame(Settings gameSettings)
    {
        settings = gameSettings;
        MakeAllColorsAvailable();
        arena = Instantiate(settings.arenaPrefab, new Vector3(), Quaternion.identity) as GameObject;
        spawnPointsUsed = 0;
        BikeScript.bikeBaseMaximumSpeed = baseMaximumSpeed * settings.speedMultiplier;
        BikeScript.bikeBaseAcceleration = baseAcceleration;
        LoadWallSettings();
        GameModerator moderator = GameModerator.GetInstance();
        moderator.arena = arena.GetComponent(typeof(ArenaDesc)) as ArenaDesc;
        moderator.firstPlayerInfo = new GameModerator.PlayerInfo(SetupSettingsPlayer());
        if (settings.createBitsFactory)
            (Instantiate(bitsFactory, new Vector3(), Quaternion.identity) as GameObject).transform.parent = arena.transform;
        if (settings.isSpawningObstacles)
            foreach (RandomSpawnZone zone in FindObjectsOfType(typeof(RandomSpawnZone)))
                zone.StartCoroutine(zone.GenerateSpawns(settings.numOfSpawningObstacles));
        if (settings.useNewAI)
            BikeEvolver.GenerateWeights(settings.numOfAI);
        for (int i = 0; i < settings.numOfAI; i++)
            SpawnAIBike();
    }

    /// <summary>
    /// Adds player 1's control (any other number adds nothing), as the online game does.
    /// </summary>
    public virtual void AppendPlayerControl(GameObject bike, int controlNumber, bool touchControls, bool twoPlayer)
    {
        if (controlNumber == 1)
        {
            P1Control p1 = bike.AddComponent(typeof(P1Control)) as P1Control;
            p1.draw_iOS_controls = p1.use_guitextures = touchControls;
            p1.two_player = twoPlayer;
            p1.left_arrow = left_arrow;
            p1.right_arrow = right_arrow;
            p1.jump_arrow = jump_arrow;
            p1.pause = pause;
            p1.powerup = powerup;
        }
    }

    private BikeScript SetupSettingsPlayer()
    {
        GameObject playerBike = SpawnSettingsBike(AySingleton<GameMode>.instance.firstPlayer.color);
        BikeScript bikeScript = playerBike.GetComponent(typeof(BikeScript)) as BikeScript;
        minimapCamera1.target = playerBike;
        minimapCamera1.trackTarget = (arena.GetComponent(typeof(ArenaDesc)) as ArenaDesc).minimapTracking;
        GameObject playerCam = Instantiate(playerCamera, playerBike.transform.position, playerBike.transform.rotation) as GameObject;
        CameraScript camScript = playerCam.GetComponent(typeof(CameraScript)) as CameraScript;
        playerCam.transform.Translate(0, playerBike.transform.position.y - 0.84f, 0);
        bikeScript.bikeCam = playerCam.camera;
        camScript.target = playerBike;
        camScript.minimap = minimapCamera1;
        // The game panel's DisplayHUD is the app's HUD, so the camera's own HUD is not drawn.
        camScript.drawHud = false;
        camScript.SetSpeedometerOffset(singlePlayerCameraOffset);
        AySingleton<GameObjectFactory>.instance.BuildScoreManager(bikeScript, camScript);
        // The on-screen controls are the game panel's EZControl, so the keys draw none.
        AppendPlayerControl(playerBike, 1, false, false);
        // One powerup slot per bike owned (a bike is sold with an additional slot), filled from the
        // game mode.
        bikeScript.powerups.InitializePowerups(AySingleton<LSApplication>.instance.purchases.CalculateNumberOfBikePurchased());
        return bikeScript;
    }

    private GameObject SpawnSettingsBike(string color)
    {
        Transform point = NextSpawnPoint();
        BikeScript bikeScript = AySingleton<GameObjectFactory>.instance.BuildBike(color, point.position, point.rotation);
        bikeScript.SetJumpingSpeed(baseJumpSpeed);
        return bikeScript.gameObject;
    }

    private string NextAIColor()
    {
        string color = settings.aiColorPreference.Dequeue();
        // No AI bike takes the player's colour.
        if (color == AySingleton<GameMode>.instance.firstPlayer.color)
            color = settings.aiColorPreference.Dequeue();
        return color;
    }
}
