using System;
using UnityEngine;

/// <summary>
/// Objects and colliders switched when a story step completes.
/// </summary>
[Serializable]
public class StoryActiveObjs
{
    public GameObject[] activeObjs;
    public GameObject[] disableObjs;
    public Collider[] activeColliders;
    public Collider[] disableColliders;
    public Animator[] activeAnimators;
}
