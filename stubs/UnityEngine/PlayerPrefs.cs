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
        static Dictionary<string, string> values;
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

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonMapper.ToJson(Values));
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
