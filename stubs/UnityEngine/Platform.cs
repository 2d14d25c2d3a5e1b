// Plain stand-in for the Unity engine (Application, Caching, SystemInfo, Handheld, the Android Java bridge and
// Social): harmless records the host can read and answers the host sets; written from Unity's documented behaviour;
// Unity does not run here.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }

        public static bool ClearCache()
        {
            Host.CacheClears++;
            return true;
        }
    }

    public static class SystemInfo
    {
        // Host.SetDeviceId, else $UNITY_DEVICE_ID, else a stable hex id derived from the machine name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                return Host.deviceId ?? Environment.GetEnvironmentVariable("UNITY_DEVICE_ID")
                    ?? Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
            }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Host.Vibrations++;
        }
    }

    // Answers come from Host.SetJavaValue(className, member, value). Unset, an object answer is a new
    // AndroidJavaObject named "<className>.<member>", an array answer is empty, anything else its default.
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        T Answer<T>(string member)
        {
            if (Host.javaValues.TryGetValue(className + "#" + member, out object value))
                return (T)value;
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + member);
            if (typeof(T).IsArray)
                return (T)(object)Array.CreateInstance(typeof(T).GetElementType(), 0);
            return default(T);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName);
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            return Answer<FieldType>(fieldName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>(fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static partial class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Host.AchievementProgress[achievementID] = progress;
            if (callback != null)
                callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Host.AchievementsShown++;
        }

        // Called by Host.Reset: every record of the device, audio and rendering stand-ins starts afresh.
        internal static void ResetState()
        {
            Host.AchievementProgress.Clear();
            Host.AchievementsShown = Host.Vibrations = Host.CacheClears = 0;
            Host.QuitRequested = false;
            Host.OpenedUrls.Clear();
            Host.SoundsPlayed.Clear();
            Host.AnimatorTriggers.Clear();
            AudioListener.volume = 1f;
        }
    }

    public static partial class Host
    {
        internal static string deviceId;
        internal static readonly Dictionary<string, object> javaValues = new Dictionary<string, object>();

        /// <summary>Whether Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Every url passed to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static int CacheClears { get; internal set; }
        public static int Vibrations { get; internal set; }
        /// <summary>The last progress Social.ReportProgress reported per achievement id.</summary>
        public static readonly Dictionary<string, double> AchievementProgress = new Dictionary<string, double>();
        public static int AchievementsShown { get; internal set; }

        /// <summary>Sets SystemInfo.deviceUniqueIdentifier (null: back to the default).</summary>
        public static void SetDeviceId(string id)
        {
            deviceId = id;
        }

        /// <summary>Sets what a Java member answers (a method's result, a field's or static field's value) on
        /// objects of that class name.</summary>
        public static void SetJavaValue(string className, string member, object value)
        {
            javaValues[className + "#" + member] = value;
        }
    }
}
