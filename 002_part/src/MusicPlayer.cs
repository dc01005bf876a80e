using UnityEngine;

[System.Serializable]
public class MusicPlayer : MonoBehaviour {
	public AudioClip track1, track2, track3;
	
	// Update is called once per frame
	public void Update () 
	{
		MusicPlayer self = this;
		// Playback follows the music setting each frame; a new random track starts whenever one
		// ends.
		if(PlayerPrefs.GetInt("Music")==0 && audio.isPlaying)
			audio.Stop();
		if(PlayerPrefs.GetInt("Music")!=0 && !audio.isPlaying)
		{
			self.ChooseTrack();
			audio.Play();
		}
	}
	
	private void ChooseTrack()
	{
		float random = Random.value;
		if(random<1f/3)
			audio.clip=track1;
		else if(random<2f/3)
			audio.clip=track2;
		else audio.clip=track3;
	}
	
	public void OnApplicationQuit()
	{
		audio.Stop();
		Destroy(gameObject);		//El master force - for some reason, this can lend some stubbornness to the audio manager that will survive between scenes, so we have to remove it directly
	}
}
