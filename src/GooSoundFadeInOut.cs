/*
 * Plays the base clip sequence with a fade-in over fadeInTime on the first entry and a fade-out
 * over the last fadeOutTime seconds of the final entry; the player itself ends the run with
 * StopSound after the last clip's length.
 */
using System.Collections;
using UnityEngine;

public class GooSoundFadeInOut : GooSoundBase
{
    [SerializeField]
    private float fadeInTime;
    [SerializeField]
    private float fadeOutTime;

    public override void PlayVRSound()
    {
        if (bIsPlaying)
            return;

        if (Audios == null || Audios.Length <= 0)
            return;

        bIsPlaying = true;
        AudioIndex = 0;
        // Start objects are not applied here; StopSound at the end still applies the end objects.
        StartCoroutine(VRSoundPlay());
    }

    private IEnumerator VRSoundPlay()
    {
        while (bIsPlaying)
        {
            if (Audios[AudioIndex] != null)
            {
                VRAudio.audioSource.clip = Audios[AudioIndex];

                // The fade-in runs only when entry 0 is non-null; otherwise the volume stays as
                // the last run left it. With a single clip both fades start here and write the
                // volume in the same frames.
                if (AudioIndex == 0)
                {
                    VRAudio.audioSource.volume = 0f;
                    StartCoroutine(FadeInFun());
                }
                if (AudioIndex == (Audios.Length - 1))
                {
                    // A last clip of 8 s with fadeOutTime 2 starts fading at 6 s.
                    StartCoroutine(FadeOutFun(Audios[AudioIndex].length - fadeOutTime));
                }
                VRAudio.audioSource.Play();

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

    private IEnumerator FadeInFun()
    {
        float StartTime = Time.time;
        float EndTime = StartTime + fadeInTime;
        float clampVal = 0f;

        while (bIsPlaying)
        {
            // Rises linearly: with fadeInTime 4 s and 1 s elapsed, the volume is 1 - 3/4 = 0.25.
            clampVal = Mathf.Clamp((EndTime - Time.time) / fadeInTime, 0f, 1f);
            clampVal = 1f - clampVal;
            VRAudio.audioSource.volume = clampVal;

            if (EndTime < Time.time)
            {
                VRAudio.audioSource.volume = 1f;
                break;
            }

            yield return null;
        }

        yield return null;
    }

    private IEnumerator FadeOutFun(float delay)
    {
        yield return YieldInstructionCache.WaitForSeconds(delay);

        float StartTime = Time.time;
        float EndTime = StartTime + fadeOutTime;
        float clampVal = 0f;

        while (bIsPlaying)
        {
            clampVal = Mathf.Clamp((EndTime - Time.time) / fadeOutTime, 0f, 1f);
            VRAudio.audioSource.volume = clampVal;

            // This fade only reaches 0 and does not end the run; the player's StopSound does that.
            if (EndTime < Time.time)
            {
                VRAudio.audioSource.volume = 0f;
                break;
            }
            yield return null;
        }

        yield return null;
    }
}
