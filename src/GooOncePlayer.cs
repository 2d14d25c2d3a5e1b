/*
 * Plays a serialized list of clips in order through the attached ResonanceAudioSource, at most
 * once per component lifetime. VRAudioPlay starts the sequence coroutine, VRAudioStop cuts it
 * short, and GetPlaying reports whether the sequence is still running.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ResonanceAudioSource))]
public class GooOncePlayer : MonoBehaviour
{
    private bool bIsInit;
    [SerializeField]
    private bool bIsPlaying;
    private int idx;

    [SerializeField]
    private AudioClip[] audios;

    /// <summary>
    /// Set by the first VRAudioPlay and cleared only in Init, which runs once, so later VRAudioPlay
    /// calls return at once even after VRAudioStop or the end of the sequence.
    /// </summary>
    private bool oncePlay;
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
        // Awake and Start both call Init; the flag makes the second call do nothing.
        if (bIsInit) return;
        bIsInit = true;
        bIsPlaying = false;
        oncePlay = false;
        idx = 0;

        vrAudio = GetComponent<ResonanceAudioSource>();
    }

    public void VRAudioPlay()
    {
        if (bIsPlaying || oncePlay)
            return;

        idx = 0;
        bIsPlaying = true;
        oncePlay = true;
        coPlayer = StartCoroutine(Player());
    }

    public void VRAudioStop()
    {
        bIsPlaying = false;
        idx = 0;
        if (coPlayer != null)
            StopCoroutine(coPlayer);

        if (vrAudio.audioSource.isPlaying)
            vrAudio.audioSource.Stop();
    }

    public bool GetPlaying()
    {
        return bIsPlaying;
    }

    private IEnumerator Player()
    {
        if (vrAudio == null)
        {
            idx = 0;
            bIsPlaying = false;
            yield break;
        }

        if (audios == null || audios.Length <= 0)
        {
            idx = 0;
            bIsPlaying = false;
            yield break;
        }

        idx = 0;
        bIsPlaying = true;

        // Null entries are skipped without waiting; for clips of 2 s and 3 s the run lasts about 5
        // s plus one frame per entry, then the source is stopped.
        while (gameObject.activeSelf)
        {
            if (audios[idx] != null)
            {
                vrAudio.audioSource.clip = audios[idx];
                vrAudio.audioSource.Play();
                yield return YieldInstructionCache.WaitForSeconds(audios[idx].length);
            }

            idx++;

            if (audios.Length <= idx)
            {
                bIsPlaying = false;
                vrAudio.audioSource.Stop();
                yield break;
            }

            yield return null;
        }

        bIsPlaying = false;
    }
}
