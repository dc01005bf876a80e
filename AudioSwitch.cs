using UnityEngine;

[System.Serializable]
public partial class AudioSwitch : MonoBehaviour {
	public void Update() {

		// Sound on or off is applied as a global listener volume, so it mutes everything, not just
		// one source.
		// NewMenu's scenes run without LSApplication; there the setting is read from PlayerPrefs, as
		// NewMenu stores it.
		float targetVolume = (LSApplication.instance != null ? LSApplication.instance.soundsEnabled : PlayerPrefs.GetInt("Sounds") != 0) ? 1.0f : 0.0f;

		if (AudioListener.volume != targetVolume) {
			AudioListener.volume = targetVolume;
		}
	}
}
