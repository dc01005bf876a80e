using UnityEngine;


[System.Serializable]
public class Spinning: MonoBehaviour {
	public bool hidden = false;
	public bool rotate = false;
	public bool bob = false;
	
	public float rotationSpeed;
	public Vector3 rotationAxis = Vector3.up;
	
	public float bobAmplitude;
	public float bobPeriod;
	private float startHeight;
	private float hideHeight;
	
	public void Start() {
		startHeight = transform.position.y;
		// Hidden objects are parked at this height rather than being deactivated.
		hideHeight = -20.0f;
	}
	
	public void Update() {
		if(!hidden) {
			if(rotate) {
				transform.Rotate(rotationAxis, rotationSpeed*Time.deltaTime);
			}	
			if(bob){			
				// A sine wave of bobPeriod seconds around the starting height; a bobPeriod of zero
				// divides by zero.
				transform.position = new Vector3(transform.position.x, startHeight + bobAmplitude*Mathf.Sin(2*Mathf.PI/bobPeriod*Time.timeSinceLevelLoad), transform.position.z);	
			}
		} else {
			// Hiding also resets x and z to zero.
			transform.position = Vector3.up*hideHeight;
		}

	}

	public void Main() {

	}
}
