using UnityEngine;

[System.Serializable]
public class ArenaDesc : MonoBehaviour
{    
	public string arenaName;

	public string arenaDescription;
	
	public float arenaScreenRotation = 45f;
	
	public bool minimapTracking;
	
	// The bits capsules (objects tagged "Coin") the arena holds when it is built.
	public int initialNumberOfBitsCapsules;
	
	public void Awake ()
	{
		// An empty name falls back to the GameObject's name.
		if(arenaName.Length == 0) arenaName = name;	
		foreach(Transform part in GetComponentsInChildren(typeof(Transform)))
			if(part.tag == "Coin") initialNumberOfBitsCapsules++;
	}
	
	/// <summary>
	/// A random whole-unit point on the floor within the arena size its PowerupFactory gives, as
	/// PowerupFactory.Spawn places its own powerups.
	/// </summary>
	public Vector3 CalculatePowerupSpawnPoint()
	{
		PowerupFactory factory = GetComponentInChildren(typeof(PowerupFactory)) as PowerupFactory;
		return new Vector3((int)(factory.arenaSizeX * (Random.value - 0.5f)), 0, (int)(factory.arenaSizeZ * (Random.value - 0.5f)));
	}
	
}
