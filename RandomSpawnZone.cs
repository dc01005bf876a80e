/*
 * Places random pickup markers in a rectangle and reveals one per interval, keeping networked
 * peers in step. GenerateSpawns, run on the server or offline, sizes spawnList and fills it with
 * random prefabs at random spots and turns, and it sends the same calls as buffered RPCs so
 * clients build the same list. Update then counts down spawnTime and, when it runs out, finds a
 * spot clear of every DoNotSpawnOnThis blocker and reveals the next marker with SpawnHere, again
 * mirrored to clients. Clients skip both steps and follow the RPCs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class RandomSpawnZone : MonoBehaviour
{
    /// <summary>
    /// Seconds between reveals; 20 by default.
    /// </summary>
    public float spawnTime;
    public Rect spawnArea;
    /// <summary>
    /// Countdown to the next reveal; it stays at or below zero after a failed spot check, so the
    /// check repeats every frame.
    /// </summary>
    public float timeToNextSpawn;
    /// <summary>
    /// Number of spots CanSpawn checks before giving up; with 5 it checks the first spot and four
    /// random ones.
    /// </summary>
    public int maxSpawnTries;
    public RandomSpawn[] spawns;
    /// <summary>
    /// Markers made by Generate, revealed in index order.
    /// </summary>
    public RandomSpawn[] spawnList;
    
    /// <summary>
    /// Index of the next marker to reveal; reveals stop when it reaches spawnList.Length.
    /// </summary>
    private int currentSpawn;
    private Vector3 nextSpawnSpot;
    
    public RandomSpawnZone()
    {
        spawnTime = 20f;
        maxSpawnTries = 5;
    }
    
    public virtual void Start()
    {
        timeToNextSpawn = spawnTime;
    }
    
    public virtual IEnumerator GenerateSpawns(int numObjects)
    {
        if (spawns.Length == 0)
        {
            yield break;
        }
        if (Network.peerType == NetworkPeerType.Client)
        {
            yield break;
        }
        SetNumberOfSpawns(numObjects);
        if (Network.isServer)
        {
            // The buffered RPC needs an assigned view ID, so the server waits for one frame by
            // frame.
            while (networkView.viewID == NetworkViewID.unassigned)
            {
                yield return null;
            }
            networkView.RPC("SetNumberOfSpawns", RPCMode.OthersBuffered, new object[]
            {
                numObjects
            });
        }
        int i = 0;
        while (i < numObjects)
        {
            int prefabIndex = UnityEngine.Random.Range(0, spawns.Length);
            Vector3 spot = RandomSpot();
            Quaternion rotation = RandomRotation();
            // The server sends the same index, prefab, spot and rotation so that every peer makes
            // the same marker.
            Generate(i, prefabIndex, spot, rotation);
            if (Network.isServer)
            {
                networkView.RPC("Generate", RPCMode.OthersBuffered, new object[]
                {
                    i,
                    prefabIndex,
                    spot,
                    rotation
                });
            }
            Debug.Log(RuntimeServices.op_Addition("Will spawn at ", spawnList[i].transform.position));
            i++;
        }
    }
    
    [RPC]
    public virtual void SetNumberOfSpawns(int numObjects)
    {
        // A negative count is ignored; zero makes an empty list.
        if (numObjects < 0)
        {
            return;
        }
        spawnList = new RandomSpawn[numObjects];
    }
    
    [RPC]
    public virtual void Generate(int spawnListIndex, int spawnsIndex, Vector3 position, Quaternion rotation)
    {
        // Indices arriving by RPC are checked, and a call with out-of-range indices does nothing.
        if (spawnList == null || spawns == null
            || spawnListIndex < 0 || spawnListIndex >= spawnList.Length
            || spawnsIndex < 0 || spawnsIndex >= spawns.Length)
        {
            return;
        }
        spawnList[spawnListIndex] = UnityEngine.Object.Instantiate(spawns[spawnsIndex], position, rotation) as RandomSpawn;
    }
    
    public virtual void Update()
    {
        if (Network.peerType == NetworkPeerType.Client)
        {
            return;
        }
        timeToNextSpawn -= Time.deltaTime;
        if (!RuntimeServices.EqualityOperator (spawnList, null) && currentSpawn != spawnList.Length && timeToNextSpawn <= 0)
        {
            // CanSpawn may move the spot and writes the final one to nextSpawnSpot, which
            // SpawnHere then receives.
            DoNotSpawnOnThis[] blockers = UnityEngine.Object.FindObjectsOfType(typeof(DoNotSpawnOnThis)) as DoNotSpawnOnThis[];
            nextSpawnSpot = spawnList[currentSpawn].transform.position;
            if (CanSpawn(nextSpawnSpot, spawnList[currentSpawn].radius, blockers, maxSpawnTries))
            {
                SpawnHere(currentSpawn, nextSpawnSpot);
                if (Network.peerType == NetworkPeerType.Server)
                {
                    networkView.RPC("SpawnHere", RPCMode.OthersBuffered, new object[]
                    {
                        currentSpawn,
                        nextSpawnSpot
                    });
                }
                timeToNextSpawn = spawnTime;
                currentSpawn++;
            }
        }
        else if (RuntimeServices.op_Equality(spawnList, null) && timeToNextSpawn <= 0)
        {
            Debug.LogWarning("Spawn list not generated");
        }
    }

    [RPC]
    public virtual void SpawnHere(int index, Vector3 position)
    {
        if (spawnList == null || index < 0 || index >= spawnList.Length || spawnList[index] == null)
        {
            return;
        }
        spawnList[index].transform.position = position;
        Debug.Log(RuntimeServices.op_Addition("Spawning at ", position));
        spawnList[index].Spawn();
    }

    /// <summary>
    /// Picks x across the rectangle's width and z across its height, with y fixed at 0; a spot
    /// exactly matching an existing marker is drawn again.
    /// </summary>
    private Vector3 RandomSpot() {
        var spot = new Vector3 (
            UnityEngine.Random.Range(spawnArea.x, spawnArea.x + spawnArea.width), 
            0, 
            UnityEngine.Random.Range(spawnArea.y, spawnArea.y + spawnArea.height)
        );

        foreach (RandomSpawn spawn in spawnList)
            if (spawn && spot == spawn.transform.position)
                return RandomSpot ();
        return spot;
    }
    
    private Quaternion RandomRotation()
    {
        // The int Range excludes 4, so turns are 90, 180 or 270 degrees.
        return Quaternion.Euler(0, UnityEngine.Random.Range(1, 4) * 90f, 0);
    }
    
    /// <summary>
    /// Recursion draws a new spot after each refusal and decrements triesLeft. With no blockers any
    /// spot passes at once; with blockers, reaching zero tries fails.
    /// </summary>
    private bool CanSpawn(Vector3 position, float radius, DoNotSpawnOnThis[] blockers, int triesLeft)
    {
        Debug.Log(RuntimeServices.op_Addition("Trying to spawn at ", position));

        if(triesLeft == 0 && blockers.Length > 0){
            return false;
        }
        foreach (DoNotSpawnOnThis blocker in blockers) {
            if (!blocker.CanSpawnHere(position, radius)) {
                return CanSpawn (RandomSpot (), radius, blockers, triesLeft - 1);
            }
        }

        nextSpawnSpot = position;
        return true;
    }
}
