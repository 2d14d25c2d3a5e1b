using System.Collections;
using UnityEngine;

/// <summary>
/// Unlike GooOncePlayer, this can be replayed once a run ends. Only bIsPlaying guards against
/// overlap.
/// </summary>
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
        if (bIsPlaying)
            return;

        idx = 0;
        bIsPlaying = true;
        StartCoroutine(Player());
    }

    /// <summary>
    /// The loop notices the cleared flag only after the current clip wait ends.
    /// </summary>
    public void VRAudioStop()
    {
        bIsPlaying = false;
        idx = 0;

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

        if (audios == null || audios.Length <= 0)
        {
            idx = 0;
            bIsPlaying = false;
            yield break;
        }

        // Runs only while bIsPlaying is set, so VRAudioStop ends it at the next check.
        while (bIsPlaying)
        {
            if (audios[idx] != null)
            {
                vrAudio.audioSource.clip = audios[idx];
                vrAudio.audioSource.Play();
                yield return YieldInstructionCache.WaitForSeconds(audios[idx].length);
            }

            idx++;

            // At the end, the flag is cleared so the next VRAudioPlay can start again.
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
