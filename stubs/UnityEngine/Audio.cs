// Plain stand-in for the Unity engine (AudioClip and AudioSource: nothing is heard; a source plays for its clip's
// length in game time and every Play is logged for the host), written from Unity's documented behaviour; Unity does
// not run here.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public bool spatialize { get; set; }
        public bool spatializePostEffects { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spatialBlend { get; set; }

        // Playing from Play until the clip's length has passed, while active and enabled.
        public bool isPlaying
        {
            get { return playing && clip != null && isActiveAndEnabled && Time.time - startTime < clip.length; }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = clip != null;
            startTime = Time.time;
            if (playing)
                Host.SoundsPlayed.Add(new KeyValuePair<AudioSource, AudioClip>(this, clip));
        }

        public void Stop()
        {
            playing = false;
        }
    }

    // The master volume of what is heard (nothing is, here).
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public static partial class Host
    {
        /// <summary>Every sound that started playing: the source and its clip, in order.</summary>
        public static readonly List<KeyValuePair<AudioSource, AudioClip>> SoundsPlayed = new List<KeyValuePair<AudioSource, AudioClip>>();
    }
}
