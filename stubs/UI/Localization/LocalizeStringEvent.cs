// Stand-in for UnityEngine.Localization.Components.LocalizeStringEvent (Localization package, not rebuilt):
// when enabled, or on RefreshString, it sends its string's text to OnUpdateString.
using System;
using UnityEngine.Events;

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        [Serializable]
        public class UnityEventString : UnityEvent<string>
        {
        }

        private LocalizedString m_StringReference = new LocalizedString();

        private UnityEventString m_UpdateString = new UnityEventString();

        public LocalizedString StringReference
        {
            get { return m_StringReference; }
            set { m_StringReference = value; RefreshString(); }
        }

        public UnityEventString OnUpdateString
        {
            get { return m_UpdateString; }
            set { m_UpdateString = value; }
        }

        public void RefreshString()
        {
            if (m_StringReference == null || m_StringReference.IsEmpty)
            {
                return;
            }
            m_UpdateString.Invoke(m_StringReference.GetLocalizedString());
        }

        protected virtual void OnEnable()
        {
            RefreshString();
        }
    }
}
