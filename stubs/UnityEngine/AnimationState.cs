// Stands in for UnityEngine.AnimationState (Unity engine): one clip of an Animation with its layer, wrap mode and
// speed; it plays from the Time.time it was started for its clip's length divided by its speed.
namespace UnityEngine
{
    public class AnimationState
    {
        internal AnimationClip clip;
        internal bool playing;
        internal float startTime;

        public string name { get; internal set; }

        public int layer { get; set; }

        public WrapMode wrapMode { get; set; }

        public float speed { get; set; } = 1f;

        public float length
        {
            get { return clip.length; }
        }

        internal bool IsPlaying
        {
            get
            {
                if (!playing)
                {
                    return false;
                }
                if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
                {
                    return true;
                }
                float s = speed < 0 ? -speed : speed;
                return s > 0f && Time.time < startTime + clip.length / s;
            }
        }
    }
}
