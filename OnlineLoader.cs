/*
 * Builds a networked match when the online scene loads. On the server, Awake sets the bot count,
 * starts the game, hands out shared view IDs for the moderator, powerup factory and random
 * spawner, and then spawns one bike for each connected client followed by its own. Each bike is
 * made locally and repeated on the other peers by a buffered CreateRemoteBike that carries the
 * same view ID, so every copy answers to one network view. The server sends each client, by a
 * targeted RPC, the ID of its bike, and InitializeNetworkPlayer on that peer attaches the camera,
 * minimap, score display and controls.
 */
using UnityEngine;

[System.Serializable]
public partial class OnlineLoader : Loader {

  public OnlineLoader(){}
  
  public override void Awake () {
    int extraPlayers = Network.connections.Length;
    if(Network.isServer){
      // Example: with AIToggled 0, a lone host gets one bot and any client replaces it; otherwise,
      // with four slots and two clients, 4 - 1 - 2 = 1 bot is added.
      int numBots;
      if(PlayerPrefs.GetInt("AIToggled") == 0)
        numBots = Mathf.Max(1 - extraPlayers, 0);
      else
        numBots = Mathf.Max(OnlineHelper.maxPlayers - 1 - extraPlayers,0);
      PlayerPrefs.SetInt("AIs",numBots);
    }
    this.StartGame();
    
    //Create all of the network player objects
    if(Network.isServer)
      networkView.RPC("SetNetworkViewIDs", RPCMode.AllBuffered, 
                       Network.AllocateViewID(),
                       Network.AllocateViewID(),
                       Network.AllocateViewID());
    
    
    // Having isServer in the condition makes clients skip the loop; client bikes are spawned in
    // connection order, before the host's own.
    for(int i = 0; Network.isServer && i < extraPlayers; i++){
      GameObject currentPlayer = null;
      OnlineHelper helper = (OnlineHelper) GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper));
      NetworkPlayerInfo playerInfo = helper.GetPlayerInfo(Network.connections[i]);
      // A client whose settings never arrived gets a bike named from NextName with no player name.
      if(playerInfo != null)
        currentPlayer = SpawnPlayerBike(playerInfo.bikeColor, playerInfo.playerName);
      else
        currentPlayer = SpawnBike();
      NetworkViewID viewId = ((NetworkView)currentPlayer.GetComponent(typeof(NetworkView))).viewID;
      // Sent only to that connection, so only the owning client wires its camera and controls to
      // this bike.
      networkView.RPC("InitializeNetworkPlayer", Network.connections[i], viewId);
      currentPlayer.AddComponent(typeof(NetworkBikeMarker));
    }
    
    if(Network.isServer){
      GameObject player1 = null;
      OnlineHelper helper = (OnlineHelper) GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper));
      NetworkPlayerInfo playerInfo = helper.GetPlayerInfo(Network.player);
      if(playerInfo != null)
        player1 = SpawnPlayerBike(playerInfo.bikeColor, playerInfo.playerName);
      else
        player1 = SpawnBike();
      NetworkViewID viewId = ((NetworkView)player1.GetComponent(typeof(NetworkView))).viewID;
      // The host sets up its own bike by a direct call instead of an RPC.
      InitializeNetworkPlayer(viewId);
      player1.AddComponent(typeof(NetworkBikeMarker));
    }    
  }
  
  
  /* This RPC will be called by the server to all the clients in disparate 
   * but highly controlled locations to all of the objects so the network
   * input can go through in a single location */
  [RPC]
  public override void InitializeNetworkPlayer(NetworkViewID viewId){
    Debug.Log("Initializing Network Player");
    // The view's observed component sits on the bike, so its GameObject receives the player setup.
    GameObject currentPlayer = NetworkView.Find(viewId).observed.gameObject;
    Debug.Log("Found bike? " + (currentPlayer != null));
    GameObject cam = (GameObject) Instantiate(playerCamera, 
                                              currentPlayer.transform.position, 
                                              currentPlayer.transform.rotation);
    CameraScript camScript = (CameraScript) cam.GetComponent(typeof(CameraScript));
    // Translate works in the camera's own space: for a bike at height 2 the camera moves up 1.16,
    // to about 3.16 if it is unrotated.
    cam.transform.Translate(0,(currentPlayer.transform.position.y - 0.84f), 0);
    BikeScript playerBike = (BikeScript) currentPlayer.GetComponent(typeof(BikeScript));
    playerBike.bikeCam = cam.camera;
    camScript.target = currentPlayer;
    minimapCamera1.target = currentPlayer;
    minimapCamera1.trackTarget = ((ArenaDesc)arena.GetComponent(typeof(ArenaDesc))).minimapTracking;
    camScript.minimap = minimapCamera1;
    Destroy(noPlayerCameraInstance); //Allow the special camera to track the
                                     //objects on its own.

    cam.AddComponent(typeof(AudioListener));
    // Each peer gets its own score display, bound to its own bike.
    GameObject scoreManagerClone =
      (GameObject) Instantiate(scoreManager, new Vector3(0,0,0),
                                        Quaternion.identity);
    ((ScoreManager)scoreManagerClone.GetComponent(typeof(ScoreManager))).target = (BikeScript) currentPlayer.GetComponent(typeof(BikeScript));
    camScript.scoreManager = (ScoreManager)scoreManagerClone.GetComponent(typeof(ScoreManager)); 
    
    camScript.SetSpeedometerOffset(singlePlayerCameraOffset);
    
    // With this fixed to true, the bike gets player 1 controls without touch graphics and player 2
    // controls with them, both on the same object.
    bool touchControls = true;
    Debug.Log("touch controls?: " + touchControls.ToString()); 
    AppendPlayerControl(currentPlayer, 1, false);
    AppendPlayerControl(currentPlayer, 2, touchControls);  
  }
  
    /// <summary>
    /// Clients get null, and only the server allocates IDs. The NextName value serves as both color
    /// and layer, and the player name stays empty.
    /// </summary>
    protected override GameObject SpawnBike(){
    if(!Network.isServer)
      return null;
    Transform spawnPoint = NextSpawnPoint();
    string bikeName = NextName();
    string playerName = string.Empty;
    NetworkViewID viewId = Network.AllocateViewID();
    
    GameObject clone = CreateLocalBike(spawnPoint.position,
                                 spawnPoint.rotation,
                                 bikeName,
                                 bikeName,
                                 playerName,
                                 viewId);
    
    // OthersBuffered repeats the creation on every other peer, including peers that join later,
    // with the same view ID so the copies stay in sync.
    networkView.RPC("CreateRemoteBike", RPCMode.OthersBuffered,
                    spawnPoint.position,
                    spawnPoint.rotation,
                    bikeName,
                    bikeName,
                    playerName,
                    viewId);
    
    return clone;
    }
  
  /// <summary>
  /// Awake calls this only on the server. Unlike SpawnBike, it keeps the chosen color and the
  /// NextName layer separate.
  /// </summary>
  protected override GameObject SpawnPlayerBike(string bikeColor, string playerName){
    Transform spawnPoint = NextSpawnPoint();
    string layerName = NextName();
    NetworkViewID viewId = Network.AllocateViewID();

    GameObject clone = CreateLocalBike(spawnPoint.position,
                                 spawnPoint.rotation,
                                 bikeColor,
                                 layerName,
                                 playerName,
                                 viewId);
    
    networkView.RPC("CreateRemoteBike", RPCMode.OthersBuffered,
                    spawnPoint.position,
                    spawnPoint.rotation,
                    bikeColor,
                    layerName,
                    playerName,
                    viewId);
    
    return clone;
  }
  
  
  public override GameObject CreateLocalBike(Vector3 location, 
                                             Quaternion rotation,
                                             string bikeColor, 
                                             string layerName, 
                                             string playerName,
                                             NetworkViewID viewId){
    // Assigning the given view ID is what ties this copy to the ones on the other peers.
    GameObject clone = (GameObject)
      Instantiate(bike, location, rotation);
    ((NetworkView) clone.GetComponent("NetworkView")).viewID = viewId;
    BikeScript bikeInfo = (BikeScript)clone.GetComponent("BikeScript");
    bikeInfo.bikeName = bikeColor;
    bikeInfo.layerName = layerName;
    bikeInfo.playerName = playerName;
    Transform model = clone.transform.Find(
      "Light_Wheel_Main_Body_GEO");
    // The color name is the key for the color map and both texture maps.
    model.renderer.material.color = (Color) GameModerator.colorMap[bikeColor];
    model.renderer.material.SetTexture("_MainTex", textureMap[bikeColor] as Texture);
    model.renderer.material.SetTexture("_Illum", luminousTextureMap[bikeColor] as Texture);
    return clone;
  }
  
  [RPC]
  public override void CreateRemoteBike(Vector3 location, 
                                        Quaternion rotation, 
                                        string bikeColor, 
                                        string layerName,
                                        string playerName,
                                        NetworkViewID viewId){
    // Runs on remote peers from the buffered RPC and builds the same bike without replicating it
    // any further.
    CreateLocalBike(location, rotation, bikeColor, layerName, playerName, viewId);    
  }
  
  /// <summary>
  /// Being empty, this override keeps the base Loader's Update from running.
  /// </summary>
  public override void Update () {
   
  }
  
  /// <summary>
  /// Every peer, including late joiners through the buffer, gives these three named scene objects
  /// the same server-allocated IDs, so RPCs such as PowerupFactory's SpawnAt reach the matching
  /// object everywhere.
  /// </summary>
  [RPC]
  public override void SetNetworkViewIDs(NetworkViewID moderatorId,
                                NetworkViewID powerupID,
                                NetworkViewID randomStructID){
   (GameObject.Find("Moderator")).networkView.viewID = moderatorId;
   (GameObject.Find("PowerupFactory")).networkView.viewID = powerupID;
   (GameObject.Find("RandomSpawner")).networkView.viewID = randomStructID;
  }
  
  /// <summary>
  /// playerNum 1 adds P1Control and 2 adds P2Control, while any other value adds nothing; GUI
  /// textures are copied only when touch controls are on.
  /// </summary>
  private void AppendPlayerControl(GameObject bikeObject, 
                                   int playerNum, 
                                   bool touchControls){
    if(playerNum == 1){ //Add control script
      P1Control p1control = (P1Control) bikeObject.AddComponent("P1Control");
      p1control.draw_iOS_controls = touchControls;
      p1control.use_guitextures = touchControls;
      if(touchControls){
        p1control.left_arrow = left_arrow;
        p1control.right_arrow = right_arrow;
        p1control.jump_arrow = jump_arrow;
        p1control.pause = pause;
        p1control.powerup = powerup;
      }
      
    } else if(playerNum == 2){
      P2Control p2control =(P2Control) bikeObject.AddComponent("P2Control");

      p2control.draw_iOS_controls = touchControls;
      p2control.use_guitextures = touchControls;
      if(touchControls){
        p2control.left_arrow = left_arrow;
        p2control.right_arrow = right_arrow;
        p2control.jump_arrow = jump_arrow;
        p2control.pause = pause;
        p2control.powerup = powerup;
      }
    }

  }
    
}
