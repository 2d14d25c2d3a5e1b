using System;
using System.Collections.Generic;

namespace Utility {
    /// <summary>
    /// Anti-cheat exception: reports its hack type (logged as an error) the first time that type is
    /// found; later ones of the same type have bAlready set and report nothing.
    /// </summary>
    public class HackException : Exception
    {
        public enum Type
        {
            SpeedHack,
            MemoryHack,
            UnknownHack,
        }

        private static readonly HashSet<Type> Reported = new HashSet<Type>();

        protected bool bAlready;

        public HackException(Type type) : base(type.ToString())
        {
            bAlready = !Reported.Add(type);
            if (!bAlready)
            {
                UnityEngine.Debug.LogError("HackException : " + type);
            }
        }
    }
}
