// Stands in for UnityEngine.WaitForEndOfFrame (Unity engine): a coroutine resumes after OnGUI of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
