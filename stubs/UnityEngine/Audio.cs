// Stand-in for UnityEngine (Unity engine): audio. No sound is heard: a clip is a blank placeholder that only has
// its name (Resources.Load makes one), and a source holds what it is told. A clip has no length here, so a sound
// that does not loop is over as soon as it starts.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null && loop;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Silent here; Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
