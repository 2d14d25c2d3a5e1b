/*
 * Applies a fixed set of scene changes in one call: it clears all outlines through EventMgr,
 * toggles the listed GameObjects and Colliders, then runs one delegate. Null arrays and null
 * entries are skipped, and the references are dropped on destroy.
 */
using UnityEngine;

public class AnimationObjActiveEvent : MonoBehaviour {
    [SerializeField] private GameObject[] activeObjs;
    [SerializeField] private GameObject[] disableObjs;

    [SerializeField] private Collider[] activeCollider;
    [SerializeField] private Collider[] disableCollider;

    public EventDelegate endedEvent;

    public void AnimationEvent() {
        Singleton<EventMgr>.Instance.AllVisibleOffOutline();

        if (activeObjs != null && activeObjs.Length > 0) {
            for (int i = 0; i < activeObjs.Length; i++) {
                if (activeObjs[i] != null) {
                    activeObjs[i].SetActive(true);
                }
            }
        }

        // Disabling runs after enabling, so an object listed in both activeObjs and disableObjs
        // ends inactive; the collider lists follow the same order.
        if (disableObjs != null && disableObjs.Length > 0) {
            for (int i = 0; i < disableObjs.Length; i++) {
                if (disableObjs[i] != null) {
                    disableObjs[i].SetActive(false);
                }
            }
        }

        if (activeCollider != null && activeCollider.Length > 0) {
            for (int i = 0; i < activeCollider.Length; i++) {
                if (activeCollider[i] != null) {
                    activeCollider[i].enabled = true;
                }
            }
        }

        if (disableCollider != null && disableCollider.Length > 0) {
            for (int i = 0; i < disableCollider.Length; i++) {
                if (disableCollider[i] != null) {
                    disableCollider[i].enabled = false;
                }
            }
        }

        // The delegate runs last, so it sees every object and collider already in its new state.
        if (endedEvent != null) {
            EventDelegate.Execute(endedEvent);
        }
    }

    void OnDestroy() {
        activeObjs = null;
        disableObjs = null;

        activeCollider = null;
        disableCollider = null;

        endedEvent = null;
    }
}
