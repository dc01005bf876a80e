using UnityEngine;


public partial class FireTrail: MonoBehaviour {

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
