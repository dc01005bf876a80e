using UnityEngine;

public class MiniMapCamera : MonoBehaviour {
	public bool trackTarget;
	
	public GameObject target;
	
	public bool isometric;
	
	public int width = 160;
	
	public int height = 160;
	
	public bool twoPlayer;
	
	public bool top = true;
	
	public void Start () {
		// In two-player mode the map rect is shifted: by half the screen height for the top
		// player, by that less 214.12 pixels for the other.
		float verticalOffset = twoPlayer?  ((!top)? Screen.height / 2 - 193 - 21.12f : Screen.height / 2): 0;
		(GetComponent("Camera") as Camera).pixelRect = new Rect (Screen.width / 2 - width/2, 42.24f + verticalOffset, width, height);
		if(isometric) {
			transform.position = new Vector3(-0.0557f, 212.7975f,
				(!top)? -72.86291f : 72.86291f);
			// The top player's view is turned 180 degrees so each player sees the arena from their
			// own side.
			var rot = (!top)? new Vector3(76.97168f, 0.0f, 0.0f) : new Vector3(76.97168f, -180, -180);
			var quaternion = transform.rotation;
			quaternion.eulerAngles = rot;
			transform.rotation = quaternion;
		} else {
			transform.position = new Vector3 (-0.0557f, 10.0f, -2.34185f);
			var rot = new Vector3(90,
				180,
				0);
			var quaternion = transform.rotation;
			quaternion.eulerAngles = rot;
			transform.rotation = quaternion;
		}
	}
	
	public void Update () {
		// Position and rotation are rewritten every frame, so changes made elsewhere do not last.
		if (target != null && trackTarget) {
			// tracking mode
			GetComponent<Camera>().fieldOfView = 55.0f;
			if(isometric) {
				transform.position = target.transform.position + new Vector3(-0.0557f, 212.7975f,
				(!top)? -75.98367f : 75.98367f);
				var rot = (!top)? new Vector3(76.97168f, 0.0f, 0.0f) : new Vector3(76.97168f, -180, -180);
				var quaternion = transform.rotation;
				quaternion.eulerAngles = rot;
				transform.rotation = quaternion;
			} else {
				transform.position = target.transform.position + new Vector3 (-0.0557f, 10.0f, -2.34185f);
				var rot = new Vector3(90,
					180,
					0);
				var quaternion = transform.rotation;
				quaternion.eulerAngles = rot;
				transform.rotation = quaternion;
			}
		} else {
			// restore original camera
			GetComponent<Camera>().fieldOfView = 65.0f;
			if (isometric) {
				transform.position = new Vector3(-0.0557f, 212.7975f, (!top)? -75.98367f : 75.98367f);
				var rot = (!top)? new Vector3(76.97168f, 0.0f, 0.0f) : new Vector3(76.97168f, -180, -180);
				var quaternion = transform.rotation;
				quaternion.eulerAngles = rot;
				transform.rotation = quaternion;
			} else {
				transform.position = new Vector3 (-0.0557f, 10.0f, -2.34185f);
				var rot = new Vector3(90,
					180,
					0);
				var quaternion = transform.rotation;
				quaternion.eulerAngles = rot;
				transform.rotation = quaternion;
			}
		}
	}
}
