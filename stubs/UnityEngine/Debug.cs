// Plain stand-in for the Unity engine (Debug: the log, kept in Host.Logs), written from Unity's documented
// behaviour; Unity does not run here.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = (type == LogType.Log ? "Log: " : type == LogType.Warning ? "Warning: " : "Error: ") + message;
            Host.Logs.Add(text);
            if (Host.EchoLog)
                Console.WriteLine(text);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

    }
}
