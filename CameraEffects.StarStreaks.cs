using UnityEngine;

public partial class CameraEffects : MonoBehaviour {
	
	public void Update() {
		//update FOV graphical effects if we haven't lost the game yet
		//only update if not winking out
		if (!winkingOut) {
			//update stars if enabled; it derpifies here, should be something to
			//always check if references exist, but playerobject might have not been instantiated yet

			//stars is a particleemitter, basically used as gameobject reference with its Emitter
			//properties used as cameraeffect parameters
			if (targetCamera.fieldOfView >= starStreakThreshold && starStreaks && stars != null) {
				//update particle emitter
				stars.emit = true;
				stars.renderer.enabled = true;
				
				//increase alpha max emission of particles based on how much fieldOfView is changed
				//e.g if normal FOV, no emission, but if double FOV, double the emission distance
				stars.maxEmission = targetCamera.fieldOfView/targetFOV * (targetCamera.fieldOfView/targetFOV) * numStars;
				// Particle life shrinks as the FOV widens; 7 at the base FOV.
				stars.maxEnergy = targetFOV/targetCamera.fieldOfView * 7.0f;


				//find who the player is parenting to, and parent accordingly
				GameObject target = ((CameraScript)targetCamera.GetComponent(typeof(CameraScript))).target;
				// With no player yet, the stars stay on but don't move.
				if (target == null) return;
				if (stars.transform.parent != target.transform) {
				   //make sure that particle emitter is a child of the player's car
			       stars.transform.parent = target.transform;
				}
			    //set its local position to a relative distance
			    stars.transform.localPosition = new Vector3(0.0f, 0.0f, 60f);
			    //set its rotation to player's body's rotation
			    stars.transform.rotation = target.transform.rotation;
			    //raising/lowering of the player body might raise or lower
			    //the particle emitters accordingly, give it the player's height
			    stars.transform.position = new Vector3(
			    			stars.transform.position.x,
			    			target.transform.position.y,
			    			stars.transform.position.z);
			} else if (stars != null) {
				//disable star streaks
				stars.emit = false;
				stars.renderer.enabled = false;
			}
		}
	}
}
