/*
 * Three exception types, each passing its own Type value (speed, memory or unknown) to the
 * HackException base. Only UHException also logs its tag, and SHException does not use its two
 * elapsed-time arguments.
 */
using System;

namespace Utility {
    public class SHException : HackException
    {
        public SHException(float ElapsedTime_C, float ElapsedTime_S) : base(Type.SpeedHack)
        {
            if (bAlready)
                return;
        }
    }


    public class MHException : HackException
    {
        public MHException(string tag) : base(Type.MemoryHack)
        {
        }
    }

    public class UHException : HackException
    {
        public UHException(string tag) : base(Type.UnknownHack)
        {
            UnityEngine.Debug.Log(tag);
            if (bAlready)
                return;
        }
    }
}
