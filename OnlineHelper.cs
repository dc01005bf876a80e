/*
 * Keeps one persistent object that runs the network session: it hosts or joins, sends each
 * player's name, bike color and jump setting to the server, and moves every peer between lobby and
 * arena through RPCs. The first instance registers itself in a static field and survives scene
 * loads, and later copies destroy themselves. The server fills PlayerInfo through SetPlayerInfo,
 * both from the host's own Host call and from each client's RPC, and OnlineLoader reads it back
 * when it spawns bikes. During a level change the network message queue is paused until loading
 * ends.
 */
using UnityEngine;
using System.Collections;
using System;

/***********************
 * Class: OnlineHelper
 * Description: This is a singleton which manages the networking code associated with really neat games.
 */

[System.Serializable]
public class OnlineHelper : MonoBehaviour {

  [NonSerialized] private static OnlineHelper instance = null;
  [NonSerialized] public static int listenPort = 7777;
  /// <summary>
  /// The count includes the host, so Host accepts maxPlayers - 1 connections, which is three with
  /// the default of four.
  /// </summary>
  [NonSerialized] public static int maxPlayers = 4;
  
  /* A mapping from NetworkingPlayers to names their bikes should have */
  public Hashtable PlayerInfo = new Hashtable();

  public static OnlineHelper GetInstance(){
    return OnlineHelper.instance;
  }

  public virtual void Awake(){
    DontDestroyOnLoad(this);
    // Group 31 holds this view's buffered level loads, so Reload can clear exactly those without
    // touching group 0.
    networkView.group = 31;
    
    // DontDestroyOnLoad above also runs on duplicates, but they are destroyed here, so a scene
    // that brings its own helper does not end up with two.
    if(OnlineHelper.instance == null)
      OnlineHelper.instance = this;
    else
      Destroy(gameObject);
  }

  public virtual void OnDestroy(){
    if(OnlineHelper.instance == this)
      OnlineHelper.instance = null;
  }
  
  /// <summary>
  /// Dropping the player's buffered RPCs means later joiners are not replayed calls from a peer
  /// that has left.
  /// </summary>
  public virtual void OnPlayerDisconnected(NetworkPlayer player){
    PlayerInfo.Remove(player);
    Debug.Log("Number of connections left: " + Network.connections.Length);
    Network.RemoveRPCs(player);
  }

  public virtual void OnConnectedToServer(){
    Debug.Log("Connected to server");
    // Client side: the server hears this peer's settings only once the connection is up, and
    // stores them under the sender's NetworkPlayer.
    networkView.RPC("SetPlayerInfo", RPCMode.Server, 
Network.player, 
PlayerPrefs.GetString("PlayerName"), 
PlayerPrefs.GetString("FirstPlayerColor"), 
PlayerPrefs.GetInt("FirstPlayerJump"));
  }
  
  public virtual void OnDisconnectedFromServer(NetworkDisconnection info){
    if(Network.isServer)
      Debug.Log("Number of connections left: " + Network.connections.Length);
    else{
      if(info == NetworkDisconnection.LostConnection)
        Debug.Log("Lost connection to server");
      else
        Debug.Log("Server closed connection");
      // Only clients return to the menu. The helper's object goes too (its network view would
      // shadow the menu's new helper), and the next Awake can register a fresh instance.
      Application.LoadLevel(Constants.OnlineMenu);
      Destroy(gameObject);
    }
  }
    
  public virtual void Host(){
    PlayerPrefs.SetInt("Humans", 0);
    // AIToggled 1 makes OnlineLoader fill the empty slots with bots.
    PlayerPrefs.SetInt("AIToggled", 1);
    PlayerPrefs.SetInt("DeathMatch", 0);
    // NAT is used when the machine has no public address.
    Network.InitializeServer(maxPlayers - 1, listenPort,
                               !Network.HavePublicAddress());
    MasterServer.RegisterHost(Constants.OnlineGameTypeName, 
                              PlayerPrefs.GetString("GameName"));
    Debug.Log("Server up");
    // The host gets no OnConnectedToServer of its own, so it stores its settings by a direct call.
    SetPlayerInfo(Network.player,
                  PlayerPrefs.GetString("PlayerName"),
                  PlayerPrefs.GetString("FirstPlayerColor"),
                  PlayerPrefs.GetInt("FirstPlayerJump"));
  }  
  
  public virtual void Join(HostData host){
    PlayerPrefs.SetInt("Humans", 0);
    PlayerPrefs.SetInt("AIs", 0);
    PlayerPrefs.SetInt("DeathMatch", 0);
    // Master-server hosts are reached by GUID with NAT punchthrough; the overload below connects
    // straight to a saved IP on the fixed port.
    host.useNat = true;
    Network.Connect(host.guid);
  }
  
  public virtual void Join(){
    PlayerPrefs.SetInt("Humans", 0);
    PlayerPrefs.SetInt("AIs", 0);
    PlayerPrefs.SetInt("DeathMatch", 0);
    Network.Connect(PlayerPrefs.GetString("RemoteIP"), listenPort);
  }
  
  public virtual void DisconnectFromNetworkGame(){
    if(Network.isServer)
      UnHost();
    else
      UnJoin();
  }
  
  private void UnHost(){
    Network.Disconnect();
    MasterServer.UnregisterHost();
  }
  
  private void UnJoin(){
   // On a client the only connection is the server; true sends a disconnection notice before
   // closing.
   Network.CloseConnection(Network.connections[0], true);
  }
    
  public virtual void Reload(){
    // AllBuffered makes peers that connect later load the arena too; the earlier buffered loads
    // in this view's group go first, so they load it once.
    if(Network.isServer){
      Network.RemoveRPCsInGroup(31);
      networkView.RPC("LoadLevel", RPCMode.AllBuffered, 
PlayerPrefs.GetInt("LastArena"));
    }
  }
  
  [RPC]
  public virtual IEnumerator LoadLevel(int arenaIndex){
    // Pausing holds incoming RPCs until the new scene's objects exist, and the server drops group
    // 0's buffered calls from the old level.
    Network.isMessageQueueRunning = false;
    if(Network.isServer)
      Network.RemoveRPCsInGroup(0);
    
    PlayerPrefs.SetInt("LastArena", arenaIndex);
    Application.LoadLevel(Constants.OnlineScene);
    while (Application.isLoadingLevel)
      yield return null;
    Network.isMessageQueueRunning = true;
  }
 
 [RPC]
  public virtual IEnumerator JoinLobby(){
    if(Application.loadedLevel == Constants.OnlineLobby){
      yield break;
    }
    
    Network.isMessageQueueRunning = false;
    if(Network.isServer)
      Network.RemoveRPCsInGroup(0);
    
    Application.LoadLevel(Constants.OnlineLobby);
    while (Application.isLoadingLevel)
      yield return null;
    Network.isMessageQueueRunning = true;
  }

  [RPC]
  public virtual void SetPlayerInfo(NetworkPlayer player, 
                            string playerName, 
                            string bikeColor,
                            int jumpSpeed){
    NetworkPlayerInfo info = new NetworkPlayerInfo();
    info.playerName = playerName;
    info.bikeColor = bikeColor;
    info.jumpSpeed = jumpSpeed;
    info.unityPlayer = player;
    // Hashtable.Add throws on a duplicate key, so a player who sends settings again has the old
    // entry replaced.
    PlayerInfo.Remove(player);
    PlayerInfo.Add(player, info);
    if(Application.loadedLevel == Constants.OnlineLobby){
      OnlineLobby lobby = (OnlineLobby) GameObject.Find("Main Camera").GetComponent(typeof(OnlineLobby)); 
      
      lobby.AssignPlayer(info);
    }
  }

  public virtual NetworkPlayerInfo GetPlayerInfo(NetworkPlayer player){
    // For a player who never sent settings this returns null, and OnlineLoader then spawns a plain
    // bike.
    return (NetworkPlayerInfo) PlayerInfo[player];
  }
  
}
