using UnityEngine;

[System.Serializable]
public class BikeSound : MonoBehaviour {


	//min pitch if zero, and pitch*this from 0.0 to 1.0f times max speed
	public float minimumPitch = 0.55f;
	public float pitchFactor = 1.25f;

	private BikeScript bikeScript;
	private AudioSource audioSource;

	public void Start() {
		//get AudioSource and BikeScript variables
		audioSource = (AudioSource)GetComponent(typeof(AudioSource));
		// The BikeScript has to be on the parent object; without a parent this throws.
		bikeScript = transform.parent.GetComponent(typeof(BikeScript)) as BikeScript;

		if (LSApplication.instance.soundsEnabled) {
			audioSource.Play();
		}
	}
	
	public void Update() {
		//adjust Pitch based on BikeScript Speed method
		SetPitch();
	}

	//sets the pitch based on the speed of the parent BikeScript
	public void SetPitch() {
		// Pitch grows with the square of speed; e.g. at half max speed it is 0.55 + 0.25 * 1.25 =
		// 0.8625.
		float normalizedSpeed = bikeScript.Speed()/BikeScript.bikeBaseMaximumSpeed;
		//parabolic approach
		audioSource.pitch = minimumPitch + (normalizedSpeed*normalizedSpeed)*pitchFactor;
	}

	public void Main () {

	}
}
