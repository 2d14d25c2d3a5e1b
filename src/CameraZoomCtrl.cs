/*
 * Drives a CPC_CameraPath that flies a camera from its current pose to target's pose and back,
 * then calls a caller-supplied delegate when the path stops playing. Init runs once from Awake or
 * Start: it adds the path component if it is absent and points it at mainCaemra, or at the main
 * camera when mainCaemra is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SuperBlur;

public class CameraZoomCtrl : MonoBehaviour {
    
    private bool bIsInit = false;

    public Transform target;

    public CPC_CameraPath cameraPath;

    public float zoomTime;

    private DefaultDelegate endedDel = null;

    [SerializeField] private Camera mainCaemra;

	// Use this for initialization
	void Awake () {
        Init();
	}

    void Start() {
        Init();
    }

    private void Init() {
        if(bIsInit) {
            return;
        }

        bIsInit = true;

        if(cameraPath == null) {
            cameraPath = this.gameObject.AddComponent<CPC_CameraPath>();
        }

        if (mainCaemra != null) {
            cameraPath.useMainCamera = false;
            cameraPath.selectedCamera = mainCaemra;
        }
        else {
            cameraPath.useMainCamera = true;
        }

        // playOnAwake is off so the path only moves when one of the play methods asks.
        cameraPath.playOnAwake = false;

        endedDel = null;
    }

    void OnDestroy() {
        target = null;

        cameraPath = null;

        endedDel = null;

        mainCaemra = null;
    }

    public void PlayZoomAction(DefaultDelegate inDel = null) {
        if (cameraPath == null) {
            cameraPath = this.gameObject.AddComponent<CPC_CameraPath>();
        }

        cameraPath.target = target;
        // The points are rebuilt on every call. The start is the moved camera's current pose and
        // the end is target's pose, so target must be set.
        cameraPath.points.Clear();

        Camera cam = mainCaemra != null ? mainCaemra : Camera.main;
        cameraPath.points.Add(new CPC_Point(cam.transform.position, cam.transform.rotation));
        cameraPath.points.Add(new CPC_Point(target.position, target.rotation));

        endedDel = inDel;

        cameraPath.PlayPath(zoomTime);

        StartCoroutine(CameraPathEnded());
    }

    public void ReversePlayZoomAction(DefaultDelegate inDel = null) {
        // Reverse needs an earlier PlayZoomAction. It swaps the points so the path runs from the
        // camera's current pose back to the old first point, which is the pose the forward zoom
        // started from.
        if (cameraPath.target == null || cameraPath.points.Count < 2) {
            return;
        }
        
        CPC_Point CamPos = cameraPath.points[0];
        Camera cam = mainCaemra != null ? mainCaemra : Camera.main;
        cameraPath.points[0] = new CPC_Point(cam.transform.position, cam.transform.rotation);
        cameraPath.points[1] = CamPos;

        endedDel = inDel;

        cameraPath.PlayPath(zoomTime);

        StartCoroutine(CameraPathEnded());
    }

    private IEnumerator CameraPathEnded() {

        // Polls the path each frame and reads the stored delegate only after playback ends, so a
        // later call that replaced endedDel decides which delegate runs; clearing it keeps that
        // delegate from running twice.
        while (cameraPath.IsPlaying()) {
            yield return null;
        }

        if (endedDel != null) {
            endedDel();
        }

        endedDel = null;

        Debug.Log("CameraPathEnded");
    }
}
