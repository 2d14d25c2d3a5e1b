/*
 * While a collider tagged Hero or hero is inside this trigger, moves the main camera and rescales
 * target. Entering starts a one-second coroutine that slides the camera's local z from -1 to 0 and
 * eases target's y scale toward deltaY. Leaving runs the reverse, with z going from 0 to -1 and
 * the scale easing toward originY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamPosEvent : MonoBehaviour {

    [SerializeField] private GameObject target;

    public float originY = 0.0f;

    public float deltaY = 0.0f;

    private Vector3 pos = Vector3.zero;

    private const float speed = 3.0f;

    private float camDeltaZ;
    private float camOriginZ = -1.0f;

    void OnTriggerEnter(Collider col) {
        if(ReturnTagChecker(col.tag)) {
            Debug.Log("TriggerEnter");
            if (target != null) {
                // originY is reset to 1 on each enter, so the exit animation always eases the
                // scale back toward 1 whatever the inspector value.
                originY = 1.0f;
                // Stopping all coroutines first keeps the enter and exit animations from running
                // at once and fighting over the camera and the scale.
                StopAllCoroutines();

                StartCoroutine(BeganCameraPosPlay());
            }
        }
    }

    void OnTriggerExit(Collider col) {
        if (ReturnTagChecker(col.tag)) {
            Debug.Log("TriggerExit");
            if (target != null) {
                StopAllCoroutines();

                StartCoroutine(EndedCameraPosPlay());
            }
        }
    }

    void OnDestroy() {
        target = null;
    }

    private IEnumerator BeganCameraPosPlay() {

        float EndTime = Time.time + 1.0f;

        float clampVal = 0.0f;
        float tempVal = 0.0f;

        while(true) {
            // Each frame moves the scale by a fraction deltaTime*3 of the remaining gap, so at 60
            // fps a scale of 1 heading for 0.5 becomes 0.975. It is not snapped to deltaY when the
            // second ends.
            clampVal = Mathf.Lerp(target.transform.localScale.y, deltaY, Time.deltaTime * 3.0f);
            tempVal = Mathf.Clamp((EndTime - Time.time) / 1.0f, 0.0f, 1.0f);

            // z = -1 + (1 - remaining), so half a second in, remaining is 0.5 and z is -0.5.
            Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, -1.0f + (1.0f - tempVal));

            target.transform.localScale = new Vector3(target.transform.localScale.x, clampVal, target.transform.localScale.z);

            if(EndTime < Time.time) {
                break;
            }

            yield return null;
        }

        Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, 0.0f);
    }

    private IEnumerator EndedCameraPosPlay() {

        float EndTime = Time.time + 1.0f;

        float clampVal = 0.0f;
        float tempVal = 0.0f;

        while (true) {
            clampVal = Mathf.Lerp(target.transform.localScale.y, originY, Time.deltaTime * 3.0f);
            tempVal = Mathf.Clamp((EndTime - Time.time) / 1.0f, 0.0f, 1.0f);

            Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, -(1.0f - tempVal));
            target.transform.localScale = new Vector3(target.transform.localScale.x, clampVal, target.transform.localScale.z);

            if (EndTime < Time.time) {
                break;
            }

            yield return null;
        }

        Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, -1.0f);
    }

    private bool ReturnTagChecker(string inTag) {
        return ((inTag.Equals("Hero")) || (inTag.Equals("hero")));
    }
}
