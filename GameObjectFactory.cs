using UnityEngine;

/// <summary>
/// Holds the game's prefabs and builds bikes, score managers, powerups and powerup effects from them.
/// </summary>
public class GameObjectFactory : AySingleton<GameObjectFactory>
{
	#region Member Fields

	// Indexed by a level's stage index.
	public GameObject[] newArenas;
	public GameObject missilePrefab;
	public GameObject bikePrefab;
	public GameObject scoreManagerPrefab;
	// One entry per powerup kind, each with its ptype.
	public PowerupData[] powerupData;
	// Indexed by PowerupType; PowerupType.NumOf holds the fire ring.
	public GameObject[] powerupEffects;
	#endregion

	#region Public

	/// <summary>
	/// A bike named after its colour, its body painted in it.
	/// </summary>
	public BikeScript BuildBike(string color, Vector3 position, Quaternion rotation)
	{
		GameObject bike = Instantiate(bikePrefab, position, rotation) as GameObject;
		BikeScript bikeScript = bike.GetComponent<BikeScript>();
		bikeScript.bikeName = color;
		bike.transform.Find("Light_Wheel_Main_Body_GEO").renderer.material.color = HashtableUtils.GetColor(GameModerator.colorMap, color);
		return bikeScript;
	}

	/// <summary>
	/// A score manager keeping the bike's score, shown by the camera.
	/// </summary>
	public void BuildScoreManager(BikeScript bikeScript, CameraScript cameraScript)
	{
		GameObject scores = Instantiate(scoreManagerPrefab, new Vector3(), Quaternion.identity) as GameObject;
		ScoreManager scoreManager = scores.GetComponent<ScoreManager>();
		scoreManager.target = bikeScript;
		cameraScript.scoreManager = scoreManager;
	}

	/// <summary>
	/// A powerup of the factory's prefab, at the prefab's own position.
	/// </summary>
	public Powerup BuildPowerup(PowerupType type, PowerupFactory factory, NetworkViewID viewID)
	{
		GameObject powerupObject = VanillaInstantiate(factory.powerupPrefab);
		powerupObject.networkView.viewID = viewID;
		Powerup powerup = powerupObject.GetComponent<Powerup>();
		powerup.parentFactory = factory;
		powerup.SetType(type);
		return powerup;
	}

	/// <summary>
	/// The data of that kind of powerup; null for a type with none.
	/// </summary>
	public PowerupData GetDataFor(PowerupType type)
	{
		foreach(PowerupData data in powerupData)
		{
			if(data.ptype == type)
			{
				return data;
			}
		}
		return null;
	}

	public GameObject BuildPowerupEffect(PowerupType type)
	{
		return VanillaInstantiate(powerupEffects[(int)type]);
	}

	public static GameObject VanillaInstantiate(GameObject prefab)
	{
		return Instantiate(prefab) as GameObject;
	}
	#endregion
}
