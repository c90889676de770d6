// Stand-in for UnityEngine.Localization.Tables StringTable and StringTableEntry (Localization package, not rebuilt).
using System.Collections.Generic;

namespace UnityEngine.Localization.Tables
{
    /// <summary>One string table of the selected locale: keys and their texts.</summary>
    public class StringTable
    {
        private readonly Dictionary<string, StringTableEntry> m_Entries = new Dictionary<string, StringTableEntry>();

        internal StringTable()
        {
        }

        public StringTableEntry GetEntry(string key)
        {
            return key != null && m_Entries.TryGetValue(key, out var entry) ? entry : null;
        }

        public StringTableEntry AddEntry(string key, string localized)
        {
            var entry = new StringTableEntry(localized);
            m_Entries[key] = entry;
            return entry;
        }
    }

    public class StringTableEntry
    {
        internal StringTableEntry(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
    }
}
