using UnityEngine;

[System.Serializable]
public class AudioSwitch : MonoBehaviour {
	public void Update() {

		// Sound on or off is applied as a global listener volume, so it mutes everything, not just
		// one source.
		float targetVolume = LSApplication.instance.soundsEnabled ? 1.0f : 0.0f;

		if (AudioListener.volume != targetVolume) {
			AudioListener.volume = targetVolume;
		}
	}
}
