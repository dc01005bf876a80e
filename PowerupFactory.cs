using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class PowerupFactory : MonoBehaviour {
  public GameObject powerupPrefab;
  public float meanSpawnInterval;
  public float varianceSpawnInterval;
  public float arenaSizeX; // x and z sizes used for random placement
  public float arenaSizeZ;
  
  public bool powerupsEnabled;
  public int maxPowerupCount;
  public bool clearOnSpawn;
  public bool spawnOnStart;
  public bool spawnInDeathMatch;
  public PowerupType powerupTypeToClear;

  public Rect[] forbiddenZones;
  
  private ArrayList spawnedPowerups;
  private ArrayList spawnLocations;
  private float timeToNextSpawn;
  // Use this for initialization
  public PowerupFactory(){
    powerupsEnabled = true;
    maxPowerupCount = 3;
  }
  
  public virtual void Start () {
    spawnLocations = new ArrayList();
    spawnedPowerups = new ArrayList();
    timeToNextSpawn = meanSpawnInterval;
    // A saved preference wins only when present, and 1 means enabled.
    if(PlayerPrefs.HasKey("PowerupsEnabled"))
      powerupsEnabled = PlayerPrefs.GetInt("PowerupsEnabled") == 1;
    // The app's factories sit in their arena, which gives the spawn points.
    if(transform.parent != null)
      this.arena = this.transform.parent.GetComponent<ArenaDesc>();
    if(spawnOnStart)
      Spawn();
  }
  
  // Returns true if the given x y coordinates are within a forbidden
  // area on the map. Mainly used for flag zones.
  private bool inForbiddenZone(float x, float y){
    foreach(Rect zone in forbiddenZones){
      if(zone.Contains(new Vector2(x,y))){
        return true;
      }
    }
    return false;
  }
  
  // Spawns a random powerup in a location determined randomly as well
  public virtual void Spawn(){
    // The app's game mode picks the type and the arena the spot.
    if(AySingleton<GameMode>.instance != null){
      SpawnOnArena();
      return;
    }
    Debug.Log("spawn power up");
    timeToNextSpawn = meanSpawnInterval;
    
    // The int cast truncates toward zero, so spots are whole units inside ±size/2. With arenaSizeX
    // 100 and a value of 0.9, x is 40.
    float xloc = (int)(arenaSizeX * (Random.value - 0.5f));
    float zloc = (int)(arenaSizeZ * (Random.value - 0.5f));
    float yloc = 0;
    Vector3 spawnLocation = new Vector3(xloc, yloc, zloc);

    // Draws again until the spot is free and outside every zone. If no such whole-unit spot is
    // left, this never ends.
    while(spawnLocations.Contains(spawnLocation) || 
          inForbiddenZone(xloc, zloc)){
      xloc = (int) (arenaSizeX * (Random.value - 0.5f));
      zloc = (int) (arenaSizeZ * (Random.value - 0.5f));
      spawnLocation = new Vector3(xloc, yloc, zloc);
    }
    
    // Offline games keep the unassigned ID.
    NetworkViewID viewID = NetworkViewID.unassigned;
    if(Network.peerType == NetworkPeerType.Server)
      viewID = Network.AllocateViewID();
    
    SpawnAt((int) xloc, 
            (int) yloc, 
            (int) zloc, 
            viewID);
    
    // Not buffered, so a peer that connects later does not receive powerups spawned before it
    // joined.
    if(Network.peerType == NetworkPeerType.Server)
      networkView.RPC("SpawnAt", RPCMode.Others,
                      (int) xloc, 
                      (int) yloc, 
                      (int) zloc, 
                      viewID);
  }
  
  [RPC]
  public virtual void SpawnAt(int x, int y, int z, NetworkViewID viewID){
    Vector3 location = new Vector3(x, y, z);
    // Clears only the chosen type, and only powerups made by this factory.
    if(clearOnSpawn){
      Powerup[] powerups = (Powerup[]) FindObjectsOfType(typeof(Powerup));
      foreach(Powerup powerup in powerups)
        if(powerup.pType == powerupTypeToClear && powerup.parentFactory == this)
          Destroy(powerup.gameObject);
    }
    Debug.Log("Creating powerup");
    GameObject powerupClone = (GameObject) 
      Instantiate(powerupPrefab);     // Creates the powerup
    // The offset is applied on top of the prefab's own position and rotation.
    powerupClone.transform.Translate(location);                            // Moves to location
    Powerup powerupScript = (Powerup) powerupClone.GetComponent(typeof(Powerup));
    if(powerupScript)
      powerupScript.parentFactory = this;
    spawnLocations.Add(powerupClone.transform.position);       // Updates associated data structurse
    numOfSpawnedPowerups++;
    powerupClone.networkView.viewID = viewID;
    
    // Increment the value of the influence map here.
    InfluenceMap map = (InfluenceMap) FindObjectOfType(typeof(InfluenceMap));
    // The influence map is weighted at the spot's ground x and z.
    map.IncrementWeight(new Vector2(x, z), Constants.PowerupInfluence);

    Debug.Log("Powerup created");
  }
  
  /// <summary>
  /// Called by a powerup just before it destroys itself.
  /// </summary>
  public virtual void Despawn(GameObject powerup){
    spawnedPowerups.Remove(powerup);
    numOfSpawnedPowerups--;
  }
}
