/*
 * Measures distances from a bike to its surroundings by raycasting each frame, and exposes them
 * through getters. The front distance combines a ray from the bike's front floor point with a
 * random poll. The poll is a ray from a random point across the bike's front edge that replaces
 * the front hit when it is closer. It is then re-cast from that same point on later frames until
 * it misses or the floor ray finds something nearer. Side rays from the rear corners and the front
 * point, arena-bound and lava rays, and distances to up to three other players fill the other
 * fields.
 */
using UnityEngine;


public class ObstacleDetector : MonoBehaviour {
	public BikeScript bikeScript;
	
	private float frontObstacleDistance;
	private RaycastHit frontObstacleRaycastHit;
	private float frontArenaBoundsDistance;
	private float frontLavaDistance;
	/// <summary>
	/// A random poll hit must beat the current front hit by this margin: with a front hit at 10, a
	/// poll at 9.95 is rejected (9.95 + 0.1 ≥ 10) and one at 9.8 is kept.
	/// </summary>
	private static float smallError = 0.1f;

	private float leftObstacleDistance;
	private RaycastHit leftObstacleRaycastHit;
	private float leftLavaDistance;

	private float rightObstacleDistance;
	private RaycastHit rightObstacleRaycastHit;
	private float rightLavaDistance;
	
	/// <summary>
	/// Three slots for distances to other players, created on the first Update and null before
	/// that.
	/// </summary>
	private float[] playerDistances;
	
	private RaycastHit forwardLeftObstacleRaycastHit;
	private float forwardLeftObstacleDistance;	
	
	private RaycastHit forwardRightObstacleRaycastHit;
	private float forwardRightObstacleDistance;
	
	private int obstacleLayerMask = 5250817;
	private int ghostedLayerMask = 1;
	
	private int arenaBoundsMask = 4194304;
	private int lavaBoundsMask = 131072;
	
	private void RandomFrontPoll() {
		// Local offset on the front edge: half the box depth forward, plus a random lateral
		// position between the left and right edges, so a Random.value of 0.5 gives the centre.
		lastRandomPollOrigin = BikeScript.forwardVector * BikeScript.bikeBoxSizeZ / 2 + Vector3.Lerp(- BikeScript.rightVector * (BikeScript.bikeBoxSizeX / 2), BikeScript.rightVector * (BikeScript.bikeBoxSizeX/2), Random.value); 
		Vector3 randomPollEntryPoint = transform.TransformPoint(lastRandomPollOrigin);
		Vector3 direction = bikeScript.BikeForwardDirection();
		RaycastHit randomPollObstacleRaycastHit;
		
		// Ghosted or juggernaut bikes test only against ghostedLayerMask.
		Physics.Raycast(randomPollEntryPoint, direction, out randomPollObstacleRaycastHit, Mathf.Infinity, (bikeScript.powerups.IsGhosted() || bikeScript.powerups.IsJuggernaut()) ? ghostedLayerMask : obstacleLayerMask);
		
		// A miss is never closer; a floor ray that missed leaves any hit closer.
		if (randomPollObstacleRaycastHit.collider == null || frontObstacleRaycastHit.collider != null && randomPollObstacleRaycastHit.distance + smallError >= frontObstacleDistance) {
			lastRandomPollSuccessful = false;
		} else {
			// Marking the poll makes the next Update re-cast from lastRandomPollOrigin instead of
			// the floor point.
			lastRandomPollSuccessful = true;
			frontObstacleRaycastHit = randomPollObstacleRaycastHit;
			frontObstacleDistance = randomPollObstacleRaycastHit.distance;
		}
	}
	
	private bool lastRandomPollSuccessful;
	private Vector3 lastRandomPollOrigin;
	
	public void Update() {
		var frontVector = bikeScript.BikeForwardDirection();
		Vector3 pos;
		
		// While a poll holds, the front hit comes from its origin, and no new random poll is made
		// this frame.
		if(lastRandomPollSuccessful) {
			//check if random barrier is closer
			pos = transform.TransformPoint(lastRandomPollOrigin);
			Physics.Raycast(pos, frontVector, out frontObstacleRaycastHit, Mathf.Infinity, (bikeScript.powerups.IsGhosted() || bikeScript.powerups.IsJuggernaut()) ? ghostedLayerMask : obstacleLayerMask);
			Debug.DrawLine(pos, frontObstacleRaycastHit.point, Color.red);
			frontObstacleDistance = frontObstacleRaycastHit.distance;
			
			pos = bikeScript.BikeFrontFloor();
			RaycastHit floorObstacleRaycastHit;
			// Arena and lava distances are refreshed here too, so callers see current values
			// whichever branch runs.
			Physics.Raycast(pos, frontVector, out floorObstacleRaycastHit, Mathf.Infinity, arenaBoundsMask);
			frontArenaBoundsDistance = floorObstacleRaycastHit.distance;
			Physics.Raycast(pos, frontVector, out floorObstacleRaycastHit, Mathf.Infinity, lavaBoundsMask);
			frontLavaDistance = floorObstacleRaycastHit.distance;
			// This floor obstacle ray is only used to decide whether the poll should be dropped.
			Physics.Raycast(pos, frontVector, out floorObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
			
		
			// The poll drops once its ray misses or the floor ray hits something closer.
			if (frontObstacleRaycastHit.collider == null || floorObstacleRaycastHit.collider != null && floorObstacleRaycastHit.distance < frontObstacleDistance) {
				lastRandomPollSuccessful = false;
				Debug.Log("Random Poll failed");
				//break random roll
				frontObstacleRaycastHit = floorObstacleRaycastHit;
				frontObstacleDistance = floorObstacleRaycastHit.distance;
			}
		} else {
			//raycast from lower front, because it can move left and right, this doesnt matter as bounds are straight
			pos = bikeScript.BikeFrontFloor();
			Physics.Raycast(pos, frontVector, out frontObstacleRaycastHit, Mathf.Infinity, arenaBoundsMask);
			frontArenaBoundsDistance = frontObstacleRaycastHit.distance;
		
			Physics.Raycast(pos, frontVector, out frontObstacleRaycastHit, Mathf.Infinity, lavaBoundsMask);
			frontLavaDistance = frontObstacleRaycastHit.distance;
			
			Physics.Raycast(pos, frontVector, out frontObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
			Debug.DrawLine(pos, frontObstacleRaycastHit.point, Color.red);
			frontObstacleDistance = frontObstacleRaycastHit.distance;
			
			// Runs after the floor rays, so the poll is compared against this frame's floor hit.
			RandomFrontPoll();
		}
		
		
		
		//ray from bike rear left
		pos = bikeScript.BikeLeftRearFloor();
		var leftVector = bikeScript.BikeLeftDirection();
		
		// Side rays always use obstacleLayerMask, whatever the ghost or juggernaut state.
		Physics.Raycast(pos, leftVector, out leftObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
		leftObstacleDistance = leftObstacleRaycastHit.distance;
		
		RaycastHit rayHitInfo;
		
		Physics.Raycast(pos, leftVector, out rayHitInfo, Mathf.Infinity, lavaBoundsMask);
		leftLavaDistance = rayHitInfo.distance;
		
		Debug.DrawLine(pos, leftObstacleRaycastHit.point, Color.red);
		
		//raycast from bike forward left
		pos = bikeScript.BikeForwardPoint();
		
		// The forward-point rays reuse the side directions, cast from the front of the bike.
		Physics.Raycast(pos, leftVector, out forwardLeftObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
		forwardLeftObstacleDistance = forwardLeftObstacleRaycastHit.distance;
		
		//ray from bike rear right
		pos = bikeScript.BikeRightRearFloor();
		var rightVector = bikeScript.BikeRightDirection();
		
		Physics.Raycast(pos, rightVector, out rightObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
		rightObstacleDistance = rightObstacleRaycastHit.distance;
		
		Physics.Raycast(pos, rightVector, out rayHitInfo, Mathf.Infinity, lavaBoundsMask);
		rightLavaDistance = rayHitInfo.distance;
		
		Debug.DrawLine(pos, rightObstacleRaycastHit.point, Color.red);
		
		//raycast from bike forward right
		pos = bikeScript.BikeForwardPoint();
		
		Physics.Raycast(pos, rightVector, out forwardRightObstacleRaycastHit, Mathf.Infinity, obstacleLayerMask);
		forwardRightObstacleDistance = forwardRightObstacleRaycastHit.distance;
		
		
		var playerGameObjects = GameObject.FindGameObjectsWithTag("Player");
		
		if (playerDistances == null) {
			playerDistances = new float[] { float.MaxValue, float.MaxValue, float.MaxValue };
		}
		
		int i = 0;
		foreach (GameObject player in playerGameObjects) {
			// The bike's own object is skipped, so it never takes one of the three slots.
			if (player != gameObject) {
				// Each write also resets the next slot to MaxValue: with two other players, slots
				// 0 and 1 get their distances and slot 2 is reset. A third player fills slot 2 and
				// ends the loop.
				playerDistances[i] = (transform.position - player.transform.position).magnitude;
				i++;
				if (i < 3) {
					playerDistances[i] = float.MaxValue;
				} else {
					break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns the array itself, so callers see values written by later Updates.
	/// </summary>
	public float[] PlayerDistances() {
		return playerDistances;
	}
	
	/// <summary>
	/// Returns the smallest of the three slots; with no other players and a fresh array every slot
	/// is MaxValue, so this returns MaxValue.
	/// </summary>
	public float NearestPlayerDistance() {
		return Mathf.Min(playerDistances);
	}
	
	public float FrontObstacleDistance() {
		return frontObstacleDistance;
	}

	public float FrontArenaBoundsDistance() {
		return frontArenaBoundsDistance;
	}
	
	public float FrontLavaDistance() {
		return frontLavaDistance;
	}
	
	public float LeftObstacleDistance() {
		return leftObstacleDistance;
	}
	
	public float LeftLavaDistance() {
		return leftLavaDistance;
	}
	
	public float RightObstacleDistance() {
		return rightObstacleDistance;
	}
	
	public float RightLavaDistance() {
		return rightLavaDistance;
	}
	
	public float ForwardLeftObstacleDistance() {
		return forwardLeftObstacleDistance;
	}
	
	public float ForwardRightObstacleDistance() {
		return forwardRightObstacleDistance;
	}
	
	public RaycastHit FrontObstacleRaycastHit() {
		return frontObstacleRaycastHit;
	}
	
	public RaycastHit LeftObstacleRaycastHit() {
		return leftObstacleRaycastHit;
	}
	
	public RaycastHit RightObstacleRaycastHit() {
		return rightObstacleRaycastHit;
	}
	
	public RaycastHit ForwardLeftObstacleRaycastHit() {
		return forwardLeftObstacleRaycastHit;
	}
	
	public RaycastHit ForwardRightObstacleRaycastHit() {
		return forwardRightObstacleRaycastHit;
	}
	
	public RaycastHit FloorRaycastHit() {
		// Casts straight down in the bike's local frame from its rotation fixed point, on each
		// call rather than in Update.
		Vector3 entryPoint = bikeScript.RotationFixedPoint();
		Vector3 direction = transform.TransformDirection(-BikeScript.upVector);
		RaycastHit hitInfo;
		
		Physics.Raycast(entryPoint, direction, out hitInfo, Mathf.Infinity, obstacleLayerMask);
		
		return hitInfo;
	}
	
	public RaycastHit[] FrontRaycastHitBrochette(float distance) {
		Vector3 entryPoint = bikeScript.BikeFront();
		Vector3 direction = bikeScript.BikeForwardDirection();
		
		// Returns every obstacle hit within distance ahead of the bike's front, not just the
		// nearest.
		return Physics.RaycastAll(entryPoint, direction, distance, obstacleLayerMask);
	}
}
