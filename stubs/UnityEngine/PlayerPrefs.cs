// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in playerprefs.json in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static readonly JsonSerializerOptions indented = new JsonSerializerOptions { WriteIndented = true };
        static Store store;
        static string file;

        static Store Data
        {
            get
            {
                if (store == null)
                    _ = Application.persistentDataPath;
                return store;
            }
        }

        internal static void Load(string path)
        {
            lock (gate)
            {
                file = path;
                store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
            }
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        // A key holds one kind of value: the old one goes, the new one is written through.
        static void Set(string key, System.Action<Store> put)
        {
            lock (gate)
            {
                Remove(key);
                put(Data);
                Write();
            }
        }

        public static void SetInt(string key, int value) => Set(key, s => s.ints[key] = value);
        public static void SetFloat(string key, float value) => Set(key, s => s.floats[key] = value);
        public static void SetString(string key, string value) => Set(key, s => s.strings[key] = value ?? "");

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (gate)
                return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (gate)
                return Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (gate)
                return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (gate)
                return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Remove(key);
                Write();
            }
        }

        public static void Save()
        {
            // This only rewrites the file that every Set and DeleteKey already keeps current. In
            // Unity, Save is what writes pending changes to disk.
            lock (gate)
                Write();
        }

        static void Write()
        {
            string tmp = file + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(Data, indented));
            File.Move(tmp, file, true);
        }
    }
}
