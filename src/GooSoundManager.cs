/*
 * Keeps registries of GooSoundBase and GooOneSoundBase components, which add themselves from their
 * own Init, and offers bulk play, stop and destroy over them. The Add methods create their list on
 * demand, as after RemoveAllSound has set both lists to null. The Remove methods destroy the
 * sound's GameObject immediately.
 */
using System.Collections.Generic;
using UnityEngine;

public class GooSoundManager : Singleton<GooSoundManager>
{
    private bool bIsInit;

    private List<GooSoundBase> listGooSounds;
    private List<GooOneSoundBase> listGooOneSounds;

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    private void Start()
    {
        Init();
    }

    public override void Init()
    {
        // Awake and Start both call Init; only the first call sets up the base state and the
        // lists.
        if (bIsInit)
            return;
        bIsInit = true;

        base.Init();

        listGooSounds = new List<GooSoundBase>();
        listGooOneSounds = new List<GooOneSoundBase>();
    }

    public void AddOneSound(GooOneSoundBase gosb)
    {
        if (listGooOneSounds == null)
            listGooOneSounds = new List<GooOneSoundBase>();

        // Contains keeps each component at most once, so repeated registration of the same
        // component is ignored.
        if (!listGooOneSounds.Contains(gosb))
            listGooOneSounds.Add(gosb);
    }

    public void RemoveOneSound(GooOneSoundBase gosb)
    {
        if (listGooOneSounds == null || listGooOneSounds.Count <= 0 || !listGooOneSounds.Contains(gosb))
        {
            // An unknown or already removed component is still destroyed.
            DestroyImmediate(gosb.gameObject);
            return;
        }

        listGooOneSounds.Remove(gosb);
        DestroyImmediate(gosb.gameObject);
        // Only the local parameter is cleared; the caller's reference is unaffected.
        gosb = null;
    }

    public void AddSound(GooSoundBase gsb)
    {
        if (listGooSounds == null)
            listGooSounds = new List<GooSoundBase>();

        if (!listGooSounds.Contains(gsb))
            listGooSounds.Add(gsb);
    }

    public void RemoveSound(GooSoundBase gsb)
    {
        if (listGooSounds == null || listGooSounds.Count <= 0 || !listGooSounds.Contains(gsb))
        {
            DestroyImmediate(gsb.gameObject);
            return;
        }

        listGooSounds.Remove(gsb);
        DestroyImmediate(gsb.gameObject);
        gsb = null;
    }

    /// <summary>
    /// Destroys the GameObject of every non-null entry in both lists, then clears and drops both
    /// lists; a missing or empty list only logs an error, and the other list is still processed.
    /// </summary>
    public void RemoveAllSound()
    {
        if (listGooSounds == null || listGooSounds.Count <= 0)
        {
            Debug.LogError("listGooSounds is NULL");
        }
        else
        {
            for (int i = 0; i < listGooSounds.Count; i++)
            {
                if (listGooSounds[i] != null)
                {
                    DestroyImmediate(listGooSounds[i].gameObject);
                    // Entries are nulled in place so the index loop keeps its positions; the list
                    // is cleared afterward.
                    listGooSounds[i] = null;
                }
            }
        }

        if (listGooOneSounds == null || listGooOneSounds.Count <= 0)
        {
            Debug.LogError("listGooOneSounds is NULL");
        }
        else
        {
            for (int i = 0; i < listGooOneSounds.Count; i++)
            {
                if (listGooOneSounds[i] != null)
                {
                    DestroyImmediate(listGooOneSounds[i].gameObject);
                    listGooOneSounds[i] = null;
                }
            }
        }

        if (listGooSounds != null)
            listGooSounds.Clear();
        listGooSounds = null;
        if (listGooOneSounds != null)
            listGooOneSounds.Clear();
        listGooOneSounds = null;
    }

    /// <summary>
    /// A missing or empty list logs an error but does not keep the other list from being stopped.
    /// </summary>
    public void AllStopSounds()
    {
        if (listGooSounds == null || listGooSounds.Count <= 0)
        {
            Debug.LogError("Sounds is NULL or Count Zero");
        }
        else
        {
            for (int i = 0; i < listGooSounds.Count; i++)
            {
                if (listGooSounds[i] != null)
                {
                    listGooSounds[i].StopSound();
                }
            }
        }

        if (listGooOneSounds == null || listGooOneSounds.Count <= 0)
        {
            Debug.LogError("OneSounds is NULL or Count Zero");
        }
        else
        {
            for (int i = 0; i < listGooOneSounds.Count; i++)
            {
                if (listGooOneSounds[i] != null)
                {
                    listGooOneSounds[i].StopVRSound();
                }
            }
        }
    }

    /// <summary>
    /// Sounds already playing are skipped by their own PlayVRSound checks, so this only starts idle
    /// ones.
    /// </summary>
    public void AllPlaySounds()
    {
        if (listGooSounds == null || listGooSounds.Count <= 0)
        {
            Debug.LogError("Sound is NULL or Count Zero");
        }
        else
        {
            for (int i = 0; i < listGooSounds.Count; i++)
            {
                if (listGooSounds[i] != null)
                {
                    listGooSounds[i].PlayVRSound();
                }
            }
        }

        if (listGooOneSounds == null || listGooOneSounds.Count <= 0)
        {
            Debug.LogError("OneSounds is NULL or Count Zero");
        }
        else
        {
            for (int i = 0; i < listGooOneSounds.Count; i++)
            {
                if (listGooOneSounds[i] != null)
                {
                    listGooOneSounds[i].PlayVRSound();
                }
            }
        }
    }
}
