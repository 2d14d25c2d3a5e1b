using UnityEngine;
using System.Collections.Generic;

//==============================================
// 다양한 코루틴 컬렉션 
//==============================================
internal static class YieldInstructionCache
{
    /// <summary>
    /// WaitForSeconds
    /// 동일 소수 인터벌에 캐쉬화 된 WaitForSeconds 들을 리턴한다.
    /// </summary>
    /// <param name=“seconds“>float time to hold a coroutine</param> 
    /// <returns>Cached WaitForSeconds object w/ given time interval</returns>
    public static WaitForSeconds WaitForSeconds(float seconds)
    {
        // Keeps one WaitForSeconds per distinct float so repeated waits reuse it instead of
        // allocating. Keys must match exactly, e.g. 0.1f and 0.1000001f are separate entries, and
        // entries are never removed.
        if (!_timeInterval.TryGetValue(seconds, out WaitForSeconds wfs))
            _timeInterval.Add(seconds, wfs = new WaitForSeconds(seconds));
        return wfs;
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////
    // 코루틴 WaitForEndOfFrame
    public static readonly WaitForEndOfFrame WaitForEndOfFream = new WaitForEndOfFrame();
    

    ///////////////////////////////////////////////////////////////////////////////////////////////////
    // 코루틴 WaitForFixedUpdate
    public static readonly WaitForFixedUpdate WaitForFixedUpdate = new WaitForFixedUpdate();
    

    ///////////////////////////////////////////////////////////////////////////////////////////////////
    // repeated float comparer object
    class FloatComparer : IEqualityComparer<float>
    {
        public FloatComparer() { }

        // equals returns true if floats are equal
        bool IEqualityComparer<float>.Equals(float x, float y) { return x == y; }
        /// <summary>
        /// Uses float's own hash, so keys that compare equal land in the same bucket.
        /// </summary>
        int IEqualityComparer<float>.GetHashCode(float obj) { return obj.GetHashCode(); }
    }

    // time interval dictionary
    private static readonly Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>(new FloatComparer());
}
