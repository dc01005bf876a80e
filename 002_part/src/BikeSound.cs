using UnityEngine;

[System.Serializable]
public class BikeSound : MonoBehaviour {
	
	
	private BikeScript bikeScript;
	private AudioSource audioSource;
	public float minimumPitch = .55f;
	public float pitchFactor = 1.25f;
	
	// Use this for initialization
	public void Start () {
		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
		bikeScript = transform.parent.GetComponent(typeof(BikeScript)) as BikeScript;
	}
	
	// Update is called once per frame
	public void Update () {
		SetPitch();
	}
	
	public void SetPitch()
	{
		// Pitch rises with the square of speed: at base maximum speed, 0.55 + 1.25 = 1.8.
		float speedFactor = bikeScript.Speed() / BikeScript.bikeBaseMaximumSpeed;
		audioSource.pitch = minimumPitch + (speedFactor*speedFactor*pitchFactor);
	}
}
