// Stand-in for UnityEngine.Localization.Settings LocalizationSettings and LocalizedStringDatabase
// (Localization package, not rebuilt). One locale; its string tables come from a data file (UnityStandIn.StringTables).
using System.Collections.Generic;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    public class LocalizationSettings
    {
        private LocalizationSettings()
        {
        }

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
    }

    public class LocalizedStringDatabase
    {
        internal readonly Dictionary<string, StringTable> tables = new Dictionary<string, StringTable>();

        internal LocalizedStringDatabase()
        {
        }

        public StringTable GetTable(string tableReference)
        {
            return tableReference != null && tables.TryGetValue(tableReference, out var table) ? table : null;
        }

        /// <summary>The entry's text, or Unity's "No translation found for '&lt;key&gt;' in &lt;table&gt;" when it is missing.</summary>
        public string GetLocalizedString(string tableReference, string tableEntryReference)
        {
            var entry = GetTable(tableReference)?.GetEntry(tableEntryReference);
            if (entry == null || entry.Value == null)
            {
                return "No translation found for '" + tableEntryReference + "' in " + tableReference;
            }
            return entry.Value;
        }
    }
}
