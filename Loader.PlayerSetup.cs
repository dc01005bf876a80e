using UnityEngine;

/// <summary>
/// The loader's two-player setup and the bike-building members OnlineLoader overrides.
/// </summary>
public partial class Loader
{
    /// <summary>
    /// Split screen on one landscape device between two players facing each other: the first
    /// player's bike is seen upside down in the top half with the top controls, the second's in the
    /// bottom half. Each gets controls, minimap, follow camera, score display and jump speed.
    /// </summary>
    private void SetupTwoPlayer()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        GameObject firstBike = SpawnBike();
        GameObject secondBike = SpawnBike();
        P1Control p1 = firstBike.AddComponent(typeof(P1Control)) as P1Control;
        P2Control p2 = secondBike.AddComponent(typeof(P2Control)) as P2Control;
        p1.is_on_top = true;
        p1.two_player = true;
        p2.two_player = true;
        p1.left_arrow = p2.left_arrow = left_arrow;
        p1.right_arrow = p2.right_arrow = right_arrow;
        p1.jump_arrow = p2.jump_arrow = jump_arrow;
        p1.pause = p2.pause = pause;
        p1.powerup = p2.powerup = powerup;
        p1.guiSkin = p2.guiSkin = skin;
        SetupHalfScreen(firstBike, minimapCamera1, true, PlayerPrefs.GetInt("FirstPlayerJump"));
        SetupHalfScreen(secondBike, minimapCamera2, false, PlayerPrefs.GetInt("SecondPlayerJump"));
    }

    private void SetupHalfScreen(GameObject playerBike, MiniMapCamera minimap, bool top, int jumpLevel)
    {
        BikeScript bikeScript = playerBike.GetComponent(typeof(BikeScript)) as BikeScript;
        minimap.target = playerBike;
        minimap.trackTarget = (arena.GetComponent(typeof(ArenaDesc)) as ArenaDesc).minimapTracking;
        minimap.twoPlayer = true;
        minimap.top = top;
        GameObject playerCam = Instantiate(playerCamera, playerBike.transform.position, playerBike.transform.rotation) as GameObject;
        CameraScript camScript = playerCam.GetComponent(typeof(CameraScript)) as CameraScript;
        playerCam.transform.Translate(0, playerBike.transform.position.y - 0.84f, 0);
        // Pixel rects are measured from the bottom of the screen.
        playerCam.camera.pixelRect = new Rect(0, top ? Screen.height / 2 : 0, Screen.width, Screen.height / 2);
        camScript.isTwoPlayer = true;
        camScript.isUpsideDown = top;
        bikeScript.bikeCam = playerCam.camera;
        camScript.target = playerBike;
        camScript.minimap = minimap;
        GameObject scores = Instantiate(scoreManager, new Vector3(), Quaternion.identity) as GameObject;
        (scores.GetComponent(typeof(ScoreManager)) as ScoreManager).target = bikeScript;
        camScript.scoreManager = scores.GetComponent(typeof(ScoreManager)) as ScoreManager;
        camScript.SetSpeedometerOffset(twoPlayerCameraOffset);
        bikeScript.SetJumpingSpeed((int) GetJumpSpeed(jumpLevel));
    }

    /// <summary>
    /// Sets up the camera and controls of the player whose bike has this network view; an offline
    /// game has no network players, its humans are set up by StartGame.
    /// </summary>
    public virtual void InitializeNetworkPlayer(NetworkViewID viewId)
    {
    }

    /// <summary>
    /// The network bikes: only OnlineLoader spawns them, an offline game spawns its bikes with SpawnBike.
    /// </summary>
    protected virtual GameObject SpawnPlayerBike(string bikeColor, string playerName)
    {
        return null;
    }

    public virtual GameObject CreateLocalBike(Vector3 location, Quaternion rotation, string bikeColor, string layerName, string playerName, NetworkViewID viewId)
    {
        return null;
    }

    public virtual void CreateRemoteBike(Vector3 location, Quaternion rotation, string bikeColor, string layerName, string playerName, NetworkViewID viewId)
    {
    }

    /// <summary>
    /// Numbers the network views of the moderator, powerup factory and random spawner; an offline
    /// game has none to number.
    /// </summary>
    public virtual void SetNetworkViewIDs(NetworkViewID moderatorId, NetworkViewID powerupID, NetworkViewID randomStructID)
    {
    }
}
