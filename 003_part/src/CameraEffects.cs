using UnityEngine;

[System.Serializable]
public class CameraEffects : MonoBehaviour {
	//how wide the field of view of the camera is
	//e.g higher targetFOV = wider fov
	//but be careful, high fov means narrow bike, or small bike at high speeds
 	public float targetFOV = 90.0f;

	//how much speed affects the field of view
	//e.g higher = wider FOV at high speed, but
	//some FOV widening at mid-low speeds
	//this is *crucial* to the game. balance fov appropriately.
	//e.g low FOV makes far-away objects appear small
	//and too high FOV from the start makes it seem as if nothing
	//is on the screen!
	public float cameraDistortionFactor = 0.006f;

	//when FOV reaches this threshold, will fade sprite lines in
	//needs infinite FOV distorsion to be manually enabled
	public float maxFOV = 140.0f;

	//whether to show sprite lines (stars) at infinite FOV
	//stars point should be a child of camera object, and this object
	//should be a child of camera object.
	public bool starStreaks;

	//how wide we have to go before FOV get downgraded to lines
	//enable lines first by hand! Make sure your stars element is
	//a gameobject whose parent is this object
	public float starStreakThreshold = 1.4f;
	public ParticleEmitter stars;
	public int numStars = 100;


	//need to enable by hand for non god mode view
	public LineRenderer streaks;
	
	public Camera targetCamera;

	private bool winkingOut = false;
	private float winkOutVelocity = 0.0f;
	public float winkOutAcceleration = 1.0f;

	//sets base values
	public void Start() {
		targetCamera = this.camera;
	}
	
	public void SetFOV(float speed) {
		//field of view stretches outward from initial value as a function of
		//current speed and the two other parameters. Chech Update for extra modifications

		//new fov = set by parameter in inspector & speed-powerself * scalefactor, clamped
		//to make sure fov doesn't go over set MAX fov.
		float newFov;
		
		// Grows with the square of speed; e.g. at speed 100 the factor is 1 + 0.6^2 = 1.36, giving
		// 122.4 from 90.
		newFov = targetFOV * (1.0f + cameraDistortionFactor * speed * cameraDistortionFactor*speed);
		// Never below targetFOV and never above maxFOV.
		newFov = Mathf.Clamp(newFov, targetFOV, maxFOV);

		if (camera.fieldOfView != newFov)
			camera.fieldOfView = newFov;
	}

	//healthy player might not be able to lose fast enough,
	//so will do it visually
	public void DeathWinkout() {
		// Runs only once the camera target is gone; after that, the normal effects stop for good.
		if (((CameraScript)targetCamera.GetComponent(typeof(CameraScript))).target == null) {
			winkOutVelocity += Time.deltaTime * winkOutAcceleration;
			// FOV widens with growing speed until it nears 180, then nothing is drawn at all.
			if (camera.fieldOfView < 179.99f) camera.fieldOfView = camera.fieldOfView + Time.deltaTime * winkOutVelocity;
			else camera.cullingMask = 0;
			
			winkingOut = true;
		}
	}
	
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
			    			transform.position.y,
			    			stars.transform.position.z);
			} else if (stars != null) {
				//disable star streaks
				stars.emit = false;
				stars.renderer.enabled = false;
			}
		}
	}
}
