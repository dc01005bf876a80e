using UnityEngine;

/// <summary>
/// Menu camera orbiting the Y axis at a fixed height while turning toward the moderator's center of
/// attention.
/// </summary>
public class HoveringCamera : MonoBehaviour {
	public float radius = 30.0f;
	public float rotationSpeed = 0.5f;
	public float altitude = 10;
	
	public void Start () {
		// Sqrt(0.5) on both x and z places the camera at distance radius from the Y axis, on its
		// diagonal.
		transform.position = new Vector3(radius * Mathf.Sqrt(0.5f), altitude, radius * Mathf.Sqrt(0.5f));
		transform.LookAt(Vector3.zero);
	}
	
	public void Update () {
		float x = transform.position.x;
		float z = transform.position.z;
		
		// x' = x cos(angle) - y sin(angle)
		var newX = ( Mathf.Cos(Time.deltaTime * rotationSpeed) * x - Mathf.Sin(Time.deltaTime * rotationSpeed) * z );
		var newZ = ( Mathf.Sin(Time.deltaTime * rotationSpeed) * x + Mathf.Cos(Time.deltaTime * rotationSpeed) * z );
		var new_pos1 = newX;
		Vector3 pos1 = transform.position;
		pos1.x = new_pos1;
		transform.position = pos1;
		new_pos1 = newZ;
		Vector3 pos2 = transform.position;
		pos2.z = new_pos1;
		transform.position = pos2;
		// The moderator is looked up by name every frame, so a GameObject named "Moderator" with a
		// GameModerator must exist.
		GameModerator moderator = (GameObject.Find("Moderator").GetComponent(typeof(GameModerator)) as GameModerator); 
		Vector3 pos = moderator.CenterOfAttention() - transform.position;
		var desiredRotation = Quaternion.LookRotation(pos);
		var curRot = transform.rotation;
		transform.rotation = Quaternion.Slerp(curRot, desiredRotation, Time.deltaTime);
	}
}
