using UnityEngine;

[System.Serializable]
public class AudioSwitch : MonoBehaviour {
	
	// Update is called once per frame
	public void Update () {
		// The sound setting is read as an integer, so the volume is fully on or fully off.
		if(AudioListener.volume!=PlayerPrefs.GetInt("Sounds"))
			AudioListener.volume = PlayerPrefs.GetInt("Sounds");
	}
}
