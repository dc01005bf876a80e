// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener): plain data holders;
// no sound is played. A source plays for its clip's length in real time after Play.
namespace UnityEngine {
    public class AudioClip : Object {
        /// <summary>Seconds; 0 for a blank placeholder clip.</summary>
        public float length;
    }

    public enum AudioRolloffMode { Logarithmic, Linear }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool mute, loop, playOnAwake = true, bypassEffects;
        public AudioRolloffMode rolloffMode;
        bool playing;
        float startedAt;

        public void Play() { Play(0); }
        /// <summary>The delay is in samples at 44.1 kHz; the source counts as playing during it, as in Unity.</summary>
        public void Play(ulong delay) {
            playing = true;
            startedAt = Time.realtimeSinceStartup + delay / 44100f;
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public bool isPlaying {
            get {
                if (!playing || clip == null) return false;
                return loop ? clip.length > 0 : Time.realtimeSinceStartup - startedAt < clip.length;
            }
        }
    }

    public class AudioListener : Behaviour {
        public static float volume = 1f;
    }
}
