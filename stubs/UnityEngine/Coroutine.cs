// Stands in for UnityEngine.Coroutine (Unity engine): a running coroutine; yielding it waits until it ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        // The running iterator is on top; a yielded IEnumerator is pushed and runs to its end first.
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        // What it waits for: null (next frame), WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation, WWW, ...
        internal object wait;
        internal int yieldFrame;
        internal double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }
}
