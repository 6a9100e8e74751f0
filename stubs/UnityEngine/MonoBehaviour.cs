// Stand-in for the Unity engine's MonoBehaviour: the game's scripts. Messages (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy, ...) are found by reflection and called by Engine in Unity's order;
// coroutines and Invoke timers run in Engine's frame.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_live;   // OnEnable called, OnDisable not yet

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time); }
    }
}
