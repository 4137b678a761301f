// Stand-in for Unity's AudioSource (UnityEngine): sounds nothing, keeps what it plays: its clip, looping, and whether it
// is playing. Clips are blank (no samples, no length): a looping clip plays until stopped, any other has ended at once.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null && loop;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
