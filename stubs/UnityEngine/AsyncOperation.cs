// Stands in for UnityEngine.AsyncOperation (Unity engine): an asynchronous load, done in the frame after it
// was made (a scene load: once the scene is loaded); a coroutine that yields it waits until then.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int createdFrame = Time.frameCount;
        // A scene load not yet carried out.
        internal bool pending;

        public bool isDone
        {
            get { return !pending && Time.frameCount > createdFrame; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }
}
