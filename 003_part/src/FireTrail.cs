using UnityEngine;


[System.Serializable]
public class FireTrail: MonoBehaviour {
	public ParticleEmitter emitter;
	public BikeScript target;
	public float timeLeft;
	public float distanceAhead;
	//scales particle size with speed of the BikeScript
	public float thicknessFactor = 30.0f;

	private float startAmount;

	public void Start() {
		// Base emission from the prefab, later scaled by bike speed.
		startAmount = emitter.maxEmission;
	}

	public void BeginTrail(BikeScript tar, float length, Color trailColor, bool oneShot) {
		target = tar;

		//make sure target isn't null before doing anything
		if (target != null) {
			transform.position = target.transform.position + target.BikeForwardDirection() * distanceAhead;
		}
		timeLeft = length;
		renderer.material.SetColor("_TintColor", trailColor);

		//if it's a oneshot, make sure it's timed to start being destroyed immediately
		//set the particle emitter amounts accordingly
		if (oneShot) {
			// A one-shot trail stops following almost at once; its burst size instead comes from
			// length scaling the emission counts below.
			timeLeft = 0.01f;

			particleEmitter.minEmission = particleEmitter.minEmission * length;
			particleEmitter.maxEmission = particleEmitter.maxEmission * length;
		}

		emitter.emit = true;
	}

	public void FixedUpdate() {	
		// Counts down in unscaled time, so slow motion doesn't stretch the trail's life; while
		// paused it doesn't count down at all.
		timeLeft -= Time.timeScale == 0.0f ? 0.0f : Time.fixedDeltaTime / Time.timeScale;

		//object punts to destroy
		if (timeLeft < -10f) {
			// Once emission stops, the object waits ten more seconds so existing particles can
			// fade out before it is destroyed.
			Destroy (this.gameObject);
		}

		//follow target if it exists and is timed to still exist
		if (target != null && timeLeft > 0.0f) {
			transform.position = target.transform.position + target.BikeForwardDirection() * distanceAhead;
			// Emission grows linearly with speed and is divided by timeScale; a timeScale of zero
			// here divides by zero.
			emitter.minEmission = startAmount * target.speed / (thicknessFactor * Time.timeScale);
			emitter.maxEmission = startAmount * target.speed / (thicknessFactor * Time.timeScale);
		}
		else if (timeLeft <= 0.0f || target == null) {
			//turn me off if the target's gone or if the trail is out of time
			emitter.emit = false;
		}
	}
}
