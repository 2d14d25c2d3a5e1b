/*
 * Fires animTrigger on the assigned Animator once at Start; with no Animator assigned it does
 * nothing.
 */
using UnityEngine;

public class AnimTriggerEvents : MonoBehaviour {

    [SerializeField] private Animator ctrlAnimCtrl;

    [SerializeField] private string animTrigger;

	void Start () {
        if (ctrlAnimCtrl == null) {
            return;
        }

        ctrlAnimCtrl.SetTrigger(animTrigger);
	}

    void OnDestroy() {
        ctrlAnimCtrl = null;
    }
}
