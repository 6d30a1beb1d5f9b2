// Stand-in for UnityEngine.AudioClip and AudioSource (Unity engine is not available here): nothing is heard. A source
// holds its clip and play state, and keeps every clip passed to PlayOneShot so that tests can see what was played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;

        // Test-only, not part of Unity: every clip passed to PlayOneShot, in order.
        public readonly List<AudioClip> standInOneShots = new List<AudioClip>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            standInOneShots.Add(clip);
        }
    }
}
