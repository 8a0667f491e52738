// Stands in for UnityEngine.YieldInstruction (Unity engine): the base of what a coroutine can wait on.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
