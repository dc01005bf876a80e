/*
 * Spawns powerups. Update counts down to the next spawn on any peer that isn't a client.
 * SpawnOnArena picks an arena point and a type, then mirrors the spawn to other peers by RPC.
 * SpawnAt builds the powerup, records where it lands and counts it. SpawnForTutorial places given
 * types at given points without networking.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class PowerupFactory : MonoBehaviour
{
	public bool noMaximum;

	private int numOfSpawnedPowerups;
	
	private ArenaDesc arena;

    public void SpawnForTutorial(Vector3[] positions, PowerupType[] types)
    {
        NetworkViewID viewID = NetworkViewID.unassigned;
        PowerupType pType = PowerupType.Juggernaut;

        int i = 0;

        foreach(Vector3 pos in positions)
        {
            // Missing types default to Juggernaut, e.g. three positions with one type give that
            // type and then two Juggernauts.
            pType = (i < types.Length) ? types[i] : PowerupType.Juggernaut;
            this.SpawnAt(pos.x, pos.y, pos.z, (int)pType, viewID);

            ++i;
        }
    }
	
	public void Update()
    {
        // Clients skip this and get their powerups from the server's SpawnAt RPC.
        if(Network.peerType != NetworkPeerType.Client)
        {
    		if(this.powerupsEnabled)
    		{
    			this.timeToNextSpawn -= Time.deltaTime;
    		}
    		
    		if(this.timeToNextSpawn <= 0.0f)
    		{
    			if(this.numOfSpawnedPowerups < this.maxPowerupCount || this.noMaximum)
    			{
    				this.Spawn();
    			}
    		}
        }
	}

	public void SpawnOnArena()
	{
		this.timeToNextSpawn = this.meanSpawnInterval;

		Vector3 spawnPos = this.arena.CalculatePowerupSpawnPoint();
		// Height is fixed at 1.5, whatever point the arena returns.
		spawnPos.y = 1.5f;
		
		NetworkViewID viewID = NetworkViewID.unassigned;
		
		// If this is the server, create an ID for this item
		if(Network.peerType == NetworkPeerType.Server)
		{
			viewID = Network.AllocateViewID();
		}
		
		int currentRound = 8;
		PowerupType pType = AySingleton<GameMode>.instance.CalculateNextPowerupType(currentRound);
		SpawnAt(spawnPos.x, spawnPos.y, spawnPos.z, (int)pType, viewID);

		if(Network.peerType == NetworkPeerType.Server)
		{
			// The other peers get the same position, type and ID, so every copy matches.
			networkView.RPC("SpawnAt", RPCMode.Others, 
				spawnPos.x, spawnPos.y, spawnPos.z, (int)pType, viewID);
		}
	}

	//for RPC call interface
	
	[RPC]
	public void SpawnAt(float x, float y, float z, int powerUpType, NetworkViewID viewID)
	{
		Vector3 spawnPos = new Vector3(x, y, z);
		
		// Create a new powerup object
		if(this.noMaximum)
		{
			// With noMaximum, this factory's existing powerups of powerupTypeToClear are removed
			// first, so the new one replaces them.
			foreach (Powerup powerup in FindObjectsOfType(typeof(Powerup)))
			{
				if(powerup.pType == this.powerupTypeToClear && powerup.parentFactory == this) 
				{
					GameObject.Destroy(powerup.gameObject);
				}
			}
		}
		
		PowerupType type = (PowerupType)powerUpType;

		Powerup newPowerup = AySingleton<GameObjectFactory>.instance.BuildPowerup(type, this, viewID);
		
		//Spawn location must be deterministic as well...
		Transform powerupTransform = newPowerup.transform;
		// Translate moves the object in its local space from where BuildPowerup placed it, and the
		// resulting position is recorded.
		powerupTransform.Translate(spawnPos);
		
		this.spawnLocations.Add(powerupTransform.position);
		
		this.numOfSpawnedPowerups++;

		Debug.Log ("Powerup spawn");

	}
}
