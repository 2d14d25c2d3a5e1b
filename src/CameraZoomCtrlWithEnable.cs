/*
 * Each time it is enabled, starts a camera zoom and a hero zoom, forward or in reverse according
 * to bIsReverse, and passes InDel to both as the end callback. It then sets hero movement. In
 * joystick mode each _H controller falls back to its plain counterpart when empty. EndedZoom plays
 * the reverse with its own delegate.
 */
using UnityEngine;

public class CameraZoomCtrlWithEnable : MonoBehaviour {

    [SerializeField]
    private CameraZoomCtrl zoomCtrl;
    [SerializeField]
    private CameraZoomCtrl zoomCtrl_H;

    [SerializeField]
    private CPC_HeroZoomCtrl heroZoomCtrl;
    [SerializeField]
    private CPC_HeroZoomCtrl heroZoomCtrl_H;

    [SerializeField]
    private bool bIsReverse = false;
    /// <summary>
    /// InDel is read in OnEnable, so it must be assigned before the GameObject is enabled; a null
    /// InDel is passed through and means no callback for CameraZoomCtrl.
    /// </summary>
    public DefaultDelegate InDel;

    [SerializeField] private bool heroMoveRotState = true;

    void OnEnable() {

        if (bIsReverse) {

            // Camera and hero controllers are chosen separately. In joystick mode the _H one is
            // used if it is set, otherwise the plain one; outside joystick mode only the plain one
            // is used.
            if (Singleton<UserInfo>.Instance.bIsJoyStick) {
                if (zoomCtrl_H != null) {
                    zoomCtrl_H.ReversePlayZoomAction(InDel);
                }
                else if (zoomCtrl != null) {
                    zoomCtrl.ReversePlayZoomAction(InDel);
                }
            }
            else {
                if (zoomCtrl != null) {
                    zoomCtrl.ReversePlayZoomAction(InDel);
                }
            }

            if (Singleton<UserInfo>.Instance.bIsJoyStick) {
                if (heroZoomCtrl_H != null) {
                    heroZoomCtrl_H.ReversPlayZoomAction(InDel);
                }
                else if (heroZoomCtrl != null) {
                    heroZoomCtrl.ReversPlayZoomAction(InDel);
                }
            }
            else {
                if (heroZoomCtrl != null) {
                    heroZoomCtrl.ReversPlayZoomAction(InDel);
                }
            }
        }
        else {

            // The forward branch mirrors the reverse one but calls PlayZoomAction. With no
            // controller set for either role, nothing plays, but hero movement is still set.
            if (Singleton<UserInfo>.Instance.bIsJoyStick) {
                if (zoomCtrl_H != null) {
                    zoomCtrl_H.PlayZoomAction(InDel);
                }
                else if (zoomCtrl != null) {
                    zoomCtrl.PlayZoomAction(InDel);
                }
            }
            else {
                if (zoomCtrl != null) {
                    zoomCtrl.PlayZoomAction(InDel);
                }
            }

            if (Singleton<UserInfo>.Instance.bIsJoyStick) {
                if (heroZoomCtrl_H != null) {
                    heroZoomCtrl_H.PlayZoomAction(InDel);
                }
                else if (heroZoomCtrl != null) {
                    heroZoomCtrl.PlayZoomAction(InDel);
                }
            }
            else {
                if (heroZoomCtrl != null) {
                    heroZoomCtrl.PlayZoomAction(InDel);
                }
            }

        }
        Debug.Log("#### : " + InDel);

        // With heroMoveRotState false, only the third flag is true; EndedZoom below always passes
        // all three as true.
        if (heroMoveRotState) {
            Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);

        }
        else {
            Singleton<HeroChecker>.Instance.SetHeroRotAndMove(false, false, true);

        }

    }

    /// <summary>
    /// Always reverses, regardless of bIsReverse. The same callback goes to both controllers, and a
    /// CameraZoomCtrl reverse does nothing unless it played forward first.
    /// </summary>
    public void EndedZoom(DefaultDelegate inDel = null) {
        if (Singleton<UserInfo>.Instance.bIsJoyStick) {
            if (zoomCtrl_H != null) {
                zoomCtrl_H.ReversePlayZoomAction(inDel);
            }
            else if (zoomCtrl != null) {
                zoomCtrl.ReversePlayZoomAction(inDel);
            }
        }
        else {
            if (zoomCtrl != null) {
                zoomCtrl.ReversePlayZoomAction(inDel);
            }
        }

        if (Singleton<UserInfo>.Instance.bIsJoyStick) {
            if (heroZoomCtrl_H != null) {
                heroZoomCtrl_H.ReversPlayZoomAction(inDel);
            }
            else if (heroZoomCtrl != null) {
                heroZoomCtrl.ReversPlayZoomAction(inDel);
            }
        }
        else {
            if (heroZoomCtrl != null) {
                heroZoomCtrl.ReversPlayZoomAction(inDel);
            }
        }

        Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);
    }
}
