/*
 * Manages one segment of a trail wall, together with a ghost copy that mirrors its scale and
 * movement. A segment sinks and is destroyed once it fades. Fading starts when its owner is gone,
 * when its life runs out on layer 8, or when it spreads from a later segment through the
 * predecessor chain. Split cuts a hole and spawns a new segment for the far part.
 */
using UnityEngine;

public class WallScript : MonoBehaviour
{
	public static float wallHeight;
	public static float wallThickness = 0.08f;
	public static float wallVerticalOffset;
	
	public static float ghostThickness = 2.5f;
	public static float ghostVerticalOffset;
	private Vector3 initialPosition;
	
	public GameObject ghost;
	private GameObject predecessorWall;
	private bool fade;
	public BikeScript owner;
	private float length;
	public float lifeSpan = 10.0f;
	
	public GameObject wallPrefab;
	public StaticAnimator staticAnimation;
	public Explosion explosion;
	
	public static float fadeSpeed = 0.85f;
	
	public void Awake()
	{
		// Replaces the prefab reference with a live clone, so later code moves and destroys the
		// clone.
		ghost = Instantiate(ghost, transform.position,transform.rotation) as GameObject;
		staticAnimation = GetComponent(typeof(StaticAnimator)) as StaticAnimator;
	}
	
	public void Start()
	{
		initialPosition = transform.position;
		transform.localScale = new Vector3(wallThickness,wallHeight,0.5f * wallThickness);
		transform.Translate(0,wallVerticalOffset,-0.25f*wallThickness);

		ghost.transform.localScale = new Vector3(ghostThickness,wallHeight,0.5f * ghostThickness);
		ghost.transform.Translate(0,ghostVerticalOffset,-0.25f*ghostThickness);

		fade = false;
	}


	public void Update () {
		
		lifeSpan = lifeSpan - Time.deltaTime;
		// Only walls on layer 8 expire by lifespan; a wall with no owner fades at once.
		if (owner == null || (lifeSpan <= 0 && gameObject.layer == 8)) {
			fade = true;
			enabled = true;
		}

		if (fade) {
			Vector3 position;
			position = transform.position;
			position.y = position.y - Time.deltaTime*fadeSpeed;
			transform.position = position;
			if (transform.position.y < -wallHeight)
			{
				Destroy(ghost);
				Destroy(gameObject);
			}
			else if (transform.position.y < -wallHeight / 4)
			{
				// Between a quarter and the full wall height below zero, static is restarted every
				// frame.
				staticAnimation.StartStatic(1.0f);
			}
		}
		
		if (transform.localScale.z != length) {
			// ChangeLength adds to length, so restoring it keeps length fixed while the scale
			// catches up: length 3 and scale 2 give ChangeLength(1), then scale 3, with length
			// back at 3. Split relies on this after setting a segment's length directly.
			float storedLength = length;
			ChangeLength(length - transform.localScale.z);
			length = storedLength;
		}
	}
	
	public void SetPredecessor(object predecessor) {
		predecessorWall = predecessor as GameObject;
	}
	
	public void ChangeLength(float amount) {
		var newScaleFactor = transform.localScale.z + amount;
		
		Vector3 scale = transform.localScale;
		Vector3 ghostScale;
		scale.z = newScaleFactor;
		transform.localScale = scale;
		
		// Moving by half the change along local z makes a mesh centred on its pivot grow at one
		// end only.
		transform.Translate(0,0,amount / 2);
		
		ghostScale = ghost.transform.localScale; 
		ghostScale.z = newScaleFactor;
		ghost.transform.localScale = ghostScale;
		ghost.transform.Translate(0,0,amount/2);
		
		length = length + amount;
	}
	
	public float GetLength() {
		return transform.localScale.z;
	}
	
	public void SetLength(float amount) {
		fade = false;
		ChangeLength(amount - GetLength());
	}
	
	public void ChangeSize(float scaleFactor) {
		transform.localScale = new Vector3(transform.localScale.x,scaleFactor,transform.localScale.z);
	}
	
	public void SetToWallLayer() {
		gameObject.layer = 8;
	}
	
	public void StartFading() {
		fade = true;
		enabled = true;
		// Fading recurses down the predecessor chain, so every earlier segment sinks too.
		if (predecessorWall != null) {
			WallScript predecessorScript = predecessorWall.GetComponent(typeof(WallScript)) as WallScript; 
			predecessorScript.StartFading();
		}
	}
	
	public bool IsFading() {
		return fade;
	}
	
	public float Length() {
		return this.length;
	}
	
	public Component PredecessorScript() {
		return predecessorWall ? predecessorWall.GetComponent(typeof(WallScript)) : null;
	}
	
	public Vector3 InitialPosition() {
		return initialPosition;
	}
	
	public Vector3 EndPoint() {
		var direction = transform.TransformDirection(new Vector3(0,0,1)).normalized;
		return initialPosition + (length * direction);
	}
	
	public void Split(Vector3 holePos, float holeSize) {
		if (holeSize >= length) {
			fade = true;
			return;
		}
		
		Vector3 direction = transform.TransformDirection(new Vector3(0,0,1)).normalized;
		Vector3 endPoint = initialPosition + (length * direction);
		Vector3 splitPoint = initialPosition + ((holePos - initialPosition).magnitude * direction);
		float segmentTwoLength = (endPoint - splitPoint).magnitude;
		float segmentOneLength = (splitPoint - initialPosition).magnitude;
		
		WallScript newSegment = null;
		GameObject newWall = null;
		
		// Before splitting the segment the owner is still extending, the owner starts a new wall.
		if (owner != null && owner.currentWall == gameObject) {
			owner.CreateNewWall();
		}
		newWall = Instantiate(wallPrefab, new Vector3(splitPoint.x, transform.position.y, splitPoint.z), transform.rotation) as GameObject;
		newWall.layer = gameObject.layer;
		newWall.renderer.material = owner.wallMaterial;
		newSegment = newWall.GetComponent(typeof(WallScript)) as WallScript;
		newSegment.SetPredecessor(predecessorWall);
		newSegment.owner = owner;
		
		newSegment.name = "foo";
		newSegment.lifeSpan = lifeSpan;
		// The chain becomes this segment, then the new wall, then the old predecessor.
		SetPredecessor(newWall);
		newSegment.ChangeLength(holeSize);
				
		newSegment.staticAnimation.StartStatic(staticAnimation.staticTimeRemaining);
		
		// Example: length 10, with a hole of 2 at 4 from the start, gives segment lengths 4 and 6.
		// The new segment is set to 5, and this one changes by 4 - 10 - 2 = -8, leaving 2. A
		// non-positive result drops the segment by two wall heights.
		newSegment.length = segmentTwoLength - (holeSize / 2);
		if (newSegment.length <= 0) {
			newSegment.transform.Translate(0,-wallHeight * 2,0);
		}
		ChangeLength(segmentOneLength - length - holeSize);
		if (length < 0) {
			transform.Translate(0,-wallHeight * 2,0);
		}
		
		Explosion explosionParticles = Instantiate(explosion, splitPoint, transform.rotation) as Explosion;
		
		// The explosion takes this wall's colour when its material has one, else the owner's trail
		// colour.
		if (renderer.material.HasProperty("_Color"))
			explosionParticles.renderer.material.SetColor("_TintColor",renderer.material.color);
		else
			explosionParticles.renderer.material.SetColor("_TintColor",owner.trailColor);
		
	}
	
	
}
