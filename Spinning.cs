/*
 * Spins and bobs an object each frame. While hidden, it parks the object at y -20 and skips both
 * motions.
 */
using UnityEngine;

[System.Serializable]
public partial class Spinning : MonoBehaviour {
	public bool hidden = false;
	public bool rotate;
	public bool bob;
	public float rotationSpeed;
	public Vector3 rotationAxis = Vector3.up;
	public float bobAmplitude;
	public float bobPeriod;
	
	private float startHeight;
	private float hideHeight;
	
	// Use this for initialization
	public void Start () {
		startHeight = transform.position.y;
		hideHeight = -20f;
	}
	
	// Update is called once per frame
	public void Update () {
		if(hidden)
		{
			// This also zeroes x and z, and later bobbing starts again from the startHeight
			// captured in Start.
			transform.position=Vector3.up*hideHeight;
			return;
		}
		if(rotate)
			transform.Rotate(rotationAxis, rotationSpeed*Time.deltaTime);
		if(bob)
			transform.position = new Vector3(transform.position.x,startHeight+bobAmplitude*Mathf.Sin(Mathf.PI*2/bobPeriod*Time.timeSinceLevelLoad),transform.position.z);
	}
}
