// Stands in for UnityEngine.AnimationClip (Unity engine): an animation, of which only the length (seconds) is kept.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }
}
