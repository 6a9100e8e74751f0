// Stand-in for the Unity engine's AsyncOperation: a waitable operation that a coroutine yields until isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly Func<bool> m_done;

        internal AsyncOperation(Func<bool> done) { m_done = done; }

        public bool isDone { get { return m_done(); } }
    }
}
