/*
 * One call to KeyFrameEventSuccess runs a list of delegates, switches on a set of objects and then
 * turns its own GameObject off. Null lists and null entries are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AnimationEndedEvent : MonoBehaviour {

    public List<EventDelegate> events;
    public GameObject[] activeObjs;

    public void KeyFrameEventSuccess() {
        
        Debug.Log("KeyFrameEvent");

        if (events != null && events.Count > 0) {
            for(int i = 0; i < events.Count; ++i) {
                if (events[i] != null) {
                    EventDelegate.Execute(events[i]);
                }
            }
        }

        if (activeObjs != null && activeObjs.Length > 0) {
            for (int i = 0; i < activeObjs.Length; i++) {
                if (activeObjs[i] != null) {
                    activeObjs[i].SetActive(true);
                }
            }
        }

        // Deactivation comes last, so even if this GameObject is listed in activeObjs it ends up
        // inactive.
        this.gameObject.SetActive(false);
    }

    void OnDestroy() {

        if (events != null && events.Count > 0) {
            for(int i = 0; i < events.Count; ++i) {
                if (events[i] != null) {
                    events[i] = null;
                }
            }

            events.Clear();
            events = null;
        }

        activeObjs = null;
    }

}
