// Stand-in for UnityEngine.Localization.LocalizedString (Localization package, not rebuilt): a table and key,
// not looked up: nothing reads it.
using System;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        private string m_TableReference;

        private string m_TableEntryReference;

        public LocalizedString(string tableReference, string entryReference)
        {
            m_TableReference = tableReference;
            m_TableEntryReference = entryReference;
        }

        public override string ToString()
        {
            return "[" + m_TableReference + "]" + m_TableEntryReference;
        }
    }
}
