/*
 * Keeps a fire trail on the bike while it is enabled and at or above fireThreshold speed. The
 * trail is created once and then re-begun every frame with a color that shifts toward
 * fireColorFast as speed nears maxFire. Otherwise its time left is set to zero.
 */
using UnityEngine;

[System.Serializable]
public partial class SpeedFire : MonoBehaviour {
	public BikeScript targetBike;
	public float fireThreshold;
	public Color fireColor;
	public Color fireColorFast;
	public float fireThickness = 80;
	public float fireSize = 6;
	public float maxFire;
	public FireTrail firePrefab;
	
	private FireTrail currentFire;
	
	// Update is called once per frame
	void Update () {
		if(targetBike.enabled && targetBike.speed >= fireThreshold)
		{
			if(currentFire==null)
			{
				currentFire = Instantiate(firePrefab) as FireTrail;
				currentFire.thicknessFactor = fireThickness;
				currentFire.particleEmitter.minSize = fireSize*Constants.minSpeedFireEmissionFactor;
				currentFire.particleEmitter.maxSize = fireSize*Constants.maxSpeedFireEmissionFactor; 
			}
			
			// Example: with threshold 10, maxFire 20 and speed 15, the result is 1-(5/10) = .5,
			// halfway between the two colors.
			float fireLerp = 1-Mathf.Clamp((maxFire - targetBike.speed)/(maxFire-fireThreshold),0,1);
			currentFire.BeginTrail(targetBike,float.MaxValue,Color.Lerp(fireColor,fireColorFast,fireLerp),false);
		}
		else if(currentFire!=null)
		{
			Debug.Log("Stopping fire");
			currentFire.timeLeft=0;
		}
	}
}
