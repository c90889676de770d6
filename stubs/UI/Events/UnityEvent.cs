// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>) (Unity engine, not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A list of listeners called in the order they were added. The list is a field, so Instantiate copies it.</summary>
    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke()
        {
            // Listeners added or removed while invoking take effect from the next Invoke, as in Unity.
            foreach (var call in m_Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
