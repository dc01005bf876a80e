using UnityEngine;
using Boo.Lang.Runtime;

/// <summary>
/// Computer opponent driven by an EvolvingBikeBrain; fixed rules (lava, beacons, powerups) override
/// the brain, and its fitness is registered when it is disabled.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(BikeScript))]
public class AIPlayer3 : MonoBehaviour {
	
	public float responseTime = 0.08f;  // How quickly should the bike turn after making a decision?
	public float minPKDistance = 20.0f;
	public float minPKTime = 1.0f;
	
	private BikeScript bikeScript;  // The bike script attached to the bike.
	private EvolvingBikeBrain brain; // The new lifeform.
	private bool turnOrder;
	/// <summary>
	/// A decision counts as successful once the bike has lived this long after it.
	/// </summary>
	private float timeBeforeSuccessful = 5.0f;
	private EvolvingBikeBrain.BikeState aistate;
	
	public AudioSource scream;
	private float timeSinceLastScream;
	
	public virtual void Awake() {
		bikeScript = GetComponent(typeof(BikeScript)) as BikeScript;	
	}
	
	public virtual void Start() 
	{
		aistate = new EvolvingBikeBrain.BikeState();
		// A negative start gives extra time before the first decision, so bikes do not all decide
		// on the same frame.
		aistate.decisionTime = Random.Range(-5.0f,5.0f);  // We want the bikes to turn on random frames, not on the same frame every time.
		aistate.obstacleDistances = new float[6];
		aistate.turnCounts = new int[2];
		aistate.influences = new float[3];
		
		brain = new EvolvingBikeBrain(BikeEvolver.NextBikeWeights);
		StartCoroutine( brain.Think() );
	}
	
	public virtual void OnEnable() 
	{
		// Brain is null on the first enable, before Start runs; Start begins the thinking itself.
		if (brain != null)
			StartCoroutine( brain.Think() );
	}
	
	public virtual void OnDisable()
	{
		Debug.Log("AI was disabled!");
		// Start must have run, or brain is null here.
		brain.StopThinking();
		RegisterToEvolve();
	}
	
	/* This function is called when the bike gets a kill. (Who would have thought that one?)
	 * It evaluates if the bike deserves reward for getting a kill quickly.
	 */
	public virtual void UpdateKills(Vector3 enemyPos)
	{
		float sqrDist = (transform.position - enemyPos).sqrMagnitude;
		Debug.Log("Distance to death = " + Mathf.Sqrt(sqrDist));
		// A kill counts for fitness only within minPKDistance and within minPKTime of the last
		// decision.
		if (sqrDist < (minPKDistance * minPKDistance) && (aistate.decisionTime < minPKTime))
		{
			numKills++;
			Debug.Log("AI got a kill!");
		}
	}
	
	private int numSuccessfulDecisions, numDecisions, numKills;
	private float lifetime;
	
	public virtual void Update() {
		// Does nothing while paused, so decisionTime and lifetime do not grow.
		if (Time.timeScale == 0)
			return;
		
		timeSinceLastScream += Time.deltaTime;
		
		UsesPowerups usesPowerups = bikeScript.gameObject.GetComponent(typeof(UsesPowerups)) as UsesPowerups;
		for (int i=0; i<usesPowerups.holdingPowerups.Length; i++) {
			if(usesPowerups.ShouldUsePowerup(i)){
				usesPowerups.triggerPowerUp(i);
				// IMPRTANT: Can only use one powerup per frame. May need to change later
				break;
				
			}
		}
		
		
		ObstacleDetector obstacleDetector = bikeScript.gameObject.GetComponent(typeof(ObstacleDetector)) as ObstacleDetector;
		aistate.canJump = CanJump(obstacleDetector);
		aistate.orders = Mood(obstacleDetector);
		// decisionTime grows every frame and goes back to 0 after each turn or jump.
		aistate.decisionTime = aistate.decisionTime + Time.deltaTime;
		aistate.obstacleDistances[0] = obstacleDetector.FrontObstacleDistance();
		aistate.obstacleDistances[1] = obstacleDetector.LeftObstacleDistance();
		aistate.obstacleDistances[2] = obstacleDetector.RightObstacleDistance();
		aistate.obstacleDistances[3] = obstacleDetector.ForwardLeftObstacleDistance();
		aistate.obstacleDistances[4] = obstacleDetector.ForwardRightObstacleDistance();
		aistate.obstacleDistances[5] = obstacleDetector.FrontArenaBoundsDistance();
		aistate.influences[0] = bikeScript.influenceMap.GetCost(new Vector2(transform.position.x, transform.position.z), bikeScript.BikeFront());
		aistate.influences[1] = bikeScript.influenceMap.GetCost(new Vector2(transform.position.x, transform.position.z), bikeScript.BikeLeftDirection());
		aistate.influences[2] = bikeScript.influenceMap.GetCost(new Vector2(transform.position.x, transform.position.z), bikeScript.BikeRightDirection());
		aistate.bikeDistances = obstacleDetector.PlayerDistances();
		
		switch (aistate.orders)
		{
			case EvolvingBikeBrain.AIOrders.TURN_LEFT:
			case EvolvingBikeBrain.AIOrders.AVOID_RIGHT:
				GoLeft(true);
				break;
			case EvolvingBikeBrain.AIOrders.TURN_RIGHT:
			case EvolvingBikeBrain.AIOrders.AVOID_LEFT:
				GoRight(true);
				break;
			case EvolvingBikeBrain.AIOrders.JUMP:
				bikeScript.Jump();
				break;
			default:
				// The brain gets the state only when no rule has given an order.
				brain.Update(aistate);
				break;
		}
		lifetime += Time.deltaTime;
		// Marks one pending decision as successful once the bike survives long enough, or when
		// more than 10 are pending; successes never exceed decisions.
		if ((aistate.decisionTime > timeBeforeSuccessful || numDecisions - numSuccessfulDecisions > 10) && numDecisions > numSuccessfulDecisions)
		{
			numSuccessfulDecisions++;
		}
		// Waits at least responseTime after the last decision, and never lets the brain act on a
		// frame where a rule gave an order.
		if (aistate.decisionTime < responseTime || aistate.orders != EvolvingBikeBrain.AIOrders.NONE)
			return;
		bool left = brain.ShouldTurnLeft;
		bool right = brain.ShouldTurnRight;
		// Which side is tried first alternates, so when the brain asks for both neither side
		// always wins; the first turn sets decisionTime to 0, which blocks the second.
		if (turnOrder)
		{
			GoLeft(left);
			GoRight(right);
		}
		else {
			GoRight(right);
			GoLeft(left);
		}
		
		
		if (brain.ShouldJump)
		{
			bikeScript.Jump();
			aistate.decisionTime = 0.0f;
			numDecisions++;
			if (aistate.canJump==false)
				Debug.Log("Jumping when we shouldn't be!");
			else
				Debug.Log("Jumping " + obstacleDetector.FrontObstacleDistance() + " " + transform.rotation);
		}
	}

	private void GoLeft(bool left)
	{
		// Zero means a turn or jump already happened this frame; this allows at most one turn per
		// frame.
		if (left && aistate.decisionTime != 0.0f)
		{
			bikeScript.TurnLeft();
			aistate.decisionTime = 0.0f;
			aistate.turnCounts[0]++;
			numDecisions++;
			turnOrder = !turnOrder;
		}
	}

	private void GoRight(bool right)
	{
		if (right && aistate.decisionTime != 0.0f)
		{
			bikeScript.TurnRight();
			aistate.decisionTime = 0.0f;
			aistate.turnCounts[1]++;
			numDecisions++;
			turnOrder = !turnOrder;
		}
		
	}
	
	public virtual void RegisterToEvolve()
	{
		BikeEvolver.Register(brain, BikeEvolver.EvaluateFitness(lifetime, numSuccessfulDecisions, numKills));
	}

	/// <summary>
	/// Fixed rules in priority order: lava, then what lies ahead, left and right. NONE lets the
	/// brain decide.
	/// </summary>
	public virtual EvolvingBikeBrain.AIOrders Mood(ObstacleDetector obstacleDetector) {
		EvolvingBikeBrain.AIOrders order;
		RaycastHit frontHit = obstacleDetector.FrontObstacleRaycastHit();
		RaycastHit leftHit = obstacleDetector.LeftObstacleRaycastHit();
		RaycastHit rightHit = obstacleDetector.RightObstacleRaycastHit();
		
		/* First priority is to get off the lava.
		 */
		if (bikeScript.onLava) {
			// Turns toward a side only when the lava ends closer on that side and at least a bike
			// length remains before the obstacle there.
			if (obstacleDetector.LeftLavaDistance() < obstacleDetector.RightLavaDistance()
					&& obstacleDetector.LeftLavaDistance() < obstacleDetector.FrontLavaDistance()
					&& (obstacleDetector.LeftObstacleDistance() - 
					obstacleDetector.LeftLavaDistance() > BikeScript.Length()))
				order = EvolvingBikeBrain.AIOrders.TURN_LEFT;
			else if (obstacleDetector.RightLavaDistance() < obstacleDetector.LeftLavaDistance()
					&& obstacleDetector.RightLavaDistance() < obstacleDetector.FrontLavaDistance()
					&& (obstacleDetector.RightObstacleDistance() - 
					obstacleDetector.RightLavaDistance() > BikeScript.Length()))
				order = EvolvingBikeBrain.AIOrders.TURN_RIGHT;
			else if (obstacleDetector.FrontObstacleDistance() - 
					obstacleDetector.FrontLavaDistance() < BikeScript.Length())
				order = EvolvingBikeBrain.AIOrders.JUMP;
			else
				order = EvolvingBikeBrain.AIOrders.GO_STRAIGHT;
		}
		else { // Yes, it was worth indenting for this
			// Target powerups if they are near.
			if (frontHit.collider != null) {
				if (frontHit.collider.tag == "Powerup") {
					order = EvolvingBikeBrain.AIOrders.GO_STRAIGHT;
					return order;
				}
				if (frontHit.collider.GetComponent(typeof(Beacon)) != null) {
					Beacon beacon = (Beacon)frontHit.collider.GetComponent(typeof(Beacon));
					if (beacon.repelsAI) {
						// A repelling beacon ahead, within its distance now or after this frame's
						// travel, makes the bike scream and jump.
						if (obstacleDetector.FrontObstacleDistance() <= beacon.startRepelDistance 
						|| obstacleDetector.FrontObstacleDistance() - bikeScript.Speed() 
						* Time.deltaTime <= beacon.startRepelDistance) {
							Scream();
							order = EvolvingBikeBrain.AIOrders.JUMP;
							return order;
						}
					}
					if (beacon.attractsAI
					&& obstacleDetector.FrontObstacleDistance() <= beacon.maxAttractDistance) {
						// An attracting beacon ahead makes the bike try to accelerate; DISREGARD
						// falls through to the brain.
						bikeScript.powerups.TryUsePowerup(PowerupType.Acceleration);
						order = EvolvingBikeBrain.AIOrders.DISREGARD;
						return order;
					}
				}
			}
			if (leftHit.collider != null) {
				if (leftHit.collider.tag == "Powerup") {
					order = EvolvingBikeBrain.AIOrders.TURN_LEFT;
					return order;
				}
				if (leftHit.collider.GetComponent(typeof(Beacon)) != null) {
						Beacon beacon = (Beacon)leftHit.collider.GetComponent(typeof(Beacon));
						if (beacon.attractsAI 
						&& obstacleDetector.LeftObstacleDistance() <= beacon.maxAttractDistance
						&& obstacleDetector.LeftObstacleDistance() > beacon.minAttractDistance) {
							order = EvolvingBikeBrain.AIOrders.TURN_LEFT;
							return order;
						}
						// A side beacon repels only when it is within a quarter of its distance
						// and the opposite side is within two response times of travel.
						if (beacon.repelsAI
						&& obstacleDetector.LeftObstacleDistance() <= beacon.startRepelDistance * 0.25f
						&& obstacleDetector.LeftObstacleDistance() - bikeScript.Speed() 
						* Time.deltaTime <= beacon.startRepelDistance * 0.25f 
						&& obstacleDetector.RightObstacleDistance() < bikeScript.Speed() 
						* responseTime * 2) {
							order = EvolvingBikeBrain.AIOrders.AVOID_LEFT;
							return order;
						}				
				}
			}
			if (rightHit.collider != null) {
				if (rightHit.collider.tag == "Powerup") {
					order = EvolvingBikeBrain.AIOrders.TURN_RIGHT;
					return order;
				}
				if (rightHit.collider.GetComponent(typeof(Beacon)) != null) {
						Beacon beacon = (Beacon)rightHit.collider.GetComponent(typeof(Beacon));
						if (beacon.attractsAI 
						&& obstacleDetector.RightObstacleDistance() <= beacon.maxAttractDistance
						&& obstacleDetector.RightObstacleDistance() > beacon.minAttractDistance) {
							order = EvolvingBikeBrain.AIOrders.TURN_RIGHT;
							return order;
						}
						if (beacon.repelsAI
						&& obstacleDetector.RightObstacleDistance() <= beacon.startRepelDistance * 0.25f
						&& obstacleDetector.RightObstacleDistance() - 
						bikeScript.Speed() * Time.deltaTime <= beacon.startRepelDistance * 0.25f
						&& obstacleDetector.LeftObstacleDistance() < bikeScript.Speed() * responseTime * 2) {
							order = EvolvingBikeBrain.AIOrders.AVOID_RIGHT;
							return order;
						}				
				}
			}
			/* Otherwise, move randomly
			 */
			order = EvolvingBikeBrain.AIOrders.NONE;
		}
		return order;
	}
	
	/* For ease-of-use, AIs only have to call Scream() if they know it's a good idea.
	 * Scream() handles the logic to decide whether or not actually to scream.
	 * An AI still shouldn't rely entirely on Scream(), and this is on the honour system.
	 * Basically, an AI should check if it's a good idea to scream before calling this function.
	 * This function will figure out if it will and if it is noise/powered up enough.
	 */
	public virtual void Scream() {
		if (PlayerPrefs.GetInt("Screams") == 0 || !bikeScript.Powered())
			return;
		if (timeSinceLastScream >= 5) {
			Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAhhhh!!!!!");
			ulong delay = (ulong) (22050 * Random.value);
			scream.Play(delay);
			timeSinceLastScream = 0;
		}
	}

	// Estimate the distance travelled in a straight line given the initial speed and the time that the bike is in the air.
	private float FlightDistance(float currentSpeed, float flightTime) {
		float dragConst = bikeScript.Drag();
		float inverseDrag = 1/dragConst;
		return inverseDrag * Mathf.Log(dragConst * flightTime * currentSpeed + 1);
	}
	
	/* This checks to see if it's cool to jump.
	 * Who knew jumping was so difficult to implement?
	 */
	private bool CanJump(ObstacleDetector obstacleDetector) {
		// Jumping into a boundary is not cool.
		if (bikeScript != null) {
			RaycastHit hit = obstacleDetector.FrontObstacleRaycastHit();
			if (hit.collider != null) {
				// The obstacle is a wall
				if(hit.collider.tag == "Walls"
				 && hit.transform.GetComponent(typeof(WallScript)) != null)
				{
					WallScript wallScript = (WallScript)hit.transform.GetComponent(typeof(WallScript));
					// If it is near the end of the wall
					if((wallScript.Length()/2 - WallScript.wallThickness*2) 
						 < (transform.position + 
						  bikeScript.BikeForwardDirection() * hit.distance
						  - hit.transform.position).magnitude)
					 {
					 	return false;
					 }
				}
				if (hit.collider.tag == "Arena Wall" 
					|| hit.collider.tag == "Forcefield"
					|| hit.collider.tag == "Player") {
					return false;
				}
	
			}
		}

        // What distance would the bike travel if it leaped in the air?
		float flightTime = 2 * BikeScript.maxJumpHeight/bikeScript.JumpingSpeed();
		float forwardFlightDistance = FlightDistance(bikeScript.Speed(), flightTime);
		float backwardFlightDistance = FlightDistance(bikeScript.Speed(), 2 * flightTime);
		
		float maxBrochetteDistance = backwardFlightDistance - BikeScript.Length();
		if (maxBrochetteDistance <= 0)
			return false;
		
		/* If the actual obstacle is closer to the bike than the jump distance of
		 * the bike, then don't jump even if you have an opportunity.
		 */
		float deltaDist=Mathf.Abs(forwardFlightDistance-obstacleDetector.FrontObstacleDistance());
		// The obstacle ahead must be within 1.25 bike lengths of the landing point.
		if (deltaDist>BikeScript.Length()*1.25f)
			return false;

		/* If there is an arena wall in the way, the number of obstacles
		 * behind it is infinite, and our jump algorithm crashes.
		 * Try at least for arena walls 
		 */
		if (obstacleDetector.FrontArenaBoundsDistance() - backwardFlightDistance <= BikeScript.Length()*2)
	        return false;  // That wouldn't be very sporting now would it?

		/* Past the jump probability, skip checking the obstacles behind.
		 */
		if (Random.value > Constants.AIJumpProbability)
			return true;

		// Scans only half the far distance, unlike AIPlayer.
		RaycastHit[] brochette = obstacleDetector.FrontRaycastHitBrochette(maxBrochetteDistance/2);

		if (brochette == null)
			return false;

		for (int i = 0; i < brochette.Length; i++) {
			if (brochette[i].collider.tag == "Arena Wall" || brochette[i].collider.tag == "Forcefield") {
				return false; // Obstacle hit is an arena wall or forcefield
			}
			float impactDistance = Mathf.Abs(forwardFlightDistance - brochette[i].distance - BikeScript.Length()/2);
			if (impactDistance > BikeScript.Length() * 1.25f) {
				return false;  // This hits an obstacle later in the chain.
			}
		}

		return true;
	}
	
	public virtual void Main(){
		
	}
}
