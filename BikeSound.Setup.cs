using UnityEngine;

public partial class BikeSound : MonoBehaviour {

	public void Start() {
		//get AudioSource and BikeScript variables
		audioSource = (AudioSource)GetComponent(typeof(AudioSource));
		// The BikeScript has to be on the parent object; without a parent this throws.
		bikeScript = transform.parent.GetComponent(typeof(BikeScript)) as BikeScript;

		// NewMenu's scenes run without LSApplication and leave the source to play as it was set up.
		if (LSApplication.instance != null && LSApplication.instance.soundsEnabled) {
			audioSource.Play();
		}
	}
	
	public void Main () {

	}
}
