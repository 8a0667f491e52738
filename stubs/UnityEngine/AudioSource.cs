// Stands in for UnityEngine.AudioSource (Unity engine): plays clips (nothing is heard). isPlaying holds from
// Play or PlayOneShot for the clip's length at the pitch (a looping clip until Stop or Pause); Play after
// Pause goes on from where it paused.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float startTime;
        float endTime;
        float pausedAt = -1f;
        bool playing;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool mute { get; set; }

        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return playing && (loop || Time.time < endTime); }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            float played = pausedAt >= 0f ? pausedAt : 0f;
            startTime = Time.time - played;
            endTime = startTime + Length(clip);
            pausedAt = -1f;
            playing = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            float end = Time.time + Length(clip);
            endTime = playing && endTime > end ? endTime : end;
            playing = true;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                pausedAt = Time.time - startTime;
            }
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            pausedAt = -1f;
        }

        float Length(AudioClip c)
        {
            float p = pitch < 0 ? -pitch : pitch;
            return p > 0f ? c.length / p : float.MaxValue;
        }
    }
}
