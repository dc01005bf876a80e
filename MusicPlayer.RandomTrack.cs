using UnityEngine;

[System.Serializable]
public partial class MusicPlayer {
	
	private void ChooseTrack()
	{
		float random = Random.value;
		// Each of the three tracks gets one third of the range. A value of exactly 1 picks track3.
		if(random<1f/3)
			audio.clip=track1;
		else if(random<2f/3)
			audio.clip=track2;
		else audio.clip=track3;
	}
	
	public void OnApplicationQuit()
	{
		// Playback stops before the object is destroyed.
		audio.Stop();
		Destroy(gameObject);		//El master force - for some reason, this can lend some stubbornness to the audio manager that will survive between scenes, so we have to remove it directly
	}
}
