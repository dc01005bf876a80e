/*
 * Drives one bike in a Unity scene. Each frame, Update turns wall proximity into acceleration,
 * steps speed forward with a Runge–Kutta integrator, moves the bike and stretches its current wall
 * segment. LateUpdate then applies turns queued by the RPC handlers and drains or refills lava
 * endurance. Turns, flips, sideways shifts and lava exits start a new segment through
 * CreateNewWall, which a server mirrors to clients. Clients forward input to the server and
 * receive wall length through OnSerializeNetworkView. Trigger callbacks decide crashes, power-ups,
 * coins, lava and sand, and BlowUp hides the bike, deactivates it and reports it to the moderator.
 */
using UnityEngine;
using System.Collections;


public class BikeScript : MonoBehaviour { 
	public string bikeName = "White";
	public string layerName = "";
	public string playerName = "";
	/// <summary>
	/// Set in Start to base acceleration divided by the square of the base maximum speed. With no
	/// bonuses, powered acceleration bikeAcceleration - dragFactor·v² is then zero at exactly 55.5:
	/// 3.8 / 3080.25 ≈ 0.0012337, and 0.0012337 · 3080.25 = 3.8.
	/// </summary>
	private float dragFactor;
	public float speed;
	private float bikeAcceleration;
	/// <summary>
	/// Set true in Start and cleared only by PowerDown. While false, AccelerationFunction takes its
	/// braking branch, jumps are refused, and turns are queued only above bumpSpeed.
	/// </summary>
	private bool powered;
	
	public bool jumping;
	private float jumpingHeight;
	/// <summary>
	/// Floor height captured in Start. JumpUpdate places the bike at this height plus
	/// jumpingHeight, and snaps back to it on landing.
	/// </summary>
	private float originalHeight;
	private float jumpingSpeed = 27.2f;
	/// <summary>
	/// Static, so one value is shared by every bike. Awake overwrites it with 1.4 times the wall
	/// height.
	/// </summary>
	[System.NonSerialized]
	public static float maxJumpHeight;
	private float verticalSpeed;
	/// <summary>
	/// Negative vertical acceleration derived by SetJumpingSpeed, so that a jump started at
	/// jumpingSpeed peaks at exactly maxJumpHeight.
	/// </summary>
	private float bikeGravity;
	
	// Audio
	public AudioClip jumpSound;
	public AudioClip bigJumpSound;
	public AudioClip turnSound;
	public AudioClip powerDownSound;
	public AudioClip powerUpSound;
	public AudioClip accelerateSound;
	public AudioClip crashSound;
	public AudioClip ghostSound;
	public AudioClip powerUpBulletTime;
	public AudioSource audioSource;
	
	// Bike parameters
	[System.NonSerialized]
	public static float bikeBaseMaximumSpeed = 55.5f;
	/// <summary>
	/// Together with bikeBaseMaximumSpeed above, this base acceleration fixes dragFactor and so the
	/// terminal speed reached without wall bonuses.
	/// </summary>
	[System.NonSerialized]
	public static float bikeBaseAcceleration = 3.8f;
	/// <summary>
	/// The side-wall bonus falls off linearly with distance, from the 4.8 increment at contact to
	/// zero at 3.6 units. UpdateAcceleration computes it separately for each side.
	/// </summary>
	[System.NonSerialized]
	public static float wallAccelerationBonusMaximumDistance = 3.6f;
	[System.NonSerialized]
	public static float wallAccelerationBonusIncrement = 4.8f;
	/// <summary>
	/// Local scale applied in Start. TransformPoint multiplies the unscaled box sizes below by it,
	/// so a local offset of 2.6 along Z lands 0.91 world units from the pivot.
	/// </summary>
	[System.NonSerialized]
	public static float bikeScaleX = 0.35f;
	[System.NonSerialized]
	public static float bikeScaleY = 0.35f;
	[System.NonSerialized]
	public static float bikeScaleZ = 0.35f;
	/// <summary>
	/// Unscaled bike box, used as local offsets. Length and Width multiply it by the scale
	/// themselves because they return world sizes.
	/// </summary>
	[System.NonSerialized]
	public static float bikeBoxSizeX = 2.1f;
	[System.NonSerialized]
	public static float bikeBoxSizeY = 4.8f;
	[System.NonSerialized]
	public static float bikeBoxSizeZ = 5.2f;
	[System.NonSerialized]
	public static float wallAlpha = 0.44f;
	[System.NonSerialized]
	public static Vector3 forwardVector = new Vector3(0,0,1);
	[System.NonSerialized]
	public static Vector3 rightVector = new Vector3(1,0,0);
	[System.NonSerialized]
	public static Vector3 upVector = new Vector3(0,1,0);
	/// <summary>
	/// Fraction of the box height that floor points sit below the pivot: 4.8 · 0.45 = 2.16 local
	/// units.
	/// </summary>
	[System.NonSerialized]
	public static float floorFactor = 0.45f;
	
	/// <summary>
	/// 25 / 3.6 ≈ 6.94, i.e. 25 km/h in m/s. An unpowered bike must exceed it to queue a turn;
	/// below it, a collision just stops the bike instead of crashing it.
	/// </summary>
	[System.NonSerialized]
	private static float bumpSpeed = 25 / 3.6f; // m/s
	/// <summary>
	/// Multiplies the side bonus when the nearby surface is tagged Arena Wall, so riding along a
	/// 1.8-unit-distant arena wall gives 0.96 instead of 2.4.
	/// </summary>
	[System.NonSerialized]
	public static float arenaWallBonusFactor = 0.4f;
	
	// Walls
	public GameObject wall;
	/// <summary>
	/// Segment being stretched as the bike moves. Fall sets it to null, after which Update and the
	/// next LocalCreateNewWall leave previousWall unchanged.
	/// </summary>
	public GameObject currentWall;
	private GameObject previousWall;
	public Color bikeColor;
	public Color trailColor;
	/// <summary>
	/// Set in Awake to 0.55 · Width() = 0.55 · 0.735 ≈ 0.404. RotateLeft and RotateRight refuse to
	/// turn until distanceSinceLastTurn reaches it.
	/// </summary>
	private float minTurnDistance;
	/// <summary>
	/// Grows by each frame's step in Update. Turns, FlippedJump and FlippedDuck reset it, so they
	/// all share one spacing counter.
	/// </summary>
	private float distanceSinceLastTurn;
	public Material wallMaterial;
	public Material ghostedMaterial;
	public Material wallGhostMaterial;
	private WallScript currentWallScript;
	
	// Load all the prefabs we need
	public Explosion	explosion;
	public GameObject	fireTrailPrefab;
	public GameObject	flash;
	
	// Movement
	private bool turnLeft;
	/// <summary>
	/// Flags set by DoTurnLeft/DoTurnRight and consumed once in LateUpdate. A turn requested
	/// mid-jump is discarded, not delayed.
	/// </summary>
	private bool turnRight;
	
	// influence map
	public InfluenceMap influenceMap;
	public ObstacleDetector obstacleDetector;
	public float deathInfluence = 10;

	public GameObject bolt;
	private LightningBolt leftBoltScript;
	private LightningBolt rightBoltScript;
	
	public UsesPowerups powerups;
	public Color lastColor;
	public Camera bikeCam;
	public bool falling = false;
	private bool alreadyCrashed = false;
	public float wallHoleSize = 5;
	public bool wasBlownUp = false;
	
	// Lava
	public float lavaEndurance = 3;
	public Explosion lavaSparks;
	/// <summary>
	/// Seconds left before lava destroys the bike. UpdateLava drains it at 1 per second while on
	/// unghosted lava and refills it at half speed elsewhere, up to lavaEndurance.
	/// </summary>
	private float remainingLavaTime = 3;
	public bool onLava = false;
	
	// Sand
	public bool onSand = false;
	
	// Coins
	public int numCoinsCollected = 0;
	public AudioClip coinCollectionSound;
	
	// Ducking
	public float minDuckDistance;
	
	// Flipped
	public bool flipped = false;
	public float flipped_dy = 2;
	
	// Multi-platform
	public bool materialsSet = false;

	/// <summary>
	/// maxJumpHeight must be set before SetJumpingSpeed, because the gravity computed there divides
	/// by it. Each lightning bolt is spawned at one rear corner and parented to the bike so it
	/// follows turns. Its target starts at the bike position, and UpdateAcceleration later
	/// retargets it.
	/// </summary>
	public void Awake() {	
		maxJumpHeight = WallScript.wallHeight*1.4f;
		SetJumpingSpeed( PlayerPrefs.GetFloat("JumpSpeed", jumpingSpeed) );
		
		var boltInstance = Instantiate( bolt, BikeLeftRear(), transform.rotation ) as GameObject;
		boltInstance.transform.parent = transform;
		leftBoltScript = boltInstance.GetComponent( typeof(LightningBolt) ) as LightningBolt;
		leftBoltScript.target = this.transform.position;
		
		boltInstance = Instantiate( bolt, BikeRightRear(), transform.rotation ) as GameObject;
		boltInstance.transform.parent = transform;
		rightBoltScript = boltInstance.GetComponent( typeof(LightningBolt) ) as LightningBolt;
		rightBoltScript.target = this.transform.position;
		
		minTurnDistance = 0.55f * Width();
	}

	/// <summary>
	/// SetMaterials must run before CreateNewWall, since the new wall takes the copied wallMaterial
	/// and ChangeWallColor writes into those copies.
	/// </summary>
	public void Start(){
		powered = true;
	
		transform.localScale = new Vector3(bikeScaleX, bikeScaleY, bikeScaleZ);
	
		originalHeight = transform.position.y;
		dragFactor = bikeBaseAcceleration / (bikeBaseMaximumSpeed*bikeBaseMaximumSpeed);
		bikeAcceleration = bikeBaseAcceleration;


		bikeColor = HashtableUtils.GetColor(GameModerator.colorMap, bikeName);
		// The trail is the bike color at half strength, with alpha forced back to 1 because the
		// multiplication also halves alpha.
		trailColor = bikeColor * 0.5f;
		trailColor.a = 1;

		// An empty layerName falls back to bikeName before the layer lookup.
		if (this.layerName == null || this.layerName == "")
			this.layerName = this.bikeName;
		this.gameObject.layer = HashtableUtils.GetInt(GameModerator.layerMap, layerName);

        lastColor = trailColor;
		
		// Walls
		previousWall = null;
		
		SetMaterials();
		CreateNewWall();
		
	
		speed = 0;
		turnLeft = false;
		turnRight = false;
		jumping = false;
		jumpingHeight = 0;
		verticalSpeed = 0;
		
			
		// Can be null; SendDeathMessage checks for that before writing the death weight.
		influenceMap = (InfluenceMap)FindObjectOfType(typeof(InfluenceMap));
	}
	
	/// <summary>
	/// Gravity is -v² / (2h), so the apex v² / (2|g|) equals maxJumpHeight for any chosen speed.
	/// With the default 27.2, gravity is -739.84 / (2h). Changing the speed after Awake re-derives
	/// gravity from the current maxJumpHeight.
	/// </summary>
	public void SetJumpingSpeed(float newJumpSpeed)
	{
		jumpingSpeed = newJumpSpeed;
		bikeGravity = -jumpingSpeed*jumpingSpeed / (2*maxJumpHeight);
	}
	
	public float JumpingSpeed()
	{ 
		return jumpingSpeed;
	}
	
	// The material instantiation can be done only from the Start function. Later unknown behaviour occurrs
	private void SetMaterials(){
		// Copies the shared assets so that recoloring changes only this bike's walls and
		// headlights. The named child and the bike's own renderer both get the wall material.
		wallMaterial = Instantiate(wallMaterial) as Material;
		wallGhostMaterial = Instantiate(wallGhostMaterial) as Material;
		
		var headlights = transform.Find("Light_Wheel_Lights_GEO");
		headlights.renderer.material = wallMaterial;
		headlights = this.transform;
		headlights.renderer.material = wallMaterial;
		ChangeWallColor(trailColor);
		materialsSet = true;
	}
	
	/// <summary>
	/// Order matters: UpdateAcceleration recomputes bikeAcceleration from scratch, UpdateSand then
	/// lowers it, and only then is speed integrated for this frame's step.
	/// </summary>
	public void  Update ()
	{		
		// Air control
		UpdateAcceleration();
		UpdateSand();
		
		// Resistance calculations
		
		speed = IntegrateSpeed(Time.deltaTime);
		// A negative result is replaced by 0.1, so the bike keeps creeping forward instead of
		// reversing.
		if (speed < 0)
			speed = 0.1f;
		float movementSpeedStep = speed * Time.deltaTime;
	
		transform.Translate ( BikeScript.forwardVector*movementSpeedStep );
	
		// On the ground the wall grows by exactly the distance moved. Clients skip the growth
		// because their length arrives through OnSerializeNetworkView. Copying the previous
		// segment's Y scale keeps a new segment as tall as the one before it.
		if (!jumping) {
			if (this.currentWall != null && !wasBlownUp && !onLava) {
                if (!Network.isClient)
					currentWallScript.ChangeLength(movementSpeedStep);
				if (previousWall != null)
					currentWallScript.ChangeSize(previousWall.transform.localScale.y);
			}
			// A falling bike is routed through JumpUpdate, where the landing test never fires, so
			// it keeps descending.
			if (falling)
				jumping = true;
		}
		else {

			// The segment keeps growing during a jump, so the trail stays unbroken under the
			// airborne bike.
			if (this.currentWall != null && !wasBlownUp && !onLava && !Network.isClient) {
				currentWallScript = this.currentWall.GetComponent( typeof(WallScript) ) as WallScript;
				currentWallScript.ChangeLength(movementSpeedStep);
			}
			
			JumpUpdate();
			
	
		}
		distanceSinceLastTurn += movementSpeedStep;
		
		// A blown-up bike narrows its camera to a fixed 0.1; otherwise the field of view follows
		// speed.
		if (bikeCam != null) {
			var cameraEffects = bikeCam.gameObject.GetComponent(typeof(CameraEffects)) as CameraEffects;
			if (wasBlownUp) {
				cameraEffects.SetFOV(0.1f);
			}
			else 
				cameraEffects.SetFOV(speed);
		}
	}
	
	/// <summary>
	/// Position uses h += v·dt + g·dt²/2, then velocity v += g·dt. With v = 27.2 and dt = 0.02, the
	/// first step lifts the bike 0.544 + 0.0002·g.
	/// </summary>
	public void  JumpUpdate ()
	{
		float dt = Time.deltaTime;
		jumpingHeight += verticalSpeed * dt + dt*dt*(bikeGravity / 2.0f);
		
		// Landing resets height and vertical speed and snaps y to originalHeight. Unless falling
		// is set, the bike never ends below the floor.
		if (jumpingHeight <= 0 && !falling) {
			jumping = false;
			jumpingHeight = 0;
			verticalSpeed = 0;
			
			var position = transform.position;
			position.y = originalHeight;
			transform.position = position;
			
		}
		else {
			verticalSpeed += bikeGravity * dt;

			var position = transform.position;
			position.y = originalHeight + jumpingHeight;
			transform.position = position;
			
		}
	}
	
	/// <summary>
	/// Turns run after Update's movement, so the rotation pivots around where the bike ended up
	/// this frame.
	/// </summary>
	public void  LateUpdate () {


		if (turnLeft) {
			if (!jumping) 
				RotateLeft();
			turnLeft = false;
		}
		
		if (turnRight) {
			if (!jumping)
				RotateRight();
			turnRight = false;
		}
	

		UpdateLava();
	}	
	
	/// <summary>
	/// Clients never build walls themselves. The server builds locally and sends the same point and
	/// rotation, so every peer's segment starts at the same spot.
	/// </summary>
	public void CreateNewWall(){
        if (Network.isClient)
            return;
		
		var fixedPoint = RotationFixedPoint();
		var rotation = transform.rotation;
		StartCoroutine( LocalCreateNewWall(fixedPoint, rotation) );
        // Only a server relays; an offline game builds the wall locally only.
        if (Network.isServer)
		    networkView.RPC("LocalCreateNewWall", RPCMode.Others, fixedPoint, rotation);
	}
	
	
	/// <summary>
	/// Runs as a coroutine on every peer. A blown-up bike gets no new segments. The old previous
	/// segment is moved to the wall layer, while the fresh one keeps the bike's layer until it is
	/// superseded in turn.
	/// </summary>
	[RPC]
	public IEnumerator LocalCreateNewWall(Vector3 point, Quaternion rotation) {
		
		if (wasBlownUp)
			yield break;
		
		WallScript script;
		if (previousWall) {
			script = previousWall.GetComponent(typeof(WallScript)) as WallScript;
			script.SetToWallLayer();
		}
		// With no current segment (after Fall), previousWall keeps its older value.
		if (currentWall)
			previousWall = currentWall;
	
		currentWall = Instantiate(wall, point, rotation) as GameObject;
		currentWall.layer = this.gameObject.layer;
		

		
		// A client may receive this RPC before its own Start has copied materials, so it waits a
		// frame at a time until materialsSet is true.
		while (Network.isClient && !materialsSet)
			yield return null;
		
		currentWall.renderer.material = !powerups.IsGhosted() ? wallMaterial : ghostedMaterial;
		script = currentWall.GetComponent( typeof(WallScript) ) as WallScript;
	
		script.ghost.renderer.material = wallGhostMaterial;
		
		// Walls bound to the previous adjacent wall
		script.SetPredecessor(previousWall);
		
		// Register as the owner of this wall so that the senses of the AI can work well
		script.owner = this;
		script.wallPrefab = wall;
		
		// Update stretches this script; the later lines also register the owner and link the
		// predecessor.
		currentWallScript = script;

	}
	
	public WallScript CurrentWallScript() {
		if (currentWall == null)
			return null;
		return currentWall.GetComponent( typeof(WallScript) ) as WallScript;
	}
	
	/// <summary>
	/// Rotates -90° about the vertical axis through RotationFixedPoint, so the new wall starts
	/// where the old one ends. No new segment is made on lava; OnTriggerExit creates one on leaving
	/// it.
	/// </summary>
	void RotateLeft(){
		if (distanceSinceLastTurn < minTurnDistance || wasBlownUp)
			return;
	
		// Always rotate around a non-moving point
		var fixedPoint = RotationFixedPoint();
			
		transform.RotateAround(fixedPoint, BikeScript.upVector, -90);
		
		if (!onLava)
			CreateNewWall();
		
		audioSource.PlayOneShot(turnSound);
		distanceSinceLastTurn = 0;
	}
	
	void RotateRight() {
		if (distanceSinceLastTurn < minTurnDistance || wasBlownUp)
			return;
		
		// Always rotate around a non-moving point
		var fixedPoint = RotationFixedPoint();
		
		transform.RotateAround(fixedPoint, BikeScript.upVector, 90);
		
		if (!onLava)
			CreateNewWall();
		
		audioSource.PlayOneShot(turnSound);
		distanceSinceLastTurn = 0;
	}
	
	
	/// <summary>
	/// A client only asks the server. The server or an offline game applies the turn with its own
	/// position, rotation and speed, and sends that state, so clients snap to it before turning.
	/// </summary>
	[RPC]
	public void TurnLeft() {
		if (!Network.isClient) {
			DoTurnLeft(transform.position, transform.rotation, this.speed);
            if (Network.isServer)
                networkView.RPC("DoTurnLeft", RPCMode.Others, transform.position, transform.rotation, speed);
		}	
		else
			networkView.RPC("TurnLeft", RPCMode.Server);
	}
	
	/// <summary>
	/// Overwrites the local transform and speed with the sender's values, then merely queues the
	/// turn. An unpowered bike needs more than bumpSpeed for the turn to register.
	/// </summary>
	[RPC]
	public void DoTurnLeft(Vector3 position, Quaternion rotation, float newSpeed) {
		this.transform.position = position;
		this.transform.rotation = rotation;
		this.speed = newSpeed;
		turnLeft = powered || speed > bumpSpeed;
	}
	
	[RPC]
	public void TurnRight() {
		if (!Network.isClient) {
			DoTurnRight(transform.position, transform.rotation, this.speed);
            if (Network.isServer)
                networkView.RPC("DoTurnRight", RPCMode.Others, transform.position, transform.rotation, speed);
		}	
		else
			networkView.RPC("TurnRight", RPCMode.Server);
	}
	
	[RPC]
	public void DoTurnRight(Vector3 position, Quaternion rotation, float newSpeed) {
		this.transform.position = position;
		this.transform.rotation = rotation;
		this.speed = newSpeed;
		turnRight = powered || speed > bumpSpeed;
	}
	
	
	/// <summary>
	/// Same client→server→others relay as the turns, but the jump is applied at once in DoJump
	/// rather than queued.
	/// </summary>
	[RPC]
	public void Jump() {
		if (!Network.isClient) {
			DoJump(transform.position, transform.rotation, this.speed);
            if (Network.isServer)
                networkView.RPC("DoJump", RPCMode.Others, transform.position, transform.rotation, speed);
		}
		else
			networkView.RPC("Jump", RPCMode.Server);
	}
	
	/// <summary>
	/// A jump needs power and no jump already running. A flipped bike shifts sideways instead of
	/// leaving the ground.
	/// </summary>
	[RPC]
	public void DoJump(Vector3 position, Quaternion rotation, float newSpeed) {
		this.transform.position = position;
		this.transform.rotation = rotation;
		this.speed = newSpeed;
		if (!jumping && powered){
			if (flipped) {
				FlippedJump();
				audioSource.PlayOneShot(bigJumpSound);
				Instantiate( flash, transform.position, transform.rotation );
			}
			else {
				jumping = true;
				verticalSpeed = jumpingSpeed;
				audioSource.PlayOneShot(jumpSound);
				
				// On lava, take-off speed drops to 65%: 27.2 becomes 17.68. Any power-up bonus is
				// added after this reduction.
				if (onLava)
					verticalSpeed *= 0.65f;
				
				if ( powerups.HasJumpBonus() ) {
					verticalSpeed += powerups.currentPowerup.jumpBonus;
					audioSource.PlayOneShot(bigJumpSound);
					var flashInstance = Instantiate( flash, transform.position, transform.rotation ) as GameObject;
					flashInstance.transform.parent = transform;
					
					// Fix camera while jumping
					CameraScript[] cameras = FindObjectsOfType(typeof(CameraScript)) as CameraScript[];
					// Sets the jumping flag on each CameraScript whose target is this bike.
					foreach (CameraScript camera in cameras) {
						if (camera.target == this.gameObject ){
							camera.jumping = true;
						}
					}
				}
			}
		}	
	}
	
	/// <summary>
	/// Spawns sparks on even frame counts only, halving the spawn rate. They inherit the bike's
	/// forward velocity and tint.
	/// </summary>
	public void MakeSparks() {
		if (Time.frameCount%2 == 0) {
			var sparks = Instantiate( lavaSparks, transform.position, transform.rotation ) as Explosion;
			sparks.movingVelocity += BikeForwardDirection()*speed;
			sparks.explodeSound = this.onLava;
			sparks.renderer.material.SetColor("_TintColor", trailColor);
		}
	}
	
	/// <summary>
	/// A ghosted bike on lava neither drains nor refills. Reaching zero calls BlowUp with kick-back
	/// sign -1.
	/// </summary>
	public void UpdateLava() {
		
		if (onLava && !powerups.IsGhosted()) {
			remainingLavaTime -= Time.deltaTime;
			if (remainingLavaTime <= 0)
				BlowUp(-1);
		}
		else if (remainingLavaTime < lavaEndurance) {
			// Refills at half the drain rate, so a fully drained 3-second reserve takes 6 seconds
			// to recover.
			var timeToAdd = 0.5f * Time.deltaTime;
			remainingLavaTime += timeToAdd;
		}
		
		// Sparks flicker in 0.1-second bands while the reserve is below full: 2.85 gives 28 (even,
		// sparks), 2.95 gives 29 (none). A zero deltaTime, as when paused, suppresses them.
		if (Time.deltaTime != 0 && remainingLavaTime < lavaEndurance && Mathf.FloorToInt(remainingLavaTime*10)%2 == 0)
			MakeSparks();
	}
	
	
	/// <summary>
	/// The penalty is applied to the already-recomputed bikeAcceleration, so it does not build up
	/// over frames. At 55.5 or more the factor is 1, so net acceleration before drag is 3.8 - 10 =
	/// -6.2.
	/// </summary>
	public void  UpdateSand ()
	{

		var speedFactor = Mathf.Clamp01(speed / bikeBaseMaximumSpeed);
	
		
		if (onSand){
			bikeAcceleration -= 10 * speedFactor;
		}
	}
		
	
	public void  OnTriggerExit (Collider other) {
		
		bool ghosted = powerups.IsGhosted();
		
		// Leaving lava starts a fresh segment, because RotateLeft/RotateRight and
		// BlowUpDelayed-driven lava time create none there.
		if (other.tag == "Lava") {
			if (onLava || !ghosted) {
				onLava = false;
				CreateNewWall();
				Debug.Log("Off the lava!");
				audioSource.PlayOneShot(ghostSound);
				Instantiate( flash, transform.position, transform.rotation );
			}
		}
		else if (other.tag == "Sand") {
			if (onSand || !ghosted)
				onSand = false;
		}
		else if ( Network.peerType == NetworkPeerType.Disconnected || Network.isServer ){
			if (other.tag == "Forcefield" && !ghosted) {
				var forcefieldInstance = other.GetComponent( typeof(Forcefield) ) as Forcefield;
				if (forcefieldInstance == null || forcefieldInstance.forcefieldOn == true)
					BlowUp(-1);
			}
		}
	}
	
	
	/// <summary>
	/// Lava and sand are handled on every peer. Everything else is decided only offline or on the
	/// server and reaches clients through RPCs.
	/// </summary>
	public void  OnTriggerEnter (Collider other) {
		
		bool ghosted = powerups.IsGhosted();

		if (other.tag == "Lava" && !ghosted){
			onLava = true;
			Debug.Log("On the lava!");
			MakeSparks();
			audioSource.PlayOneShot(ghostSound);
			Instantiate( flash, transform.position, transform.rotation );
		}
		else if (other.tag == "Sand" && !ghosted){
			onSand = true;
			Debug.Log("On sand!");
		}
		else if ( !Network.isClient){
			WallScript lastWallScript = null;
			if (currentWall != null)
				lastWallScript = currentWall.GetComponent(typeof(WallScript)) as WallScript;
			
			// Falling is checked before alreadyCrashed, so a bike that already crashed can still
			// fall. The buffered RPC reaches clients who join later.
			if (other.tag == "TriggersFall") {
				Fall();
				if (Network.isServer)
					networkView.RPC("Fall", RPCMode.OthersBuffered);
			}
			else if (alreadyCrashed) {
				return;
			}
			else if (other.tag == "Powerup"){
				// Each Powerup trigger applies its own effect to this bike.
				var powerup = other.GetComponent(typeof(Powerup)) as Powerup;
				powerup.PowerupAction(this);			
			}
			else if (other.tag == "Flip"){
				Flip();
			}
			else if (other.tag == "Coin"){
				numCoinsCollected++;
				Debug.Log("Number of coins collected: "+numCoinsCollected);
				audioSource.PlayOneShot(coinCollectionSound);
				Destroy(other.gameObject);
			}
			else if (other.tag == "Forcefield")
				return;
			else if (other.tag == "Objective")
				return;
			else if (other.tag == "Player" && other.transform.rotation == transform.rotation){
				// A bike touching another bike with the same rotation only throws sparks; it does
				// not crash.
				MakeSparks();
			}
			else if (powerups.IsGhosted() && other.tag != "Death") {
				audioSource.PlayOneShot(ghostSound);
				Instantiate( flash, transform.position + BikeForwardDirection()*2, transform.rotation );
			}
			else {
				// Crashing with a non-juggernaut power-up active sets alreadyCrashed, so later
				// triggers return early. The current crash still proceeds below.
				if (powerups.IsUsingPowerup() && !powerups.IsJuggernaut())
					alreadyCrashed = true;
			
				// A slow unpowered bike simply stops on contact.
				if (!powered && speed < bumpSpeed )
					speed = 0;
				else {
					WallScript otherWallScript = other.gameObject.GetComponent(typeof(WallScript)) as WallScript;
					// Breaks through when juggernaut, or when the hit is not tagged Arena Wall,
					// the bike is already blown up, faster than 70 or hitting a fading wall, and
					// lava time remains. Exactly 70 does not qualify. Every other case explodes
					// with kick-back sign 1.
					if (((other.tag != "Arena Wall" || other.tag == "Walls") 
								&& (wasBlownUp || speed > 70 || (otherWallScript != null && otherWallScript.IsFading())) 
								&& remainingLavaTime > 0) || powerups.IsJuggernaut()) {
						
						// Breaking a fading wall is free. Breaking a solid one without juggernaut
						// starts the delayed blow-up.
						if (!powerups.IsJuggernaut())
							if (otherWallScript == null || !otherWallScript.IsFading())
								BlowUpDelayed(lastWallScript);
						
						// Cuts a wallHoleSize gap at the bike position and shows fire in the wall
						// owner's color. The server mirrors the effect to clients.
						if (otherWallScript != null){
							otherWallScript.Split(transform.position, wallHoleSize);
							var color = otherWallScript.owner.BikeColor();
							breakWall(color.r, color.g, color.b, color.a );
							if (Network.isServer)
								networkView.RPC("breakWall", RPCMode.Others, color.r, color.g, color.b, color.a);
						}
					} else {
						BlowUp(1);
					}
				}
			}
		}
	}
	
	
	[RPC]
	public void breakWall(float r, float g, float b, float a){
		var hole = (GameObject) Instantiate( fireTrailPrefab );
		(hole.GetComponent(typeof(FireTrail)) as FireTrail).BeginTrail(
						null, 1, 
						new Color(r,g,b,a), 
						true
						);
		// Wider random velocity and 5-second particle lifetime for the break effect; the hole is
		// placed at the bike.
		hole.particleEmitter.rndVelocity = new Vector3(5, 5, 5);
		hole.particleEmitter.maxEnergy = 5;
		hole.transform.position = transform.position;
		audioSource.PlayOneShot(crashSound);
		Instantiate( flash, transform.position + BikeForwardDirection()*2, transform.rotation );
	}
	
	
	/// <summary>
	/// The current segment fades and the previous one goes to the wall layer. Clearing currentWall
	/// stops Update's wall growth. JumpUpdate keeps lowering the bike, since falling blocks the
	/// landing test.
	/// </summary>
	[RPC]
	public void Fall() {
		var lastWallScript = (currentWall != null) ? currentWall.GetComponent(typeof(WallScript)) as WallScript : null;
		falling = true;
	
		if (lastWallScript)
			lastWallScript.StartFading();
		if (previousWall) {
			var lastPreviousWallScript = previousWall.GetComponent(typeof(WallScript)) as WallScript;
			lastPreviousWallScript.SetToWallLayer();
		}
		currentWall = null;
	}
	
	/// <summary>
	/// Guarded by wasBlownUp, so it runs once. It fakes lava with 0.5 s left, so UpdateLava
	/// explodes the bike half a second later unless ghosted, and cuts speed by 20%. wasBlownUp also
	/// stops turns, wall growth and new segments.
	/// </summary>
	private void BlowUpDelayed(WallScript wallScript){
		if (!wasBlownUp){
			onLava = true;
			remainingLavaTime = 0.5f;
			speed *= 0.8f;
			wasBlownUp = true;
			if (wallScript != null)
				wallScript.StartFading();
			MakeSparks();
		}
	}
	
	[RPC]
	void BlowUp(int kickBackSign) {
		// Buffered relay, so clients joining later also see this bike destroyed.
		if (Network.isServer)
			networkView.RPC("BlowUp", RPCMode.OthersBuffered, kickBackSign);
		var lastWallScript = (currentWall != null) ? currentWall.GetComponent(typeof(WallScript)) as WallScript : null;
		
		// Create the explosion
		var explosionInstance = (Explosion) Instantiate (explosion, transform.position, transform.rotation);
		explosionInstance.renderer.material.SetColor("_TintColor", trailColor);
		var explosionScript = (explosionInstance.GetComponent(typeof(Explosion)) as Explosion);
		// The explosion inherits the bike's velocity. kickBackSign is -1 from lava or force fields
		// and 1 from a wall crash.
		explosionScript.movingVelocity = BikeForwardDirection()*speed;
		explosionScript.kickBackSign = kickBackSign;

			
		if (lastWallScript != null)
			lastWallScript.StartFading();
		SendDeathMessage();
		// Hides the bike and mutes its child sounds, then deactivates the object. This stops
		// further updates and makes IsAlive false.
		var renderers = gameObject.GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer rend in renderers)
			rend.enabled = false;
		var sounds = gameObject.GetComponentsInChildren(typeof(AudioSource));
		foreach (AudioSource sound in sounds)
			sound.enabled = false;
		gameObject.collider.enabled = false;
		gameObject.active = false;
		
		if (bikeCam != null)
			(bikeCam.GetComponent(typeof(CameraScript)) as CameraScript).target = null;
	}
	
	/// <summary>
	/// Looks up the object named Moderator and reports the crash. It also zeroes the field of view
	/// of each camera following this bike.
	/// </summary>
	void SendDeathMessage() {
		var moderator = (GameModerator) GameObject.Find("Moderator").GetComponent(typeof(GameModerator));
		moderator.BikeCrashed(this);
		
		// Reset FOV
		CameraScript[] gameCameras = FindObjectsOfType(typeof(CameraScript)) as CameraScript[];
		foreach (CameraScript camera in gameCameras) {
			if (camera.target == this.gameObject) {
				var cameraEffects = (CameraEffects) camera.gameObject.GetComponent(typeof(CameraEffects));
				cameraEffects.SetFOV(0);
			}
		}
		
		// Lowers the influence weight by deathInfluence at the death point's x/z.
		if (influenceMap != null)
			influenceMap.IncrementWeight(new Vector2(transform.position.x, transform.position.z), -this.deathInfluence);
	}
	
	
	void SendLotteryWinMessage(int amount) {
		var moderator = (GameModerator) GameObject.Find("Moderator").GetComponent(typeof(GameModerator));
		moderator.WonLottery(this, amount);
	}
	
	/// <summary>
	/// Saves the previous color only when exactly one power-up is stacked. Every segment shares
	/// these two material copies, so all of this bike's walls recolor at once, and each owned wall
	/// plays a 0.5 s static effect.
	/// </summary>
	public void  ChangeWallColor(Color trailColor) {
		
		// Store the color for when the power-up wears off
		if ( powerups.powerupStack.Count == 1 )
			lastColor = this.trailColor;
		
		// Change color of the wall		
		this.trailColor = trailColor;
	
		wallMaterial.color = this.trailColor;
		wallMaterial.SetColor("_Emission", this.trailColor);
		wallGhostMaterial.color = this.trailColor;
		wallGhostMaterial.SetColor("_Emission", this.trailColor);
		
		// Show the effect of color change
		
		WallScript[] walls = FindObjectsOfType(typeof(WallScript)) as WallScript[];
		foreach (WallScript wall in walls) {
			if (wall.owner == this)
				wall.staticAnimation.StartStatic(0.5f);
		}
	}
	
	/// <summary>
	/// Resizes only walls whose owner is this bike, playing the same static effect.
	/// </summary>
	public void ChangeWallSize(float scaleFactor) {
		WallScript[] walls = FindObjectsOfType(typeof(WallScript)) as WallScript[];
		for (int i=0; i < walls.Length; i++) {
			WallScript wall = walls[i];
			if (wall.owner == this) {
			
				wall.ChangeSize(scaleFactor);
				wall.staticAnimation.StartStatic(0.5f);
			}
		}
	}
		
	// **************** Power-ups ***************//
	
	
	public void Flip(){
		// Rolls the bike 90° about its forward axis, or back when already flipped. A new segment
		// is started because the old one has the previous orientation.
		transform.Rotate(forwardVector, (!flipped?  90f : -90f));
		
		CreateNewWall();

		flipped = !flipped;
		
		CameraScript[] gameCameras = FindObjectsOfType(typeof(CameraScript)) as CameraScript[];
		foreach (CameraScript camera in gameCameras) {
			if (camera.target == this.gameObject )
				camera.jumping = true;
		}
	}
	
	/// <summary>
	/// Ducking only does anything while flipped.
	/// </summary>
	public void Duck(){
		if (flipped)
			FlippedDuck();
	}
	
	/// <summary>
	/// Shifts sideways along the local X axis by flipped_dy, which looks vertical while rolled,
	/// then starts a new segment. It is refused until minDuckDistance has been covered since the
	/// last turn or shift.
	/// </summary>
	public void FlippedJump(){
		if (distanceSinceLastTurn < minDuckDistance || wasBlownUp)
			return;
	
		transform.Translate(Vector3.right*flipped_dy);
		CreateNewWall();
		distanceSinceLastTurn = 0;
	}
	
	public void FlippedDuck() {
		if (distanceSinceLastTurn < minDuckDistance || wasBlownUp)
			return;
		
		transform.Translate(Vector3.right*-flipped_dy);
		CreateNewWall();
		distanceSinceLastTurn = 0;
	}
	
	
	/// <summary>
	/// Powered: bikeAcceleration minus quadratic drag. Unpowered: braking grows with √v and v³, so
	/// a fast coasting bike slows sharply. At 55.5 it is -3 · 0.0012337 · (7.45 + 170954) ≈ -633.
	/// </summary>
	float AccelerationFunction(float currentSpeed)
	{
		if (!powered)
			return -3 * dragFactor * (Mathf.Pow(currentSpeed,.5f) + currentSpeed*currentSpeed*currentSpeed);
		else
			return bikeAcceleration - dragFactor * currentSpeed * currentSpeed;
	}
	
	/// <summary>
	/// Only the first call plays the sound. Nothing shown sets powered back to true.
	/// </summary>
	public void PowerDown() {
		if (powered){
			powered = false;
			audioSource.PlayOneShot(powerDownSound);
		}
	}
	
	public float AccelerationOutput(){
		return AccelerationFunction(this.speed);
	}
	
	/// <summary>
	/// Classic fourth-order Runge–Kutta over one frame, with stages at the start, two at the half
	/// step and one at the full step. From rest with base acceleration, each stage is about 3.8, so
	/// the speed gain is about 3.8·dt.
	/// </summary>
	float IntegrateSpeed(float timeStep)
	{
		var a = AccelerationFunction(this.speed);
		var b = AccelerationFunction(this.speed + a*timeStep*0.5f);
		var c = AccelerationFunction(this.speed + b*timeStep*0.5f);
		var d = AccelerationFunction(this.speed + c*timeStep);
		return speed + (a+2*b+2*c+d)*timeStep/6;
	}
	
	/// <summary>
	/// Rebuilt every frame. Jumping gives zero thrust and aims both bolts at the floor. Unpowered
	/// gives zero thrust and pulls the bolts back in.
	/// </summary>
	void UpdateAcceleration()
	{
		var sense = gameObject.GetComponent(typeof(ObstacleDetector)) as ObstacleDetector;
		
		RaycastHit surfaceHit;
		if (jumping) {
			bikeAcceleration = 0;
			surfaceHit = sense.FloorRaycastHit();
			leftBoltScript.target = surfaceHit.point;
			leftBoltScript.EnableLight(0);
			rightBoltScript.target = surfaceHit.point;
			rightBoltScript.EnableLight(0);
		}
		else if (!powered) {
			bikeAcceleration = 0;
			leftBoltScript.target = this.transform.position;
			leftBoltScript.DisableLight();
			rightBoltScript.target = this.transform.position;
			rightBoltScript.DisableLight();
		}
		else {
			float leftAcceleration;
			// Bonus = 4.8 - (4.8 / 3.6)·distance. At 1.8 this gives 2.4, and bolt intensity 2.4 /
			// 4.8 = 0.5.
			if (sense.LeftObstacleRaycastHit().collider != null && sense.LeftObstacleDistance() <= wallAccelerationBonusMaximumDistance) {
				leftAcceleration = -(wallAccelerationBonusIncrement / wallAccelerationBonusMaximumDistance)
								*sense.LeftObstacleDistance() + wallAccelerationBonusIncrement;
			
				surfaceHit = sense.LeftObstacleRaycastHit();
				if (surfaceHit.collider != null && surfaceHit.collider.tag == "Arena Wall")
					leftAcceleration *= arenaWallBonusFactor;
			
				leftBoltScript.target = surfaceHit.point;
				leftBoltScript.EnableLight(leftAcceleration / wallAccelerationBonusIncrement);
			}
			else {
				leftAcceleration = 0;
				leftBoltScript.target = this.transform.position;
				leftBoltScript.DisableLight();
			}
			
			float rightAcceleration;
			if (sense.RightObstacleRaycastHit().collider != null && sense.RightObstacleDistance() <= wallAccelerationBonusMaximumDistance) {
				rightAcceleration = -(wallAccelerationBonusIncrement / wallAccelerationBonusMaximumDistance)
								*sense.RightObstacleDistance() + wallAccelerationBonusIncrement;
				surfaceHit = sense.RightObstacleRaycastHit();
				if (surfaceHit.collider != null && surfaceHit.collider.tag == "Arena Wall")
					rightAcceleration *= arenaWallBonusFactor;
				rightBoltScript.target = surfaceHit.point;
				
				rightBoltScript.EnableLight(rightAcceleration / wallAccelerationBonusIncrement);
			}
			else {
				rightAcceleration = 0;
				rightBoltScript.target = this.transform.position;
				rightBoltScript.DisableLight();
			}
		
			// Hugging walls on both sides at distance 0 gives 3.8 + 4.8 + 4.8 = 13.4. That raises
			// terminal speed to 55.5·√(13.4 / 3.8) ≈ 104, before any power-up bonus.
			bikeAcceleration = bikeBaseAcceleration + leftAcceleration + rightAcceleration;
			if(powerups.IsUsingPowerup())
				bikeAcceleration += powerups.currentPowerup.accelerationBonus;
		}
	}	
	
	public Color BikeColor() { return bikeColor; }
	public float Speed() { return speed; } // meters per second
	public float Drag() { return dragFactor; } 
	  
	/// <summary>
	/// World sizes: Length = 5.2 · 0.35 = 1.82 and Width = 2.1 · 0.35 = 0.735.
	/// </summary>
	public static float Length() { return bikeBoxSizeZ*bikeScaleZ; }
	public static float Height() { return  bikeBoxSizeZ*bikeScaleZ; }
	public static float Width() { return bikeBoxSizeX*bikeScaleX; }
	
	// Velocity
	public Vector3 Velocity() {
		var velocity = transform.TransformDirection(BikeScript.forwardVector);
		velocity *= speed;
		return velocity;
	}
	
	// Motion
	public bool Powered() { return powered; }
	// A bike that blew up is deactivated.
	public bool IsAlive() { return gameObject.active; }
	
	// World space coordinates
	public Vector3 BikeFront() { return transform.TransformPoint(BikeScript.forwardVector*(bikeBoxSizeZ/2)); }
	/// <summary>
	/// Front center dropped 2.16 local units to floor level, 0.756 in world units after scaling.
	/// </summary>
	public Vector3 BikeFrontFloor() { return transform.TransformPoint(BikeScript.forwardVector*(bikeBoxSizeZ/2) - BikeScript.upVector*(bikeBoxSizeY*BikeScript.floorFactor)); }
	
	public Vector3 BikeLeftFront() { return transform.TransformPoint(BikeScript.forwardVector*(bikeBoxSizeZ/2) - BikeScript.rightVector*(bikeBoxSizeX/2)); }
	public Vector3 BikeRightFront() { return transform.TransformPoint(BikeScript.forwardVector*(bikeBoxSizeZ/2) + BikeScript.rightVector*(bikeBoxSizeX/2)); }
	
	public Vector3 BikeRear() { return transform.TransformPoint(-BikeScript.forwardVector*(bikeBoxSizeZ/2)); }
		
	// World space directions
	public Vector3 BikeForwardDirection() { return transform.TransformDirection(BikeScript.forwardVector);  }
	public Vector3 BikeLeftDirection() {  return transform.TransformDirection(-BikeScript.rightVector); }
	public Vector3 BikeRightDirection() {  return transform.TransformDirection(BikeScript.rightVector); }
	public Vector3 BikeRearDirection() { return transform.TransformDirection(-BikeScript.forwardVector); }
	
	// Rear corners and floor corners	
	public Vector3 BikeRightRear() { 
		return transform.TransformPoint( 
				BikeScript.rightVector*(bikeBoxSizeX*0.5f)
				- BikeScript.forwardVector*(bikeBoxSizeZ*0.5f)
		); 
	}
	
	public Vector3 BikeLeftRear() { 
		return transform.TransformPoint(
				- BikeScript.rightVector*(bikeBoxSizeX*0.5f)
				- BikeScript.forwardVector*(bikeBoxSizeZ*0.5f)
		);
	}
	public Vector3 BikeRightRearFloor() 
		{ return transform.TransformPoint(
				BikeScript.rightVector*(bikeBoxSizeX*0.5f) 
				- BikeScript.forwardVector*(bikeBoxSizeZ*0.5f) 
				- BikeScript.upVector*(bikeBoxSizeY*BikeScript.floorFactor)
		); 
	}
	
	public Vector3 BikeLeftRearFloor() 
		{ return transform.TransformPoint(
				-BikeScript.rightVector*(bikeBoxSizeX*0.5f) 
				- BikeScript.forwardVector*(bikeBoxSizeZ*0.5f) 
				- BikeScript.upVector*(bikeBoxSizeY*BikeScript.floorFactor)
			); 
	}
	
	// Fixed Point for Rotation: A point that remains fixed in the world space during a turn
	public Vector3 RotationFixedPoint() { 
		// A point 0.3 · 5.2 = 1.56 local units behind the pivot. Rotating around it keeps it
		// fixed, and CreateNewWall starts the next segment there, so consecutive segments meet.
		return transform.TransformPoint(new Vector3(0, 0, -0.3f * BikeScript.bikeBoxSizeZ));
	}


	/// <summary>
	/// Projects 0.75 · 1.82 ≈ 1.37 world units ahead of the front.
	/// </summary>
	public Vector3 BikeForwardPoint() { return BikeFront() + (Length()*0.75f)*BikeForwardDirection();}
		
		
	// Synchronization Section
	public void OnSerializeNetworkView ( BitStream stream, NetworkMessageInfo info ) {
		// Writer and reader must each serialize exactly one float. The writer sends 0 when it has
		// no segment.
		float wallLength = 0f;
		WallScript wallScript = CurrentWallScript();
		if (stream.isWriting) {
			// Sending data
			if (wallScript != null)
				wallLength = CurrentWallScript().GetLength();
			stream.Serialize(ref wallLength);
		}
		else {
			// Client receiving data
			stream.Serialize(ref wallLength);
			// The client copies the server's segment length. Because the segment ends at the bike,
			// its end point is where the bike should be.
			if (wallScript != null){
				wallScript.SetLength( wallLength );
				var epsilonPosition = 3f;
				var end = wallScript.EndPoint();
				
				
				// Small x/z drift up to 3 units on each axis is tolerated. Y is never touched, so
				// jump height stays local.
				if (Mathf.Abs(transform.position.x - end.x) <= epsilonPosition
				 && Mathf.Abs(transform.position.z - end.z) <= epsilonPosition ) {
				}
				else {
					// A larger drift snaps the bike onto the segment's end point.
					var position = transform.position;
					position.x = end.x;
					position.z = end.z;
					transform.position = position;
				}
				
			}
		}
	}  
}
