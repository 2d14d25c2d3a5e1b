/*
 * Plays a serialized list of clips in order through the attached ResonanceAudioSource and can be
 * replayed whenever the previous run has finished or been stopped. VRAudioPlay starts the Player
 * coroutine, VRAudioStop ends it, and the shared bIsPlaying flag both blocks overlapping starts
 * and ends the loop.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ResonanceAudioSource))]
public class GooSoundPlayer : MonoBehaviour
{
    private bool bIsInit;
    [SerializeField]
    private bool bIsPlaying;
    private int idx;

    [SerializeField]
    private AudioClip[] audios;

    private ResonanceAudioSource vrAudio;
    private Coroutine coPlayer;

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

    public void VRAudioPlay()
    {
        // Unlike the once-players, there is no one-time latch; only a run still in progress blocks
        // a new one.
        if (bIsPlaying)
            return;

        idx = 0;
        bIsPlaying = true;
        coPlayer = StartCoroutine(Player());
    }

    /// <summary>
    /// Ends the loop at once, even during a clip wait, so a later VRAudioPlay starts afresh.
    /// </summary>
    public void VRAudioStop()
    {
        bIsPlaying = false;
        idx = 0;
        if (coPlayer != null)
            StopCoroutine(coPlayer);

        if (vrAudio.audioSource.isPlaying)
            vrAudio.audioSource.Stop();
    }

    private IEnumerator Player()
    {
        if (vrAudio == null)
        {
            idx = 0;
            bIsPlaying = false;
            yield break;
        }

        // An empty or missing list clears the flag at once, so VRAudioPlay can be called again.
        if (audios == null || audios.Length <= 0)
        {
            idx = 0;
            bIsPlaying = false;
            yield break;
        }

        // Runs only while bIsPlaying is set.
        while (bIsPlaying)
        {
            if (audios[idx] != null)
            {
                vrAudio.audioSource.clip = audios[idx];
                vrAudio.audioSource.Play();
                yield return YieldInstructionCache.WaitForSeconds(audios[idx].length);
            }

            idx++;

            // After the last entry the source is stopped and the flag cleared; with three clips
            // idx goes 1, 2, 3 and the third increment ends the run.
            if (audios.Length <= idx)
            {
                bIsPlaying = false;
                vrAudio.audioSource.Stop();
                yield break;
            }

            yield return null;
        }

        yield return null;
    }
}
