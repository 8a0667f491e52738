// Stands in for UnityEngine.AudioClip (Unity engine): a sound, of which the name and length (seconds) are kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }
}
