/*
 * Plays a list of clips in order whenever a collider tagged Hero enters the trigger, restarting
 * from the first clip on each entry; leaving the trigger stops the sequence from advancing.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ResonanceAudioSource))]
public class GooSoundTriggerOnce : MonoBehaviour
{
    private bool bIsInit;
    private bool bIsPlaying;
    private int idx;

    private ResonanceAudioSource vrAudio;
    private Coroutine coPlayer;

    [SerializeField]
    private AudioClip[] triggerAudios;

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        if (bIsInit) return;
        bIsInit = true;
        bIsPlaying = false;
        idx = 0;

        vrAudio = GetComponent<ResonanceAudioSource>();
    }

    private void OnTriggerEnter(Collider col)
    {
        // The tag matches in any letter case, such as "hero" or "HERO".
        if (col.tag == "Hero" || col.tag.ToLower() == "hero")
        {
            idx = 0;
            bIsPlaying = true;
            // A run still waiting on a clip from an earlier entry ends here.
            if (coPlayer != null)
                StopCoroutine(coPlayer);
            coPlayer = StartCoroutine(PlayAudios());
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "Hero" || col.tag.ToLower() == "hero")
        {
            // Only the flag is cleared: the clip already playing continues to its end, and the
            // loop exits after its wait instead of starting the next clip.
            bIsPlaying = false;
        }
    }

    private IEnumerator PlayAudios()
    {
        if (triggerAudios == null || triggerAudios.Length <= 0)
        {
            bIsPlaying = false;
            yield break;
        }

        // idx and bIsPlaying are shared with the trigger handlers, which reset or clear them
        // between frames.
        while (bIsPlaying)
        {
            if (triggerAudios[idx] != null)
            {
                vrAudio.audioSource.clip = triggerAudios[idx];
                vrAudio.audioSource.Play();

                yield return YieldInstructionCache.WaitForSeconds(triggerAudios[idx].length);
            }

            idx++;

            if (triggerAudios.Length <= idx)
            {
                bIsPlaying = false;
                yield break;
            }

            yield return null;
        }

        yield return null;
    }
}
