/*
 * Moves a hero along a chain of cubic Bezier segments over a given total time while rotating its
 * main camera, either by blending per-point rotations or by facing a target. PlayPath restarts the
 * FollowPath coroutine, which advances a segment index and a 0–1 progress value each frame and
 * writes the transform through GetBezierPosition and GetLerpRotation. The paused and playing flags
 * are shared with the pause, resume and stop methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CPC_HeroCtrl : MonoBehaviour {
    public HeroController selectedHero;
    public float playOnAwakeTime = 10f;
    public bool lookAtTarget;
    public Transform target;
    public List<CPC_Point> points = new List<CPC_Point>();
    public bool alwaysShow = true;
    public bool playOnAwake;
    public CPC_Visual visual;
    public bool looped;
    public CPC_EAfterLoop afterLoop;

    //finish event
    public List<EventDelegate> finish = new List<EventDelegate>();

    int currentWayPointIndex;
    float currentTimeInWayPoint;
    float timePerSegment;

    bool paused;
    bool playing;

    void Start() {
        if (selectedHero == null) {
            selectedHero = Singleton<HeroChecker>.Instance.heroCtrl;
            Debug.LogError("No HeroController selected for following path, defaulting to Main HeroController");
        }

        if (lookAtTarget && target == null) {
            lookAtTarget = false;
            Debug.LogError("No target selected to look at, defaulting to normal rotation");
        }

        // Points whose curve type is EaseInOut or Linear get a fresh 0-to-1 curve here; any other
        // type keeps the curve the point already holds.
        foreach (CPC_Point point in points) {
            if (point.curveTypeRotation == CPC_ECurveType.EaseInOut)
                point.rotationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            if (point.curveTypeRotation == CPC_ECurveType.Linear)
                point.rotationCurve = AnimationCurve.Linear(0, 0, 1, 1);

            if (point.curveTypePosition == CPC_ECurveType.EaseInOut)
                point.positionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            if (point.curveTypePosition == CPC_ECurveType.Linear)
                point.positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
        }

        if (playOnAwake)
            PlayPath(playOnAwakeTime);
    }

    public void SetZeroWayPoint(Transform tr) {
        points[0].position = tr.position;
        points[0].rotation = tr.rotation;
    }

    public void PlayPath(float time) {
        // A non-positive duration is raised to 0.001 seconds, so the per-segment time used as a
        // divisor stays above zero.
        if (time <= 0) {
            time = 0.001f;
        }

        paused = false;
        playing = true;

        // Stopping first ensures only one FollowPath runs, so a restart begins again at waypoint
        // 0.
        StopAllCoroutines();
        StartCoroutine(FollowPath(time));
    }

    public void UpdateTimeInSeconds(float seconds) {
        // A looped path has one segment per point, including the closing one back to point 0, and
        // an open path has one fewer; for example, 10 seconds over 3 open points gives 5 seconds
        // per segment.
        timePerSegment = seconds / (looped ? points.Count : (points.Count - 1));
    }

    public void StopPath() {
        playing = false;
        paused = false;

        StopAllCoroutines();
    }

    public void PausePath() {
        paused = true;
        playing = false;
    }

    public void ResumePath() {
        if (paused) {
            playing = true;
        }

        paused = false;
    }

    public bool IsPaused() {
        return paused;
    }

    public bool IsPlaying() {
        return playing;
    }

    public int GetCurrentWayPoint() {
        return currentWayPointIndex;
    }

    public float GetCurrentTimeInWaypoint() {
        return currentTimeInWayPoint;
    }

    public void SetCurrentWayPoint(int value) {
        currentWayPointIndex = value;
    }

    public void SetCurrentTimeInWaypoint(float value) {
        currentTimeInWayPoint = value;
    }

    /// <summary>
    /// Applies the stored index and progress once without advancing, for example after
    /// SetCurrentWayPoint and SetCurrentTimeInWaypoint.
    /// </summary>
    public void RefreshTransform()
    {
        selectedHero.transform.position = GetBezierPosition(currentWayPointIndex, currentTimeInWayPoint);

        if (!lookAtTarget)
        {
            selectedHero.mainCamera.transform.rotation = GetLerpRotation(currentWayPointIndex, currentTimeInWayPoint);
        }
        else
        {
            selectedHero.mainCamera.transform.rotation = Quaternion.LookRotation((target.transform.position - selectedHero.mainCamera.transform.position).normalized);
        }
    }

    IEnumerator FollowPath(float time) {
        UpdateTimeInSeconds(time);
        currentWayPointIndex = 0; 
        while (currentWayPointIndex < points.Count) {
            currentTimeInWayPoint = 0;
            while (currentTimeInWayPoint < 1) {
                // While paused, the coroutine keeps yielding each frame, but progress and the
                // transform stay frozen.
                if (!paused) {
                    // With 5 seconds per segment and a 0.02-second frame, progress grows by 0.004
                    // per frame; the last frame of a segment can overshoot 1.
                    currentTimeInWayPoint += Time.deltaTime / timePerSegment;

                    selectedHero.transform.position = GetBezierPosition(currentWayPointIndex, currentTimeInWayPoint);

                    if (!lookAtTarget) {
                        selectedHero.mainCamera.transform.rotation = GetLerpRotation(currentWayPointIndex, currentTimeInWayPoint);
                    }
                    else {
                        selectedHero.mainCamera.transform.rotation = Quaternion.LookRotation((target.transform.position - selectedHero.mainCamera.transform.position).normalized);
                    }
                }
                yield return 0;
            }
            currentWayPointIndex++;
            // An open path stops once the index reaches the last point, since no segment starts
            // there; a looped path runs the closing segment, then restarts at 0 for START_AGAIN or
            // otherwise leaves the loop because the index equals the count.
            if (currentWayPointIndex == points.Count - 1 && !looped) {
                break;
            }
            else if (currentWayPointIndex == points.Count && afterLoop == CPC_EAfterLoop.START_AGAIN) {
                currentWayPointIndex = 0;
            }
        }

        StopPath();
    }

    /// <summary>
    /// Wrapping the last point to 0 supplies the closing segment of a looped path.
    /// </summary>
    int GetNextIndex(int index) {
        if (index == points.Count - 1)
            return 0;
        else
            return index + 1;
    }

    /// <summary>
    /// Evaluates a cubic Bezier by nested linear interpolation between the point, the point plus
    /// its next handle, the following point plus its previous handle, and the following point,
    /// using the position curve's value instead of the raw progress.
    /// </summary>
    Vector3 GetBezierPosition(int pointIndex, float time) {
        float speedEval = points[pointIndex].positionCurve.Evaluate(time);
        int nextPointIndex = GetNextIndex(pointIndex);

        return Vector3.Lerp(
            Vector3.Lerp(
                Vector3.Lerp(
                    points[pointIndex].position,
                    points[pointIndex].position + points[pointIndex].handlenext,
                    speedEval),
                Vector3.Lerp(
                    points[pointIndex].position + points[pointIndex].handlenext,
                    points[nextPointIndex].position + points[nextPointIndex].handleprev,
                    speedEval),
                speedEval),
            Vector3.Lerp(
                Vector3.Lerp(
                    points[pointIndex].position + points[pointIndex].handlenext,
                    points[nextPointIndex].position + points[nextPointIndex].handleprev,
                    speedEval),
                Vector3.Lerp(
                    points[nextPointIndex].position + points[nextPointIndex].handleprev,
                    points[nextPointIndex].position,
                    speedEval),
                speedEval),
            speedEval);
    }

    /// <summary>
    /// The rotation curve's value is used unclamped, so curve values outside 0–1 rotate past either
    /// point's rotation.
    /// </summary>
    Quaternion GetLerpRotation(int pointIndex, float time) {
        return Quaternion.LerpUnclamped(
            points[pointIndex].rotation,
            points[GetNextIndex(pointIndex)].rotation,
            points[pointIndex].rotationCurve.Evaluate(time));
    }
}
