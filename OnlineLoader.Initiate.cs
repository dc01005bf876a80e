/*
 * Sets up an online match. The server stores how many AI players are needed, starts the game, and
 * hands out view IDs for the powerup and spawner objects. It then spawns one bike per connected
 * client and one for itself. Each client learns of its bike through the InitializeNetworkPlayer
 * RPC, while the server calls that method directly for its own bike. Clients only run StartGame
 * here and get their IDs from the server's RPCs.
 */
using System;
using UnityEngine;

public partial class OnlineLoader : Loader
{
	public void Initiate()
	{
		Debug.Log("online loader awake");
		
		int numOfConnections = Network.connections.Length;
		
		if (Network.isServer)
		{
			PlayerPrefs.SetInt ("AIs", CalculateNumOfAIs(numOfConnections));
		}
		
		StartGame ();

		if (Network.isServer) {
			// AllBuffered runs this on every peer, the server included, and replays it to clients
			// that connect later.
			networkView.RPC("SetNetworkViewIDs", RPCMode.AllBuffered, 
				Network.AllocateViewID(),
				Network.AllocateViewID());
		}
		
		// Network version of assigning networkViewIds for each player
		int i = 0;
		
		OnlineHelper helper = (OnlineHelper)GameObject.Find ("Online Helper").GetComponent(typeof(OnlineHelper));
		
		while(Network.isServer && (numOfConnections > i))
		{
			GameObject bike = null;
			// A player with no stored info gets a default bike from SpawnBike.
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
			
			InitializeNetworkPlayer(serverBikeViewId);
			
			serverBike.AddComponent(typeof(NetworkBikeMarker));
		}
	}

	[RPC]
	public void SetNetworkViewIDs(NetworkViewID powerupID, NetworkViewID randomStructID)
	{
		GameObject.Find("PowerupFactory").networkView.viewID = powerupID;
		GameObject.Find("RandomSpawner").networkView.viewID = randomStructID;
	}
	
	[RPC]
	public void SetModeratorViewID(NetworkViewID moderatorId)
	{
		GameObject.Find ("Moderator").networkView.viewID = moderatorId;
	}

	/// <summary>
	/// With AIToggled set, fills the places left by maxPlayers after the server and its clients;
	/// otherwise gives 1 minus the connections, e.g. 0 connections gives 1, and 2 gives -1, clamped
	/// to 0.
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
