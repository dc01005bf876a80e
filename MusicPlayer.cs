using UnityEngine;


public partial class MusicPlayer : AySingleton<MusicPlayer>, LSApplication.PanelObserver {
	//assign all musics!
	public AudioClip track1;
	public AudioClip track2;
	public AudioClip track3;
	public AudioClip menuTrack;
	public AudioClip[] screams;
	

	public bool isPlaying;

	private bool _gamePaused = false;
	private bool _musicEnabled = false;


	//funny jiff, can disable audio listener from another object (e.g in editor, on player object)
	//to analyze the output audio
	private AudioListener auxListener;
	public bool auxAudioListenerEnabled {
		get { return auxListener != null && auxListener.enabled; }
		set { if (auxListener != null) auxListener.enabled = value; }
	}

	private AudioSource audioSource;

	private void Start() {
		//get necessary components
		this.audioSource = this.audio;
		this.auxListener = GetComponent<AudioListener>();

		// NewMenu's scenes run without LSApplication: there ChooseTrack plays one of the race
		// tracks.
		if (LSApplication.instance == null) {
			ChooseTrack();
			return;
		}

		// Registers for panel changes so the clip switches between menu and race music.
		AySingleton<LSApplication>.instance.AddPanelObserver(this);

		PlayMenuTrack();
	}

	public bool gamePaused {
		set {
			if (_gamePaused != value) {
				_gamePaused = value;

				UpdateMusicPlaying();
			}
		}
	}

	public bool musicEnabled {
		set {
			if (_musicEnabled != value) {
				_musicEnabled = value;

				UpdateMusicPlaying();
			}
		}
	}

	public void Update() {
		// Without LSApplication (NewMenu's scenes) the setting is read from PlayerPrefs, as NewMenu stores it;
		// a paused game plays none.
		bool musicCurrEnabled = !_gamePaused && (LSApplication.instance != null ? LSApplication.instance.musicEnabled : PlayerPrefs.GetInt("Music") != 0);

		// Polling re-plays the current clip as soon as it stops, so a changed clip starts on the
		// next frame.
		isPlaying = audioSource.isPlaying;
		if (musicCurrEnabled == false && audioSource.isPlaying) {
			audioSource.Stop();
		} else if (musicCurrEnabled == true && audioSource.isPlaying == false) {
			audioSource.Play();
		}
	}

	public bool pause {
		get {
			return audioSource != null ? audioSource.mute : true;
		}
		set {
			if (audioSource != null) audioSource.mute = value;
		}
	}

	private void UpdateMusicPlaying() {
		// Music plays only when not paused and enabled.
		bool musicShouldPlay = !_gamePaused && _musicEnabled;

		if (!musicShouldPlay && audioSource.isPlaying) {
			audioSource.Stop();
		} else if (musicShouldPlay && !audioSource.isPlaying) {
			audioSource.Play ();
		}
	}

	private void PlayMenuTrack() {
		// Only changes the clip; playback is started elsewhere.
		audioSource.clip = menuTrack;
	}

	private void ChooseAndPlayGameTrack() {
		float r = Random.value;

		//chances are roughly equal
		if (r < 1.0f / 3.0f) {
			audioSource.clip = track1;
		} else if (r <= 0.67f) {
			audioSource.clip = track2;
		} else {
			audioSource.clip = track3;
		}
	}

	public AudioClip GetRandomScream() {
		float r = UnityEngine.Random.value;

		// Random.value can return 1, which would index one past the end; the clamp keeps it in
		// range.
		int index = (int)(screams.Length * r);
		index = Mathf.Clamp (index, 0, screams.Length - 1);

		// With no screams this returns null.
		return screams.Length > 0 ? screams[index] : null;
	}

	public void OnAppPanelChange(MasterPanelManager.Panel oldPanel, MasterPanelManager.Panel newPanel) {		
		//if coming from the play state
		if (oldPanel == MasterPanelManager.Panel.GAME &&
			newPanel != MasterPanelManager.Panel.GAME) {
			PlayMenuTrack();
		} else if (newPanel == MasterPanelManager.Panel.GAME) {
			ChooseAndPlayGameTrack();
		}
	}
	public void OnSceneStart(MasterPanelManager.Panel curPanel) {
		if (curPanel == MasterPanelManager.Panel.GAME) {
			ChooseAndPlayGameTrack();
		} else {
			PlayMenuTrack();
		}
	}
	public void OnSceneEnd(MasterPanelManager.Panel curPanel) {
		audioSource.Stop();
	}

}
