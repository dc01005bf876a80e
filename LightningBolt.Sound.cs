using UnityEngine;


public partial class LightningBolt : MonoBehaviour
{
	private void Start()
	{
		// 002's scenes run without LSApplication and leave the source to play as it was set up.
		if (LSApplication.instance != null && LSApplication.instance.soundsEnabled && audioSource != null) {
			audioSource.Play();
		}
	}
}
