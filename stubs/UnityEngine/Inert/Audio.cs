// Stands in for Unity's AudioClip, AudioListener and AudioSource. Nothing is heard headless; a
// source only remembers its clip and volume and whether it is playing (Play/UnPause start it,
// Stop/Pause end it; PlayOneShot does not change it).
namespace UnityEngine
{
    /// <summary>A sound asset with no samples.</summary>
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }
    }

    /// <summary>The ear of the scene: only its enabled state matters.</summary>
    public class AudioListener : Behaviour
    {
        public AudioListener()
        {
        }
    }

    /// <summary>A silent audio source.</summary>
    public class AudioSource : Behaviour
    {
        private bool _paused;

        public AudioSource()
        {
            volume = 1f;
        }

        public AudioClip clip { get; set; }

        public float volume { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>Starts the clip; without a clip nothing plays.</summary>
        public void Play()
        {
            _paused = false;
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            _paused = false;
            isPlaying = false;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                _paused = true;
                isPlaying = false;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                isPlaying = true;
            }
        }
    }
}
