/*
 * When enabled with bIsEnabled set, starts a camera zoom and a hero zoom, forward or in reverse,
 * and then sets hero movement. It uses the _H controllers when UserInfo reports joystick mode and
 * the plain ones otherwise. Each controller gets a callback that toggles one pair of object lists
 * when its zoom ends, and EndedZoom plays the reverse zoom on demand.
 */
using UnityEngine;

public class CameraZoomCtrlEvent : MonoBehaviour {

    [SerializeField] private bool bIsEnabled;

    [SerializeField]
    private CameraZoomCtrl zoomCtrl;
    [SerializeField]
    private CameraZoomCtrl zoomCtrl_H;

    [SerializeField]
    private CPC_HeroZoomCtrl heroZoomCtrl;
    [SerializeField]
    private CPC_HeroZoomCtrl heroZoomCtrl_H;

    [SerializeField] private bool bIsReverse = false;

    [SerializeField] private bool heroMoveRotState = true;

    [Header("Normal Ended Events")]
    [SerializeField] private GameObject[] ActiveObjs;
    [SerializeField] private GameObject[] DisableObjs;

    [Space(10)]
    [Header("Reverse Ended Events")]
    [SerializeField] private GameObject[] reverseActiveObjs;
    [SerializeField] private GameObject[] reverseDisableObjs;
    [SerializeField] private bool heroMoveRotEndedState = true;

    void OnEnable() {

        // bIsEnabled is read only here; EndedZoom and the ended callbacks ignore it.
        if (!bIsEnabled) {
            return;
        }

        // bIsReverse picks the direction once per enable; a CameraZoomCtrl reverse does nothing
        // unless that controller played forward before.
        if (bIsReverse) {

            // In joystick mode only the _H references are used; if they are empty nothing plays,
            // and there is no fallback to zoomCtrl or heroZoomCtrl.
            if (Singleton<UserInfo>.Instance.bIsJoyStick) {
                if (zoomCtrl_H != null) {
                    zoomCtrl_H.ReversePlayZoomAction(ReverseEndedEvent);
                }

                if (heroZoomCtrl_H != null) {
                    heroZoomCtrl_H.ReversPlayZoomAction(ReverseEndedEvent);
                }

            }
            else {
                if (zoomCtrl != null) {
                    zoomCtrl.ReversePlayZoomAction(ReverseEndedEvent);
                }

                if (heroZoomCtrl != null) {
                    heroZoomCtrl.ReversPlayZoomAction(ReverseEndedEvent);
                }

            }
        }
        else {

            if (Singleton<UserInfo>.Instance.bIsJoyStick) {
                if (zoomCtrl_H != null) {
                    zoomCtrl_H.PlayZoomAction(NormalEndedEvent);
                }

                if (heroZoomCtrl_H != null) {
                    heroZoomCtrl_H.PlayZoomAction(NormalEndedEvent);
                }

            }
            else {
                if (zoomCtrl != null) {
                    zoomCtrl.PlayZoomAction(NormalEndedEvent);
                }

                if (heroZoomCtrl != null) {
                    heroZoomCtrl.PlayZoomAction(NormalEndedEvent);
                }

            }
        }

        // Hero movement is set right after the zoom starts, not when it ends, and uses
        // heroMoveRotEndedState for both directions; EndedZoom uses heroMoveRotState instead.
        if(heroMoveRotEndedState) {
            Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);

        }
        else {
            Singleton<HeroChecker>.Instance.SetHeroRotAndMove(false, false, false);

        }

    }

    /// <summary>
    /// Always plays the reverse zoom with ReverseEndedEvent, whatever bIsReverse holds.
    /// </summary>
    public void EndedZoom() {
        if (Singleton<UserInfo>.Instance.bIsJoyStick) {
            if (zoomCtrl_H != null) {
                zoomCtrl_H.ReversePlayZoomAction(ReverseEndedEvent);
            }

            if (heroZoomCtrl_H != null) {
                heroZoomCtrl_H.ReversPlayZoomAction(ReverseEndedEvent);
            }

        }
        else {
            if (zoomCtrl != null) {
                zoomCtrl.ReversePlayZoomAction(ReverseEndedEvent);
            }

            if (heroZoomCtrl != null) {
                heroZoomCtrl.ReversPlayZoomAction(ReverseEndedEvent);
            }

        }

        if (heroMoveRotState) {
            Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);

        }
        else {
            Singleton<HeroChecker>.Instance.SetHeroRotAndMove(false, false, false);

        }
    }

    /// <summary>
    /// Runs after a forward zoom. Enabling happens before disabling, so an object in both
    /// ActiveObjs and DisableObjs ends inactive.
    /// </summary>
    public void NormalEndedEvent() {
        Debug.Log("NormalEndedEvent");

        if (ActiveObjs != null && ActiveObjs.Length > 0) {
            for(int i = 0; i < ActiveObjs.Length; ++i) {
                if (ActiveObjs[i] != null) {
                    ActiveObjs[i].SetActive(true);
                }
            }
        }

        if (DisableObjs != null && DisableObjs.Length > 0) {
            for (int i = 0; i < DisableObjs.Length; ++i) {
                if (DisableObjs[i] != null) {
                    DisableObjs[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same order for the reverse lists, so an object in both reverseActiveObjs and
    /// reverseDisableObjs ends inactive.
    /// </summary>
    public void ReverseEndedEvent() {
        if (reverseActiveObjs != null && reverseActiveObjs.Length > 0) {
            for (int i = 0; i < reverseActiveObjs.Length; ++i) {
                if (reverseActiveObjs[i] != null) {
                    reverseActiveObjs[i].SetActive(true);
                }
            }
        }

        if (reverseDisableObjs != null && reverseDisableObjs.Length > 0) {
            for (int i = 0; i < reverseDisableObjs.Length; ++i) {
                if (reverseDisableObjs[i] != null) {
                    reverseDisableObjs[i].SetActive(false);
                }
            }
        }
    }
}
