// Host side of the Localization stand-in (not part of Unity): loads the string tables the database answers from.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityStandIn
{
    public static class StringTables
    {
        /// <summary>Loads a JSON file <c>{ "table": { "key": "text", ... }, ... }</c>, adding to (or replacing) the tables loaded so far.</summary>
        public static void Load(string jsonPath)
        {
            var data = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(jsonPath));
            if (data == null)
            {
                return;
            }
            foreach (var table in data)
            {
                Set(table.Key, table.Value);
            }
        }

        /// <summary>Adds or replaces one table.</summary>
        public static void Set(string table, IDictionary<string, string> entries)
        {
            var stringTable = new StringTable();
            if (entries != null)
            {
                foreach (var entry in entries)
                {
                    stringTable.AddEntry(entry.Key, entry.Value);
                }
            }
            LocalizationSettings.StringDatabase.tables[table] = stringTable;
        }
    }
}
