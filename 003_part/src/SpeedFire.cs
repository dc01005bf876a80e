using UnityEngine;


[System.Serializable]
public class SpeedFire: MonoBehaviour {
	public BikeScript targetBike;
	public float fireThreshold;
	public Color fireColor;
	public Color fireColorFast;
	public float fireThickness = 80;
	public float fireSize = 6;
	public float maxFire;
	public FireTrail firePrefab;

	private FireTrail currentFire;

	public void Update() {
		//if (bike like target enabled and bike's speed is above some threshold
		if (targetBike.enabled && targetBike.speed >= fireThreshold) {

			//if no current fire, create one
			if (currentFire == null) {
				currentFire = (FireTrail)Instantiate(firePrefab);

			  	currentFire.thicknessFactor = this.fireThickness;

				// Particle size is set once at creation and doesn't follow later changes to
				// fireSize.
				currentFire.particleEmitter.minSize = fireSize * Constants.minSpeedFireEmissionFactor;
				currentFire.particleEmitter.maxSize = fireSize * Constants.maxSpeedFireEmissionFactor;
			}

			//find a relative speed between fireThreshold (speed=0.0) and maxFire (speed = 1.0)
			//clamp to make sure it's constrained
			float relativeSpeed = Mathf.Clamp((targetBike.speed - fireThreshold)/(maxFire - fireThreshold), 0.0f, 1.0f);

			//begin trail
			currentFire.BeginTrail(targetBike, float.MaxValue, Color.Lerp(fireColor, fireColorFast, relativeSpeed), false);

			
		} else if (currentFire != null) {
			//destroy current fire otherwise
			//will destroy itself during fixed update

			Debug.Log ("Stopping fire");

			// Setting time to zero makes the trail stop emitting and destroy itself later in its
			// own FixedUpdate.
			currentFire.timeLeft = 0.0f;
		}
	}

	public void Main() {

	}
}
