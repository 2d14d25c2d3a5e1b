using System;
using UnityEngine;

/// <summary>
/// A sound object ActiveChecker waits for, and whether it has played.
/// </summary>
[Serializable]
public class SoundPlayed
{
    public GameObject soundObj;
    public bool isPlayed;
}
