// Stand-in for UnityEngine's AudioClip and AudioSource: no sound is made; a source plays for its
// clip's length on the game clock (Time.time), or for ever while it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float startTime;

        public bool isPlaying => playing && clip != null && (loop || Time.time < startTime + clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
