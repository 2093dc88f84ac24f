// Stand-in for Unity's UnityEngine.PlayerPrefs (kept in a JSON file in the working directory).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static string m_Path = "player.prefs.json";
        static Store store;

        // The file the values live in; setting it drops the cached values so the next call reloads.
        public static string path
        {
            get => m_Path;
            set { m_Path = value; store = null; }
        }

        static Store S
        {
            get
            {
                if (store == null)
                    store = File.Exists(m_Path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(m_Path), options) : new Store();
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;

        // A key holds one type: setting it drops any value of another type.
        public static void SetInt(string key, int value) { Drop(key); S.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Drop(key); S.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Drop(key); S.strings[key] = value; Save(); }

        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteAll() { store = new Store(); Save(); }

        /// <summary>
        /// Every setter and DeleteAll call this, so each change is written to the file at once.
        /// Unity keeps changes in memory until Save is called or the app quits.
        /// </summary>
        public static void Save() { File.WriteAllText(m_Path, JsonSerializer.Serialize(S, options)); }

        static void Drop(string key)
        {
            S.ints.Remove(key);
            S.floats.Remove(key);
            S.strings.Remove(key);
        }
    }
}
