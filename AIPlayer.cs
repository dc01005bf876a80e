using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

/// <summary>
/// Computer opponent that turns at random, turns away from nearby obstacles and jumps over short
/// runs of obstacles; needs a BikeScript on the same object.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(BikeScript))]
public class AIPlayer : MonoBehaviour {

	/// <summary>
	/// Mean waiting time of the exponential turn clock; with stayProb = exp(-dt/10.8), a 0.1 s step
	/// turns with chance about 0.9%.
	/// </summary>
	private float expectedActionTime = 10.8f;  // The expected time between when the player decides to turn generically (not because of an obstacle)
	private float expectedFeelLikeJumpingTime = 10.0f;   // The expected time betwen either when the player starts feeling like jumping or when the player checks to jump.
	[System.NonSerialized]
	public static float spiralChanceReduction = 0.1f;  // The extent to which spiraling influences the player's choice of which direction it wants to turn
	[System.NonSerialized]
	public static float frontChickenDistance = 0.3f;   // The distance from the bike at which the player will wuss out and turn
	[System.NonSerialized]
	public static float sideChickenDistance  = BikeScript.Length() * 1.3333f; // The distance from which the bike will constantly start looking for an opportunity to turn from
	[System.NonSerialized]
	public static float spiralExplorationImpulse = 0.05f;  // The probability that a bike will explore despite having spiraled many times
	
	private BikeScript bikeScript;  // The bike script attached to the bike.
	/// <summary>
	/// Counts same-direction turns in a row; a turn in the other direction resets it to zero
	/// instead of counting down.
	/// </summary>
	private int spiralDetector;     // Positive means spiraling left, negative means spiraling right, zero means not spiraling.
	private bool feelLikeJumping;   // Whether or not the player wants to jump.
	
	public float lastLeftDistance;    // The distance from the bike on the left that the bike saw the last time around.
	public float lastRightDistance;   // The distance from the bike on the right that the bike saw the last time around.
	
	public AudioSource scream;
	
	public enum DifficultySetting { EASY, MEDIUM }
	// MEDIUM is the AI as NewMenu's game plays it; an EASY bike never jumps, so it cannot leap out of a
	// box it is caught in.
	public DifficultySetting difficulty = DifficultySetting.MEDIUM;
	private float timeSinceLastScream;
	
	private bool justTurned;
	
	public virtual void Awake() {
		timeSinceLastScream = 0;
		// Starts the previous side distances as very large, so the first frame never sees a wall
		// that just ended and never makes an opportunity turn.
		lastLeftDistance = 10000000;
		lastRightDistance = 10000000;
		feelLikeJumping = false;
		spiralDetector = 0;
    	bikeScript = GetComponent(typeof(BikeScript)) as BikeScript;	
	}
	
	public virtual IEnumerator Start() {
		// Keeps Update from running during the 1.5 s delay; the engine re-enables the component
		// when the coroutine finishes.
		enabled = false;
		yield return new WaitForSeconds(1.5f);  // Needed so that the AI players have some time to hit roundstart
		enabled = true;
	}
	
	public virtual void Update() {
        ObstacleDetector obstacleDetector = bikeScript.gameObject.GetComponent(typeof(ObstacleDetector)) as ObstacleDetector;
        ThinkWhatToDo(obstacleDetector);
        // Saved after thinking, so the next frame's opportunity check compares the new side
        // distances with this frame's.
        lastLeftDistance = obstacleDetector.LeftObstacleDistance();
        lastRightDistance = obstacleDetector.RightObstacleDistance();
        timeSinceLastScream += Time.deltaTime;
	}

	// The actual engine of the AI.
	public virtual void ThinkWhatToDo(ObstacleDetector obstacleDetector) {
		// If we see that we're coming up to an obstacle, then turn away from it.
		if (obstacleDetector.ForwardLeftObstacleDistance() <= 1.5f * sideChickenDistance
		 && obstacleDetector.ForwardRightObstacleDistance() <= 1.5f * sideChickenDistance 
		 && Random.value < 0.75f) {
			// Hemmed in on both front diagonals, the bike turns on 75% of frames; on the other 25%
			// it falls through to the normal clock and jump logic.
			MakeRandomTurn(obstacleDetector);
		}
		else {
			float turningChoice = Random.value;
				
			/* Chance of jumping we have to make quick decisions */
			bool didJump = false;
			if (!feelLikeJumping) {									
				// Chance of not getting the urge to jump this frame; squaring it, for a long
				// spiral or walls on both sides, makes the urge come faster (0.99 becomes 0.98).
				float impulseProb = Mathf.Exp(-Time.deltaTime/expectedFeelLikeJumpingTime);
				// To some extent, the player resents spiraling.
				if (Mathf.Abs(spiralDetector) > 2)
					impulseProb *= impulseProb;
				if (obstacleDetector.LeftObstacleDistance() <= sideChickenDistance && obstacleDetector.RightObstacleDistance() <= sideChickenDistance)
					impulseProb *= impulseProb;
				if (turningChoice > impulseProb)
					feelLikeJumping = true;
			}
			else if (difficulty != DifficultySetting.EASY)
				didJump = TryJump(obstacleDetector);
			
			// A jump ends this frame's thinking: no opportunity turn, no random turn.
			if (didJump) {
				
				return;  // Since you're not turning this round, you don't need to be worried about opportunity turns.
			}
			// Opportunity turns.
			if (!justTurned)
				StartCoroutine(ConsiderOpportunityTurn(obstacleDetector));
			else
				justTurned = false;
				
			/* There is an exponentially decaying chance at each timestep that the
			 * player will turn unless the player decides to jump or a wall requires it
			 */				
			float stayProb = Mathf.Exp(-Time.deltaTime/expectedActionTime);
			// Since the player resents spiraling, the probability of exploring goes up
			// if the player has been spiraling.
			if (Mathf.Abs(spiralDetector) > 5)
				stayProb = spiralExplorationImpulse + (1 - spiralExplorationImpulse) * stayProb;
			/* Check if there's a wall in front of the TRON character to encourage early
			 * cornering at the wall, to prevent fishtailing around the wall every time
			 */
			float forwardObstacleDistance = obstacleDetector.FrontObstacleDistance();
			RaycastHit hit = obstacleDetector.FrontObstacleRaycastHit();
			if (hit.collider != null) {
				/* This is added to prevent the character from
				 * freaking out and spazzing out the more bikes
				 * there are in the arena, since more bikes
				 * causes an AI to turn more
				 */
				BikeScript bike = 
							hit.collider.GetComponent(typeof(BikeScript)) as BikeScript;
				// When the obstacle ahead is another bike, its own motion for 1.5 frames plus the
				// front margin is subtracted, so oncoming bikes set off the forward turn earlier.
				if (bike != null)
					forwardObstacleDistance -= 
						(bike.Speed() * Time.deltaTime * 1.5f + frontChickenDistance);
			}
				
			// Turns when the random clock fires, or when 1.5 frames of travel would bring the bike
			// inside frontChickenDistance.
			if ((turningChoice > stayProb) 
					|| (forwardObstacleDistance - 1.5f * Time.deltaTime * bikeScript.Speed() < frontChickenDistance)) {
				MakeRandomTurn(obstacleDetector);
			}
		}
		
	}
	
	// Ponder if we might get a better spot to turn.
	private IEnumerator ConsiderOpportunityTurn(ObstacleDetector obstacleDetector) {
		float currentLeftDistance = obstacleDetector.LeftObstacleDistance();
		float currentRightDistance = obstacleDetector.RightObstacleDistance();
		// An opportunity is a side that was close last frame (under 1.5x) and is now open (over
		// 2x); it is taken with 60% chance after waiting one frame and checking again.
		if (lastLeftDistance < 1.5f * sideChickenDistance && currentLeftDistance > 2 * sideChickenDistance && Random.value < 0.6f) {
			// Waits one frame so a gap seen only for one frame is not turned into.
			yield return null;
			currentLeftDistance = obstacleDetector.LeftObstacleDistance();
			if (currentLeftDistance > 2 * sideChickenDistance)
				TurnLeft();
			else
				Debug.Log("Opportunity turn prevented");
		}
		// Can run after a left turn in the same coroutine; the right distance was read before that
		// turn.
		if (lastRightDistance < 1.5f * sideChickenDistance && currentRightDistance > 2 * sideChickenDistance && Random.value < 0.6f) {
			yield return null;
			currentRightDistance = obstacleDetector.RightObstacleDistance();
			if (currentRightDistance > 2 * sideChickenDistance)
				TurnRight();
			else
				Debug.Log("Opportunity turn prevented");
		}
	}

	/* This runs the jump algorithm. If the player feels
	 * like jumping, get ready to go into the handy helper functions
	 * below CanJump(). If all else fails, reset any boolean garbage
	 * and return true.
	 */
	private bool TryJump(ObstacleDetector obstacleDetector) {
		// The urge to jump stays set until a jump happens, so TryJump runs every frame until then.
		if (CanJump(obstacleDetector)) {
			bikeScript.Jump();
			Debug.Log(bikeScript.bikeName + ": Wiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiii!!!!");
			feelLikeJumping = false;
			// A jump breaks any spiral, so the turn count starts over.
			spiralDetector = 0;
			return true;
		}
		return false;
	}
	
	/* This checks to see if it's cool to jump.
	 * Who knew jumping was so difficult to implement?
	 */
	private bool CanJump(ObstacleDetector obstacleDetector) {
		// Trying to jump out of the arena is not cool.
		if (bikeScript != null) {
			RaycastHit hit = obstacleDetector.FrontObstacleRaycastHit();
			if (hit.collider != null && hit.collider.tag == "Arena Wall") {
        		return false;
			}
		}

        // What distance would the bike travel if it leaped in the air?
		float flightTime = 2 * BikeScript.maxJumpHeight/bikeScript.JumpingSpeed();
		float forwardFlightDistance = FlightDistance(bikeScript.Speed(), flightTime);
		// The far end of the scan uses twice the air time, to see obstacles past the landing
		// point.
		float backwardFlightDistance = FlightDistance(bikeScript.Speed(), 2 * flightTime);
		
		float maxBrochetteDistance = backwardFlightDistance - BikeScript.Length();
		if (maxBrochetteDistance <= 0)
			return false;
		
		RaycastHit[] brochette = obstacleDetector.FrontRaycastHitBrochette(maxBrochetteDistance);
		// Returns false when nothing lies ahead, so the bike only jumps when it has something to
		// clear.
		if (brochette == null || brochette.Length == 0)
			return false;
		
		Debug.Log(brochette.Length);
		for (int i = 0; i < brochette.Length; i++) {
			if (brochette[i].collider.tag == "Arena Wall") {
				return false;
			}
			// Distance between the landing point and the middle of the obstacle (half a bike
			// length past the hit); every hit must lie within 0.75 bike length of it.
			float impactDistance = Mathf.Abs(forwardFlightDistance - brochette[i].distance - BikeScript.Length()/2);
			if (impactDistance > BikeScript.Length() * 0.75f) {
				return false;
			}
		}

		return true;
	}		
	
	// Estimate the distance travelled in a straight line given the initial speed and the time that the bike is in the air.	
	private float FlightDistance(float currentSpeed, float flightTime) {
		float dragConst = bikeScript.Drag();
		float inverseDrag = 1/dragConst;
		// Distance under drag k that grows with the log: ln(k*t*v + 1)/k. For k=0.5, v=10, t=1:
		// ln(6)/0.5 ≈ 3.58, less than the 10 with no drag.
		return inverseDrag * Mathf.Log(dragConst * flightTime * currentSpeed + 1);
	}
	
	/* Turn right if the left is full, left if the right is full. If both are free,
	 * choose randomly, favouring the side with more space and the side that
	 * breaks a spiral. If both are full, scream and get ready to jump.
	 */
	// Randomly pick a direction to turn
	public virtual void MakeRandomTurn(ObstacleDetector obstacleDetector) {
		float leftDistance = obstacleDetector.LeftObstacleDistance();
		float rightDistance = obstacleDetector.RightObstacleDistance();
		
		// The margin of deltaTime * speed keeps the character from turning
		// tangentially, i.e. pointlessly, into an obstacle.
		if (leftDistance <= sideChickenDistance + Time.deltaTime * bikeScript.Speed()) {
			if (rightDistance > sideChickenDistance + 1.25f * Time.deltaTime * bikeScript.Speed()) {
				TurnRight();
				return;
			}
			else {
				Scream();
				feelLikeJumping = true;
				return;
			}
		}
		
		if (rightDistance <= sideChickenDistance + Time.deltaTime * bikeScript.Speed()) {
			if (leftDistance >= sideChickenDistance + 1.25f * Time.deltaTime * bikeScript.Speed()) {
				TurnLeft();
				return;
			}
			else {
				Scream();
				feelLikeJumping = true;
				return;
			}
		}
		
		float turningChoice = Random.value;
		// Chance is proportional to space: left 30, right 10 gives 0.75 for left.
		float leftTurnProb = leftDistance / (leftDistance + rightDistance);
		// Two or more left turns in a row cut the left chance to 10%; two or more right turns
		// raise it to 0.1*p + 0.9.
		if (spiralDetector >= 2)
			leftTurnProb *= spiralChanceReduction;
		if (spiralDetector <= -2)
			leftTurnProb = leftTurnProb * spiralChanceReduction + 1 - spiralChanceReduction;
		
		if (turningChoice < leftTurnProb)
			TurnLeft();
		else
			TurnRight();
	}
	
	public virtual void Scream() {
		// Silent when the Screams setting is 0 or the bike has no power; otherwise it plays at
		// most once every 5 seconds.
		if (PlayerPrefs.GetInt("Screams") == 0 || !bikeScript.Powered())
			return;
		if (timeSinceLastScream >= 5) {
			// Starts playback after a random delay of up to 22050 samples, so screams are out of
			// step.
			ulong delay = (ulong) (22050 * Random.value);
			scream.Play(delay);
			timeSinceLastScream = 0;
		}
		
	}
		
	public virtual void TurnRight() {
		if (spiralDetector <= 0)
			spiralDetector--;
		else
			spiralDetector = 0;
			
		bikeScript.TurnRight();
		justTurned = true;
	}
	
	public virtual void TurnLeft() {
		if (spiralDetector >= 0)
			spiralDetector++;
		else
			spiralDetector = 0;
			
		bikeScript.TurnLeft();
		justTurned = true;
	}
}
