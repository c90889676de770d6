// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not rebuilt): kept in PlayerPrefs.json in
// Application.persistentDataPath, read on first use, written on every change and on Save.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private const string FileName = "PlayerPrefs.json";
        private static Store store;
        private static string loadedFrom;

        internal static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        private static Store Data
        {
            get
            {
                string path = FilePath;
                if (store != null && loadedFrom == path) return store;
                store = null;
                if (File.Exists(path))
                {
                    try
                    {
                        store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning($"PlayerPrefs: could not read {path}: {e.Message}");
                    }
                }
                store ??= new Store();
                store.ints ??= new Dictionary<string, int>();
                store.floats ??= new Dictionary<string, float>();
                store.strings ??= new Dictionary<string, string>();
                loadedFrom = path;
                return store;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
            // Every SetInt, SetFloat and DeleteKey writes the whole file at once, unlike Unity,
            // which keeps changes in memory until Save is called or the application quits.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
            Save();
        }

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void Save()
        {
            Store data = Data;
            File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        private static void Remove(string key)
        {
            Store data = Data;
            data.ints.Remove(key);
            data.floats.Remove(key);
            data.strings.Remove(key);
        }
    }
}
