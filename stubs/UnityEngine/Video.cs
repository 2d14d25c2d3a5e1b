// Plain stand-in for the Unity engine (UnityEngine.Video: nothing is shown; a player plays for its clip's length in
// game time), written from Unity's documented behaviour; Unity does not run here.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public double length { get; internal set; }
    }

    public class VideoPlayer : Behaviour
    {
        bool playing;
        float startTime;

        public bool playOnAwake { get; set; } = true;
        public VideoClip clip { get; set; }

        public bool isPlaying
        {
            get { return playing && clip != null && isActiveAndEnabled && Time.time - startTime < clip.length; }
        }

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

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Makes a video clip of that name and length in seconds.</summary>
        public static Video.VideoClip CreateVideoClip(string name, double length)
        {
            return new Video.VideoClip { name = name, length = length };
        }
    }
}
