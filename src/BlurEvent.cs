/*
 * Plays a one-shot blur pulse when the object starts: the blur fades in over one second, then
 * fades out over blurDelay seconds. After that the blur component is turned off and this
 * GameObject deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BlurEvent : MonoBehaviour {

    [SerializeField]
    private float blurDelay = 0.0f;

    [SerializeField]
    private SuperBlur.SuperBlur blur;

    private IEnumerator Start() {
        if (blur == null) {
            yield break;
        }

        Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);

        float StartTime = Time.time;
        float EndTime = StartTime + 1.0f;

        float clampVal = 0.0f;

        blur.interpolation = 0.0f;
        blur.downsample = 0;

        blur.enabled = true;

        while (this.gameObject.activeSelf) {
            // Fade-in: at 0.25 s, 1 - 0.75 gives interpolation 0.25 and downsample 0; at 1 s they
            // reach 1 and 2.
            clampVal = 1.0f - Mathf.Clamp((EndTime - Time.time) / 1.0f, 0.0f, 1.0f);

            blur.interpolation = clampVal;
            blur.downsample = (int)(clampVal * 2);

            if (EndTime < Time.time) {
                break;
            }

            yield return null;
        }

        StartTime = Time.time;
        EndTime = StartTime + blurDelay;
        clampVal = 0.0f;

        while (this.gameObject.activeSelf) {
            // Fade-out runs from 1 back to 0, so blurDelay 2 at 0.5 s gives 0.75 and downsample 1.
            // With blurDelay 0 the value is 0 and the loop ends on the next frame.
            clampVal = blurDelay > 0.0f ? Mathf.Clamp((EndTime - Time.time) / blurDelay, 0.0f, 1.0f) : 0.0f;

            blur.interpolation = clampVal;
            blur.downsample = (int)(clampVal * 2);

            if (EndTime < Time.time) {
                break;
            }

            yield return null;
        }

        blur.enabled = false;

        Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);

        this.gameObject.SetActive(false);
    }

    void OnDestroy() {
        StopAllCoroutines();

        blur = null;
    }
}
