/*
 * Plays the base clip sequence but starts it silent and raises the volume linearly to full over
 * fadeTime once the first non-null clip begins; the run ends through StopSound like the base
 * player.
 */
using System.Collections;
using UnityEngine;

public class GooSoundFadaIn : GooSoundBase
{
    [SerializeField]
    private float fadeTime;

    protected override void Init()
    {
        base.Init();
    }

    public override void PlayVRSound()
    {
        if (bIsPlaying)
            return;

        if (Audios == null || Audios.Length <= 0)
            return;

        bIsPlaying = true;
        AudioIndex = 0;
        // Start objects are not applied here, unlike the base PlayVRSound; StopSound still applies
        // the end objects.
        StartCoroutine(FadeInVRPlayer());
    }

    private IEnumerator FadeInVRPlayer()
    {
        VRAudio.audioSource.volume = 0f;
        bool bIsFadeIn = false;

        while (bIsPlaying)
        {
            if (Audios[AudioIndex] != null)
            {
                VRAudio.audioSource.clip = Audios[AudioIndex];
                VRAudio.audioSource.Play();

                // The fade starts only on the first clip played; null entries before it are skipped.
                if (!bIsFadeIn)
                {
                    bIsFadeIn = true;
                    StartCoroutine(FadeInFun(fadeTime));
                }
                yield return YieldInstructionCache.WaitForSeconds(Audios[AudioIndex].length);
            }

            AudioIndex++;

            if (Audios.Length <= AudioIndex)
            {
                StopSound();
                yield break;
            }

            yield return null;
        }

        yield return null;
    }

    private IEnumerator FadeInFun(float delay)
    {
        float StartTime = Time.time;
        float EndTime = StartTime + delay;
        float clampVal = 0f;

        while (bIsPlaying)
        {
            // Volume is 1 minus the remaining fraction: with fadeTime 2 s and 0.5 s elapsed, 1.5 /
            // 2 = 0.75, so the volume is 0.25.
            clampVal = Mathf.Clamp((EndTime - Time.time) / delay, 0f, 1f);
            clampVal = 1f - clampVal;

            VRAudio.audioSource.volume = clampVal;

            // The last step snaps to exactly 1; the fade also ends early if the run is stopped.
            if (EndTime < Time.time)
            {
                VRAudio.audioSource.volume = 1f;
                break;
            }
            yield return null;
        }

        yield return null;
    }
}
