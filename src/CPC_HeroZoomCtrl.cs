/*
 * Builds a two-point path on a CPC_HeroCtrl from the hero's current position and camera rotation
 * to a target transform, plays it over zoomTime, and calls an optional delegate once playback
 * stops. The reverse call puts the old start back in as the destination.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CPC_HeroZoomCtrl : MonoBehaviour {
    [SerializeField]
    private HeroController heroCtrl;

    bool bIsInit = false;
    public Transform target;
    public CPC_HeroCtrl heroPath;
    public float zoomTime = 0;

    DefaultDelegate endedDel = null;

    /// <summary>
    /// Awake and Start both call Init, and the bIsInit flag makes it run only once; running it in
    /// Awake sets playOnAwake false before the path component's Start can act on it.
    /// </summary>
    void Awake() {
        Init();
    }

    void Start() {
        Init();
    }

    void Init() {
        if (bIsInit) {
            return;
        }
        bIsInit = true;

        if (heroPath == null) {
            heroPath = gameObject.AddComponent<CPC_HeroCtrl>();
        }

        if (heroCtrl != null) {
            heroPath.selectedHero = heroCtrl;
        }

        heroPath.playOnAwake = false;

        endedDel = null;
    }

    public void PlayZoomAction(DefaultDelegate inDel = null) {
        heroPath.target = this.target;
        heroPath.points.Clear();
        heroPath.points.Add(new CPC_Point(heroCtrl.transform.position, heroCtrl.mainCamera.transform.rotation));
        heroPath.points.Add(new CPC_Point(target.position, target.rotation));
        endedDel = inDel;
        heroPath.PlayPath(zoomTime);
        StartCoroutine(CameraPathEnded());
    }

    public void ReversPlayZoomAction(DefaultDelegate inDel = null) {
        if (heroPath.target == null || heroPath.points.Count < 2) {
            return;
        }
        var beforePoint = heroPath.points[0];
        heroPath.points[0] = new CPC_Point(heroCtrl.transform.position, heroCtrl.mainCamera.transform.rotation);
        heroPath.points[1] = beforePoint;
        endedDel = inDel;
        heroPath.PlayPath(zoomTime);
        StartCoroutine(CameraPathEnded());
    }
    

    /// <summary>
    /// Polls each frame until the path is no longer playing, which a finished path or a pause both
    /// cause, then invokes and clears the delegate.
    /// </summary>
    IEnumerator CameraPathEnded() {
        while(heroPath.IsPlaying()) {
            yield return null;
        }
        if (endedDel != null) {
            endedDel.Invoke();
        }
        endedDel = null;
    }
}
