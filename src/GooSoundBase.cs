/*
 * Base for spatial clip sequences: Init configures the AudioSource and registers with
 * GooSoundManager, PlayVRSound applies the start objects and runs VRPlayer, and StopSound ends all
 * coroutines, silences the source and applies the end objects. Subclasses reuse bIsPlaying,
 * AudioIndex, VRAudio and Audios to drive their own fading players, and call StopSound when their
 * last clip finishes.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ResonanceAudioSource))]
public class GooSoundBase : MonoBehaviour
{
    private bool bIsInit;
    private bool bisPlaying;
    private int audioIndex;
    private ResonanceAudioSource vrAudio;

    [SerializeField]
    private AudioClip[] audios;
    /// <summary>
    /// Objects switched on or off when the base PlayVRSound starts a run; the Ended arrays are
    /// applied by every StopSound.
    /// </summary>
    [SerializeField]
    private GameObject[] StartActiveObjs;
    [SerializeField]
    private GameObject[] StartDisableObj;
    [SerializeField]
    private GameObject[] EndedActiveObjs;
    [SerializeField]
    private GameObject[] EndedDisableObjs;

    public bool bIsPlaying
    {
        get
        {
            return bisPlaying;
        }
        set
        {
            bisPlaying = value;
        }
    }
    public int AudioIndex
    {
        get
        {
            return audioIndex;
        }
        set
        {
            audioIndex = value;
        }
    }
    protected ResonanceAudioSource VRAudio
    {
        get
        {
            return vrAudio;
        }
    }
    public AudioClip[] Audios
    {
        get
        {
            return audios;
        }
    }

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        if (bIsInit)
            return;
        bIsInit = true;

        vrAudio = GetComponent<ResonanceAudioSource>();
        AudioSource audioSrc = null;

        // Uses the wrapper's audioSource when set, otherwise the AudioSource on this GameObject.
        if (vrAudio.audioSource == null)
        {
            audioSrc = GetComponent<AudioSource>();
        }
        else
        {
            audioSrc = vrAudio.audioSource;
        }

        audioSrc.playOnAwake = false;
        audioSrc.spatialize = true;
        audioSrc.spatializePostEffects = true;
        // Doppler Effect 강도 0
        audioSrc.dopplerLevel = 0f;
        audioSrc.spatialBlend = 1f;

        Singleton<GooSoundManager>.Instance.AddSound(this);
    }

    public virtual void PlayVRSound()
    {
        // A run already in progress is left alone, so repeated calls do not start parallel
        // players.
        if (bIsPlaying)
            return;

        if (Audios == null || Audios.Length <= 0)
            return;

        bIsPlaying = true;
        audioIndex = 0;
        SetStartObjs();
        StartCoroutine(VRPlayer());
    }

    private IEnumerator VRPlayer()
    {
        // Trace for [A (3 s), null, B (2 s)]: A plays and waits 3 s, a frame passes, the null
        // entry is skipped, another frame, B waits 2 s, then the index reaches 3 and StopSound
        // ends the run.
        while (bIsPlaying)
        {
            if (Audios[audioIndex] != null)
            {
                VRAudio.audioSource.clip = Audios[audioIndex];
                VRAudio.audioSource.Play();
                yield return YieldInstructionCache.WaitForSeconds(Audios[audioIndex].length);
            }

            audioIndex++;

            if (Audios.Length <= audioIndex)
            {
                // StopSound resets the index to 0 and applies the end objects before this
                // coroutine returns.
                StopSound();
                yield break;
            }

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// End objects are applied on every call, even when nothing was playing. AllStopSounds calls
    /// this on every registered sound. The player and fade coroutines end here too, so a later
    /// PlayVRSound runs alone.
    /// </summary>
    public void StopSound()
    {
        bIsPlaying = false;
        audioIndex = 0;
        StopAllCoroutines();
        if (vrAudio != null)
        {
            vrAudio.audioSource.Stop();
        }
        SetEndedObjs();
    }

    public void RemoveSound()
    {
        Singleton<GooSoundManager>.Instance.RemoveSound(this);
    }

    /// <summary>
    /// Null entries are skipped, and the active list is applied before the disable list, so an
    /// object in both ends up inactive. The overrides in GooSoundFadaIn, GooSoundFadaOut and
    /// GooSoundFadeInOut do not call this.
    /// </summary>
    public void SetStartObjs()
    {
        if (StartActiveObjs.Length > 0)
        {
            for (int i = 0; i < StartActiveObjs.Length; i++)
            {
                if (StartActiveObjs[i] != null)
                {
                    StartActiveObjs[i].SetActive(true);
                }
            }
        }
        if (StartDisableObj.Length > 0)
        {
            for (int i = 0; i < StartDisableObj.Length; i++)
            {
                if (StartDisableObj[i] != null)
                {
                    StartDisableObj[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// As with the start objects, an object in both Ended arrays ends up inactive because disabling
    /// runs second.
    /// </summary>
    public void SetEndedObjs()
    {
        if (EndedActiveObjs.Length > 0)
        {
            for (int i = 0; i < EndedActiveObjs.Length; i++)
            {
                if (EndedActiveObjs[i] != null)
                {
                    EndedActiveObjs[i].SetActive(true);
                }
            }
        }
        if (EndedDisableObjs.Length > 0)
        {
            for (int i = 0; i < EndedDisableObjs.Length; i++)
            {
                if (EndedDisableObjs[i] != null)
                {
                    EndedDisableObjs[i].SetActive(false);
                }
            }
        }
    }
}
