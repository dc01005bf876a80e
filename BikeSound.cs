/*
 * Each frame, sets the engine audio pitch from the bike's speed as a fraction of its base top
 * speed. Pitch grows with the square of that fraction.
 */
using UnityEngine;

[System.Serializable]
public partial class BikeSound : MonoBehaviour {
	
	
	private BikeScript bikeScript;
	private AudioSource audioSource;
	public float minimumPitch = .55f;
	public float pitchFactor = 1.25f;
	
	// Update is called once per frame
	public void Update () {
		SetPitch();
	}
	
	public void SetPitch()
	{
		float speedFactor = bikeScript.Speed() / BikeScript.bikeBaseMaximumSpeed;
		// At half the base top speed with the defaults, the pitch is .55 + .25*1.25 = .8625.
		audioSource.pitch = minimumPitch + (speedFactor*speedFactor*pitchFactor);
	}
}
