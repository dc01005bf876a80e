using UnityEngine;


public partial class LightningBolt : MonoBehaviour
{
	private void Start()
	{
		// NewMenu's scenes run without LSApplication and leave the source to play as it was set up.
		if (LSApplication.instance != null && LSApplication.instance.soundsEnabled && audioSource != null) {
			audioSource.Play();
		}
	}
}
