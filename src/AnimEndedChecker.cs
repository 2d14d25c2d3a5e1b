/*
 * While enabled, shows this GameObject's name on lb and turns on the main camera's blur at full
 * interpolation; disabling hides the label and turns the blur off. AnimationStart and
 * AnimationEnded only set and clear bIsPlaying.
 */
using UnityEngine;
using SuperBlur;

public class AnimEndedChecker : MonoBehaviour {

    public bool bIsPlaying = false;

    public UILabel lb;

    private SuperBlur.SuperBlur superBlur;

    void Awake() {
        // Looked up once; without this component on the main camera, every blur step is skipped.
        superBlur = Camera.main.GetComponent<SuperBlur.SuperBlur>();
    }

    void OnEnable() {
        if (lb != null) {
            lb.text = this.gameObject.name;

            lb.gameObject.SetActive(true);
        }

        if (superBlur != null) {
            superBlur.interpolation = 1.0f;

            superBlur.enabled = true;
        }
    }

    void OnDisable() {
        if (lb != null) {
            lb.gameObject.SetActive(false);
        }

        if (superBlur != null) {
            superBlur.enabled = false;
        }
    }

    void OnDestroy() {
        lb = null;

        superBlur = null;
    }

    public void AnimationStart() {
        bIsPlaying = true;
    }

    public void AnimationEnded() {
        bIsPlaying = false;
    }
}
