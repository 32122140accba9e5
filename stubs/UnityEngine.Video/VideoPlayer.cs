// Stand-in for UnityEngine.Video's VideoPlayer and VideoClip: nothing is shown; a player plays for
// its clip's length on the game clock (Time.time).
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        // Seconds; set by the host, as no file is read.
        public double length;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        bool playing;
        float startTime;

        public bool isPlaying => playing && clip != null && Time.time < startTime + clip.length;

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }
    }
}
