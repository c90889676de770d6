// Stand-in for UnityEngine.Localization.LocalizedString (Localization package, not rebuilt): a table and key,
// looked up at once in the string database.
using System;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        private string m_TableReference;

        private string m_TableEntryReference;

        public LocalizedString()
        {
        }

        public LocalizedString(string tableReference, string entryReference)
        {
            m_TableReference = tableReference;
            m_TableEntryReference = entryReference;
        }

        public string TableReference
        {
            get { return m_TableReference; }
            set { m_TableReference = value; }
        }

        public string TableEntryReference
        {
            get { return m_TableEntryReference; }
            set { m_TableEntryReference = value; }
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(m_TableReference) || string.IsNullOrEmpty(m_TableEntryReference); }
        }

        public string GetLocalizedString(params object[] arguments)
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(m_TableReference, m_TableEntryReference, arguments);
        }

        public override string ToString()
        {
            return "[" + m_TableReference + "]" + m_TableEntryReference;
        }
    }
}
