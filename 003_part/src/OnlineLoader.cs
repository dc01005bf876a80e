using System;
using UnityEngine;

/// <summary>
/// Host-side online setup: sets the AI count, starts the game, then spawns one networked bike per
/// client and one for the host, each bike with its own allocated view ID.
/// </summary>
[Serializable]
public class OnlineLoader : Loader
{
	public void Initiate()
	{
		Debug.Log("online loader awake");
		
		int numOfConnections = Network.connections.Length;
		
		if (Network.isServer)
		{
			// The AI count is written before StartGame, which reads the "AIs" pref.
			PlayerPrefs.SetInt ("AIs", CalculateNumOfAIs(numOfConnections));
		}
		
		StartGame ();

		if (Network.isServer) {
			// AllBuffered lets clients that join later also receive the powerup factory and
			// spawner view IDs.
			networkView.RPC("SetNetworkViewIDs", RPCMode.AllBuffered, 
				Network.AllocateViewID(),
				Network.AllocateViewID());
		}
		
		// Network version of assigning networkViewIds for each player
		int i = 0;
		
		OnlineHelper helper = (OnlineHelper)GameObject.Find ("Online Helper").GetComponent(typeof(OnlineHelper));
		
		// Only the host spawns bikes; clients build theirs through the buffered CreateRemoteBike
		// calls.
		while(Network.isServer && (numOfConnections > i))
		{
			GameObject bike = null;
			NetworkPlayerInfo playerInfo = helper.GetPlayerInfo(Network.connections[i]);
			
			if(playerInfo != null)
			{
				bike = SpawnPlayerBike(playerInfo.bikeColor, playerInfo.playerName);
			}
			else 
			{
				bike = SpawnBike ();
			}
			
			NetworkViewID bikeViewId = ((NetworkView)bike.GetComponent(typeof(NetworkView))).viewID;
			
			//Tell the new client about this player
			networkView.RPC("InitializeNetworkPlayer", Network.connections[i], bikeViewId);
			
			bike.AddComponent(typeof(NetworkBikeMarker));
			
			i++;
		}
		
		if (Network.isServer)
		{
			GameObject serverBike = null;
			NetworkPlayerInfo serverPlayerInfo = ((OnlineHelper)GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper))).GetPlayerInfo(Network.player);
			
			if(serverPlayerInfo != null)
			{
				serverBike = SpawnPlayerBike(serverPlayerInfo.bikeColor, serverPlayerInfo.playerName);
			}
			else 
			{
				serverBike = SpawnBike ();
			}
			
			NetworkViewID serverBikeViewId = ((NetworkView)serverBike.GetComponent(typeof(NetworkView))).viewID;
			
			// The host runs the setup directly for its own bike instead of sending it an RPC.
			InitializeNetworkPlayer(serverBikeViewId);
			
			serverBike.AddComponent(typeof(NetworkBikeMarker));
		}
	}

	[RPC]
	public void InitializeNetworkPlayer(NetworkViewID viewId)
	{
		Debug.Log("Initializing Network Player");
		
		// Assumes the view was already registered by CreateLocalBike; with an unknown ID the
		// lookup fails.
		GameObject bike = NetworkView.Find(viewId).observed.gameObject;
		
		Debug.Log("Found bike? " + (bike != null));

		BikeScript bikeScript = bike.GetComponent<BikeScript>();
		
		// If this is the previously made NOCAM, destroy it and replace it with a CAM
		// Not perfect but will work
		GameObject camera = (GameObject)Instantiate(this.playerCamera, bike.transform.position, bike.transform.rotation);
		CameraScript cameraScript = camera.GetComponent(typeof(CameraScript)) as CameraScript;
		// Shifts the camera by the bike height minus 0.84; for a bike at y = 1.0 that is a move of
		// 0.16 up.
		camera.transform.Translate(new Vector3(0.0f, bike.transform.position.y - 0.84f, 0.0f));
		
		bikeScript.bikeCam = camera.camera;
		cameraScript.target = bike;
		
		this.minimapCamera1.target = bike;
		this.minimapCamera1.trackTarget = ((ArenaDesc)this.arena.GetComponent(typeof(ArenaDesc))).minimapTracking;
		// The placeholder camera is removed only once a real player camera exists.
		Destroy(this.noPlayerCameraInstance);
		
		AySingleton<GameObjectFactory>.instance.BuildScoreManager(bikeScript, cameraScript);
		
		bool playerHasAcceleration = true;
		
		// Slot 1 gets no acceleration; slot 2 gets acceleration, so the same bike is steered from
		// two control sets.
		this.AppendPlayerControl(bike, 1, false, false);
		this.AppendPlayerControl(bike, 2, playerHasAcceleration, false);
	}
	
	/// <summary>
	/// Bike without player info. On a client this returns null and nothing is spawned.
	/// </summary>
	protected override GameObject SpawnBike()
	{
		GameObject bike = null;
		
		if (Network.isServer)
		{
			Transform playerTransform = this.NextSpawnPoint();
			string name = this.NextName();
			
			// An empty player name marks a bike with no player info.
			string playerName = String.Empty;

			NetworkViewID viewId = Network.AllocateViewID();

			// Spawn the bike locally
			bike = CreateLocalBike(playerTransform.position, playerTransform.rotation, name, name, playerName, viewId);
			// Make all remote players spawn the bike locally
			networkView.RPC("CreateRemoteBike",
				RPCMode.OthersBuffered,
				playerTransform.position,
				playerTransform.rotation,
				name,
				name,
				playerName,
				viewId);
		}
		
		return bike;
	}
	
	//For selecting bike types
	protected GameObject SpawnPlayerBike(string bikeColor, string playerName)
	{
		Transform playerTransform = this.NextSpawnPoint();
		string layerName = this.NextName();

		NetworkViewID viewId = Network.AllocateViewID();
		
		// Spawn the bike locally
		GameObject bike = CreateLocalBike(playerTransform.position, playerTransform.rotation, bikeColor, layerName, playerName, viewId);
		// Make all players spawn the bike locally
		networkView.RPC("CreateRemoteBike",
		                RPCMode.OthersBuffered,
		                playerTransform.position,
		                playerTransform.rotation,
		                bikeColor,
		                layerName,
		                playerName,
		                viewId);
		
		return bike;
		
	}

	public GameObject CreateLocalBike(Vector3 location, Quaternion rotation, string bikeColor, string layerName, string playerName, NetworkViewID viewId)
	{
		BikeScript bikeScript = AySingleton<GameObjectFactory>.instance.BuildBike(bikeColor, location, rotation);
		GameObject bikeGameObject = bikeScript.gameObject;
		NetworkView networkView = bikeGameObject.GetComponent<NetworkView>();
		// The view ID must match on every machine so later RPCs and NetworkView.Find reach the
		// same bike.
		networkView.viewID = viewId;

		Debug.Log ("view-id: " + networkView.viewID);

		bikeScript.layerName = layerName;
		bikeScript.playerName = playerName;

		return bikeGameObject;
	}

	//the RPC call interface
	[RPC]
	public void CreateRemoteBike(Vector3 location, Quaternion rotation, string bikeColor, string layerName, string playerName, NetworkViewID viewId)
	{
		CreateLocalBike(location, rotation, bikeColor, layerName, playerName, viewId);
	}
	
	[RPC]
	public void SetNetworkViewIDs(NetworkViewID powerupID, NetworkViewID randomStructID)
	{
		GameObject.Find("PowerupFactory").networkView.viewID = powerupID;
		GameObject.Find("RandomSpawner").networkView.viewID = randomStructID;
	}

	public override void Update()
	{
	}
	
	[RPC]
	public void SetModeratorViewID(NetworkViewID moderatorId)
	{
		GameObject.Find ("Moderator").networkView.viewID = moderatorId;
	}

	/// <summary>
	/// With AI on, the lobby is filled to maxPlayers counting the host; without AI, one AI is added
	/// only when no client is connected. Example: maxPlayers 4 with 1 connection gives 2.
	/// </summary>
	private int CalculateNumOfAIs(int numOfConnections)
	{
		int neededPlayers = 0;

		if(PlayerPrefs.GetInt ("AIToggled") != 0)
		{
			neededPlayers = OnlineHelper.maxPlayers - 1 - numOfConnections;
		}
		else
		{
			neededPlayers = 1 - numOfConnections;
		}
		
		// Don't want any negatives
		return Mathf.Max (neededPlayers, 0);
	}
}
