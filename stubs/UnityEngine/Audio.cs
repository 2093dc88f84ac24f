// Stand-in for Unity's UnityEngine.AudioClip and AudioSource (audio, not rebuilt): nothing sounds, play time is kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // From Play until the clip's length has passed in unscaled time (or for good while looping); false after Stop.
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime < startTime + clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop() { playing = false; }

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        void OnDisable() { playing = false; }
    }
}
