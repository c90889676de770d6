// Stand-in for UnityEngine.Localization.Tables StringTable and StringTableEntry (Localization package, not rebuilt).
using System.Collections.Generic;

namespace UnityEngine.Localization.Tables
{
    /// <summary>One string table of the selected locale: keys and their texts.</summary>
    public class StringTable
    {
        private readonly Dictionary<string, StringTableEntry> m_Entries = new Dictionary<string, StringTableEntry>();

        internal StringTable(string tableCollectionName)
        {
            TableCollectionName = tableCollectionName;
        }

        public string TableCollectionName { get; }

        public StringTableEntry GetEntry(string key)
        {
            return key != null && m_Entries.TryGetValue(key, out var entry) ? entry : null;
        }

        public StringTableEntry AddEntry(string key, string localized)
        {
            var entry = new StringTableEntry(key, localized);
            m_Entries[key] = entry;
            return entry;
        }
    }

    public class StringTableEntry
    {
        internal StringTableEntry(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; set; }

        public string GetLocalizedString()
        {
            return Value;
        }

        public string GetLocalizedString(params object[] args)
        {
            return args == null || args.Length == 0 ? Value : string.Format(Value, args);
        }
    }
}
