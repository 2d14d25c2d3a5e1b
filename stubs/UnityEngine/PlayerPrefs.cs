// Plain stand-in for the Unity engine (PlayerPrefs: values in memory, written to a JSON file on Save and read back on
// the first access after a start), written from Unity's documented behaviour; Unity does not run here.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        internal static string path;

        // The file: Host.SetPlayerPrefsPath, else $UNITY_PLAYERPREFS_PATH, else <temp>/unity-standin/playerprefs.json.
        static string FilePath
        {
            get
            {
                return path ?? Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH")
                    ?? Path.Combine(Path.GetTempPath(), "unity-standin", "playerprefs.json");
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath))
                    return values;
                JsonData data = JsonMapper.ToObject(File.ReadAllText(FilePath));
                foreach (string key in data.Keys)
                {
                    JsonData v = data[key];
                    values[key] = v.IsString ? (object)(string)v : v.IsInt ? (object)(int)v : (float)(double)v;
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Object);
            foreach (KeyValuePair<string, object> entry in Values)
                data[entry.Key] = entry.Value is float f ? new JsonData((double)f) : new JsonData(entry.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, data.ToJson());
        }

        internal static void ResetState()
        {
            values = null;
        }
    }

    public static partial class Host
    {
        /// <summary>Sets the file PlayerPrefs are saved to and read from (null: back to the default); the next
        /// access reads it.</summary>
        public static void SetPlayerPrefsPath(string path)
        {
            PlayerPrefs.path = path;
            PlayerPrefs.ResetState();
        }
    }
}
