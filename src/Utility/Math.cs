/*
 * Turns a DateTime into whole Unix-epoch seconds, reading an unspecified kind as local time.
 */
using System;

namespace Utility {
    public static class Math
    {
        // Seconds since 1970-01-01 UTC.
        public static long ConvertToTimestamp(DateTime value)
        {
            return new DateTimeOffset(value).ToUnixTimeSeconds();
        }
    }
}
