/*
 * Plays the base clip sequence at full volume and, once the last clip starts, schedules a linear
 * fade to silence over its final fadeTime seconds, ending the run with StopSound when the fade
 * completes.
 */
using System.Collections;
using UnityEngine;

public class GooSoundFadaOut : GooSoundBase
{
    private bool bIsFadeOut;
    [SerializeField]
    private float fadeTime;

    protected override void Init()
    {
        base.Init();
        bIsFadeOut = false;
    }

    public override void PlayVRSound()
    {
        if (bIsPlaying)
            return;

        if (Audios == null || Audios.Length <= 0)
            return;

        bIsPlaying = true;
        AudioIndex = 0;
        StartCoroutine(FadeOutVRPlayer());
    }

    private IEnumerator FadeOutVRPlayer()
    {
        // Volume is reset to 1 on each run, since a finished fade leaves it at 0.
        VRAudio.audioSource.volume = 1f;

        while (bIsPlaying)
        {
            if (Audios[AudioIndex] != null)
            {
                VRAudio.audioSource.clip = Audios[AudioIndex];
                VRAudio.audioSource.Play();

                if (AudioIndex == (Audios.Length - 1))
                {
                    // The delay is the clip length minus fadeTime: a 10 s last clip with fadeTime
                    // 3 waits 7 s, then fades over the last 3 s.
                    StartCoroutine(FadeOutFun(Audios[AudioIndex].length - fadeTime));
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

    private IEnumerator FadeOutFun(float delay)
    {
        yield return YieldInstructionCache.WaitForSeconds(delay);

        float StartTime = Time.time;
        float EndTime = StartTime + fadeTime;
        float clampVal = 0f;

        while (bIsPlaying)
        {
            // Remaining fraction: 1 s into a 3 s fade gives 2 / 3, about 0.67.
            clampVal = Mathf.Clamp((EndTime - Time.time) / fadeTime, 0f, 1f);
            VRAudio.audioSource.volume = clampVal;

            if (EndTime < Time.time)
            {
                VRAudio.audioSource.volume = 0f;
                // StopSound stops every coroutine, including the player still waiting on the clip.
                StopSound();
                break;
            }

            yield return null;
        }

        yield return null;
    }
}
