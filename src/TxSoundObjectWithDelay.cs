/*
 * One timed text entry for TxSoundPlayer: the object whose text shows, a wait before it and its
 * fade time.
 */
using System;
using UnityEngine;


[Serializable]
public class TxSoundObjectWithDelay {

    public TXSoundObject obj;
    public float delay;
    public float fadeTime;
}
