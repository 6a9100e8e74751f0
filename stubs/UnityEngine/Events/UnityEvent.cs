// Stand-in for the Unity engine's UnityEvent and UnityAction: a list of listeners called by Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void Invoke()
        {
            foreach (UnityAction a in m_listeners.ToArray())
                a();
        }
    }
}
