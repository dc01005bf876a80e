using UnityEngine;

/// <summary>
/// Chase camera for one rider: eases a pivot behind the bike, then orbits in slow motion around the
/// last known position once the bike is blown up or destroyed.
/// </summary>
public class CameraScript : MonoBehaviour {

	public GameObject target;
	
	public ScoreManager scoreManager;
	
	public CameraEffects cameraEffects;
	
	// Used for two player mode to indicate who should stop the game
	public GameModerator moderator;
	
	[System.NonSerialized]
	public static float cameraAngularSpeed = 5.0f;

	[System.NonSerialized]
	public static float deathCameraAngularSpeed = 2.5f;
	
	[System.NonSerialized]
	public static float pivotAltitude = 2.5f;
	
	// Rotation of desired position around pivot is done around the X-Z plane according to direction of motion
	// this distance will be desired position from the X-Z rotation fixpoint
	[System.NonSerialized]
	public static float pivotDesiredHorizontalDistance  = 0.15f; 
	
	[System.NonSerialized]
	public static float pivotLength = 4.5f;
	
	private BikeScript bikeScript;
	
	[System.NonSerialized]
	public static float deathCameraAltitude = 50.0f;
	
	[System.NonSerialized]
	public static float scoreIncrementSpeed = 3.0f;
	
	private float accumulatedAngle;
	
	public float initialCameraAngularSpeed = 1.1f;
	
	private Vector3 pivotPosition;
	
	private Vector3 lastTargetPosition;
	
	private Vector3 lastTargetDirection;
	
	public bool initialCameraWork;
	
	public bool isUpsideDown;
	
	public bool isTwoPlayer;
	
	public bool jumping;
	
	public bool triggerSloMo = true;
	
	private Vector3 bulletTimePos;
	
	private bool bulletTimeOn;
	
	public float bulletTimeHeight = 5f;
	
	public float blackTextureAlpha;
	
	private float lastDisplayedScore;
	
	public void Start () {
		tag = "Human";
		blackTextureAlpha = 0.0f;
		bikeScript = target.GetComponent(typeof(BikeScript)) as BikeScript;
		moderator = GameModerator.GetInstance();
		lastDisplayedScore = 0.0f;
		InitialPosition();
		initialCameraWork = true;
	}
	
	public string TargetName () {
		return (bikeScript != null)? bikeScript.bikeName : "White";
	}
	
	public Vector3 TargetPosition () {
		return target.transform.position;
	}
	
	/*
		a (random) distance away of the center of rotation, 
		along the direction of motion (so somewhat behind).
	*/
	Vector2 SweetPoint2 () {
		Vector3 r = bikeScript.BikeRearDirection();
		Vector3 pos = bikeScript.RotationFixedPoint() + r * pivotDesiredHorizontalDistance;
		return new Vector2(pos.x, pos.z);
	}
	
	Vector3 SweetPoint3 () {
		Vector2 pos = SweetPoint2();
		return new Vector3(
			pos.x, 			
			(!jumping)? pivotAltitude : target.transform.position.y + pivotAltitude, 
			pos.y
			);
	}
	
	void InitialPosition () {
		Vector3 pivotForward = bikeScript.BikeForwardDirection();
		pivotForward.Normalize();
		Vector3 pivotiniPosition = SweetPoint3() + pivotForward * pivotLength;
		pivotiniPosition.y = (!jumping)? pivotAltitude : target.transform.position.y + pivotAltitude;
		transform.position = pivotiniPosition;
		transform.LookAt (TargetFixedRotationPosition(), (!isUpsideDown)? Vector3.up : -Vector3.up);
	}
	
	public Vector3 TargetFixedRotationPosition () {
		return bikeScript.RotationFixedPoint();
	}
	
	public float TargetSpeed () {
		return (target) ? bikeScript.Speed() : 0.0f;
	}
	
	public Vector3 TargetVelocity () {
		return bikeScript.Velocity ();
	}
	
	public Vector2 TargetVelocity2 () {
		Vector3 v = TargetVelocity();
		return new Vector2 (v.x, v.z);	
	}
	
	/*
		The pivot moves toward the player, increasing inertia when 
		the bike is going faster.
	*/
	void MovePivot () {
		Vector2 pivotPos = new Vector2(pivotPosition.x, pivotPosition.z);
		// Each frame the pivot moves toward the sweet point with weight deltaTime over 1 +
		// deltaTime, then adds the bike's own step; at 60 fps it closes about 1.6% of the gap.
		pivotPos = (pivotPos + SweetPoint2() * Time.deltaTime) / (1.0f + Time.deltaTime) + TargetVelocity2() * Time.deltaTime;
		pivotPosition = new Vector3(pivotPos.x,
			(!jumping)? pivotAltitude : target.transform.position.y + pivotAltitude,
			pivotPos.y);
	}
	
	/*
		the pivot rotates to look at 
	*/
	void RotatePivot () {
		Vector3 pos = WhereToLookAt() - SweetPoint3();
		var desiredRotation = Quaternion.LookRotation(pos, (!isUpsideDown)? Vector3.up : -Vector3.up);
		var curRot = transform.rotation;
		transform.rotation = Quaternion.Slerp(curRot, desiredRotation, cameraAngularSpeed * Time.deltaTime);
	}
	
	/*
		The camera is placed in a vector that starts at the pivot point.
	*/
	void PlaceCamera () {
		var pos = transform.TransformDirection (-Vector3.forward) ;
		pos *= pivotLength;
		
		// zooms out when blown up
		if (bikeScript.wasBlownUp) {
			pos *= 2;
		}
		transform.position = pivotPosition + pos;
	}
	
	public Vector3 WhereToLookAt () {
		ObstacleDetector od = bikeScript.gameObject.GetComponent(typeof(ObstacleDetector)) as ObstacleDetector;
		RaycastHit hit = od.FrontObstacleRaycastHit();
		
		// this avoids a hard jump in the camera angle that makes the user sick
		return TargetFixedRotationPosition() * 0.9f + hit.point * 0.1f;
	}
	
	void InitialCameraWork () {
		pivotPosition = SweetPoint3();
		if (Time.timeScale > 0) {
			// Dividing deltaTime by timeScale gives unscaled time, so the intro sweep runs at the
			// same pace during slow motion.
			accumulatedAngle += ((Time.deltaTime/Time.timeScale) * initialCameraAngularSpeed);
			// The intro sweep ends after 3/4 pi radians (135 degrees); at 1.1 rad/s that takes
			// about 2.1 s.
			if (accumulatedAngle >= (float)(Mathf.PI * 3.0f / 4.0f)) 
				initialCameraWork = false;
			// The offset is built from this frame's angle step in the camera's own frame, so
			// turning toward the pivot each frame makes the camera orbit it.
			var pos = transform.TransformDirection ( -new Vector3(Mathf.Sin ((Time.deltaTime/Time.timeScale) * initialCameraAngularSpeed), 0.0f, Mathf.Cos ((Time.deltaTime/Time.timeScale) * initialCameraAngularSpeed)));
			transform.position = pivotPosition +  pos * pivotLength;
			transform.LookAt(pivotPosition, (!isUpsideDown)? Vector3.up : -Vector3.up);
		}
	}
	
	void Update () {
		if( this.tag == "Death Human" && Time.timeScale == 1.0f && Network.peerType == NetworkPeerType.Disconnected) {
			cameraEffects.DeathWinkout();
		}
	}
	
	/*
		The camera moves to follow the bike. 
		It pivots around the bike's local X axis.
		The pivot moves towards the bike, lagging behind a little.
		The camera points at a point midway between the bike and in front of the camera.
	*/
	public void LateUpdate () {
		if (target) {
			// Position and rear direction are cached while the target exists, so the orbit keeps a
			// center after the target is gone.
			lastTargetPosition = target.transform.position;
			lastTargetDirection = target.transform.TransformDirection (-BikeScript.forwardVector);
			if (initialCameraWork) {
				InitialCameraWork();
			} else {
				MovePivot();
				RotatePivot();
				PlaceCamera();
			}
			
			// start slowed down time after an explosion.
			if (bikeScript.wasBlownUp) {
				// Cleared so the else branch does not report the crash a second time once the
				// target is gone.
				triggerSloMo = false;
				moderator.HumanCrashed();
				BulletTimeRotate(Constants.PowerupBulletTimeRotation);
			} else {
				// the camera resets if it stops being blown up in the middle of that (so it can be reused)
				bulletTimeOn = false;
			}
		} else {
			// Update checks this tag to start the death fade.
			tag = "Death Human";
			// triggerSloMo makes HumanCrashed run only once per death in this branch.
			if (triggerSloMo) {
				moderator.HumanCrashed();
				triggerSloMo = false;
			}
			// The rise and orbit run only when not networked.
			if(Network.peerType == NetworkPeerType.Disconnected) {
				DeathMove();
				BulletTimeRotate(Constants.DeathBulletTimeRotation);
			}
		}
	}
	
	void DeathMove() {
		if(transform.position.y < deathCameraAltitude) {
			// The camera rises one unit per scaled second until it reaches deathCameraAltitude
			// (50).
			var dPos = transform.position.y + Time.deltaTime;
			Vector3 pos1 = transform.position;
			pos1.y = dPos;
			transform.position = pos1; 
		}
		else {
			cameraEffects.DeathWinkout();
		}
	}
	
	void DeathRotate () {
		Vector3 pos = moderator.CenterOfAttention() - transform.position;
		var desiredRotation = Quaternion.LookRotation(pos, (!isUpsideDown)? Vector3.up : -Vector3.up);
		var curRot = transform.rotation;
		transform.rotation = Quaternion.Slerp(curRot, desiredRotation, deathCameraAngularSpeed * Time.deltaTime);
	}
	
	// slow motion effect
	void BulletTimeRotate (float dTheta) {
		if(!bulletTimeOn) {
			// The first call only seeds the orbit offset behind the bike at pivotLength; rotation
			// starts on the next frame.
			bulletTimePos = lastTargetDirection*pivotLength;
			bulletTimeOn = true;
		}
		else if (Time.timeScale > 0) {
			// Unscaled time again, so the orbit speed holds whatever the slow-motion factor is.
			var dAngle = (Time.deltaTime/Time.timeScale)*dTheta;
			bulletTimePos = Quaternion.Euler(0.0f, dAngle , 0.0f) * bulletTimePos;
		} 
		transform.position = lastTargetPosition + bulletTimePos + Vector3.up * bulletTimeHeight;
		transform.LookAt(lastTargetPosition, (!isUpsideDown)? Vector3.up : -Vector3.up);
	}
	
	// used by camera fx (fading textures), who is actually the alpha of the black texture
	public float FadingAlpha() {
		// Returns the opposite of blackTextureAlpha: 1 when the black texture is fully clear.
		return 1.0f - blackTextureAlpha;
	}
}
