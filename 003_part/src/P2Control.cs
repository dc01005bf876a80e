using UnityEngine;

/// <summary>
/// Keyboard input for player two; mirrors P1Control with layer 16 and no fire button.
/// </summary>
public class P2Control : MonoBehaviour {
	
	public BikeScript bikeScript;
	
	private bool leftControl, rightControl, heightControl;
	
	public bool is_on_top;
	
	public bool two_player;
	
	public void Start () {
		bikeScript = GetComponent(typeof(BikeScript)) as BikeScript;
		
		// Make object visible from camera
		CameraScript [] cameras = (CameraScript [])FindObjectsOfType(typeof(CameraScript));
		foreach(CameraScript cam in cameras) {
			if(cam.target == bikeScript.gameObject) {
				(cam.GetComponent("Camera") as Camera).cullingMask |= 1 << 16;
				cam.cameraEffects.gameObject.layer = 16;
			}
		}
	}
	
	// Listen to keys
	public void ControlBike () {
		
		//*Player2 control*//
		
		// Turn left
		if(leftControl) {
			// Turns fire on press only; holding the key does not repeat until it is released.
			if(Input.GetButtonUp("P2Left")) {
				leftControl = false;
			}
		}
		else if(Input.GetButtonDown("P2Left")) {
			leftControl = true;
			bikeScript.TurnLeft();
		}
		
		// Turn right
		if(rightControl) {
			if(Input.GetButtonUp("P2Right")) {
				rightControl = false;
			}
		}
		else if(Input.GetButtonDown("P2Right")) {
			rightControl = true;
			bikeScript.TurnRight();
		}
		
		// Jump and duck while flipped
		if(bikeScript.flipped) {
			if(heightControl) {
				if(Input.GetButtonUp("P2Jump")) {
					heightControl = false;
				}
				if (Input.GetButtonUp("P2Duck")) {
					heightControl = false;
				}
			}
			else {
				if(Input.GetButtonDown("P2Jump")) {
					heightControl = true;
					bikeScript.Jump();
				}
				if (Input.GetButtonDown("P2Duck")) {
					heightControl = true;
					bikeScript.Duck();
				}
			}
		}
		else if(Input.GetAxis("P2Jump") != 0) {// Jump with mouse wheel
			bikeScript.Jump();
		}
		
	}
	
	public void Update () {
		// Input is ignored while the game is paused at timeScale 0.
		if(Time.timeScale > 0) {
			ControlBike();
		}
	}
	
}
