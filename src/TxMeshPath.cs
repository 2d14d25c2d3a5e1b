/*
 * Moves its object along a chain of points over a given play time. PlayPath starts the FollowPath
 * coroutine, which each frame advances a segment index and a 0-to-1 fraction. It then places the
 * object with GetBezierPosition and turns it either toward target or by GetLerpRotation. Start
 * must have run first, since it builds the per-point curves both helpers evaluate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object along points as CPC_HeroCtrl moves the hero: one Bezier segment per pair of
/// points, each taking an equal share of the play time.
/// </summary>
public class TxMeshPath : MonoBehaviour
{
    public bool lookAtTarget;
    public Transform target;
    public List<TxPathPoint> points = new List<TxPathPoint>();
    public bool looped;
    public TxPath_EAfterLoopMode afterLoop;

    private int currentWayPointIndex;
    private float currentTimeInWayPoint;
    private float timePerSegment;

    private bool paused;
    private bool playing;

    void Start()
    {
        // Turning lookAtTarget off here keeps FollowPath from reading a null target.
        if (lookAtTarget && target == null)
        {
            lookAtTarget = false;
            Debug.LogError("No target selected to look at, defaulting to normal rotation");
        }

        foreach (TxPathPoint point in points)
        {
            // Both curves map 0..1 onto 0..1: ease-in-out slows each segment's ends, linear keeps
            // an even speed.
            point.rotationCurve = point.curveTypeRotation == TxPath_ECurveType.EaseInAndOut ? AnimationCurve.EaseInOut(0, 0, 1, 1) : AnimationCurve.Linear(0, 0, 1, 1);
            point.positionCurve = point.curveTypePostion == TxPath_ECurveType.EaseInAndOut ? AnimationCurve.EaseInOut(0, 0, 1, 1) : AnimationCurve.Linear(0, 0, 1, 1);
        }
    }

    public void PlayPath(float time)
    {
        // Keeps the per-segment time above zero for the divide in FollowPath.
        if (time <= 0)
        {
            time = 0.001f;
        }

        paused = false;
        playing = true;

        // A second PlayPath drops the running path and starts again from point 0.
        StopAllCoroutines();
        StartCoroutine(FollowPath(time));
    }

    public bool IsPaused()
    {
        return paused;
    }

    public bool IsPlaying()
    {
        return playing;
    }

    IEnumerator FollowPath(float time)
    {
        // An open path of 4 points has 3 segments, so 6 s gives 2 s each; looped adds the
        // last-to-first segment, 1.5 s each.
        timePerSegment = time / (looped ? points.Count : (points.Count - 1));
        currentWayPointIndex = 0;
        while (currentWayPointIndex < points.Count)
        {
            currentTimeInWayPoint = 0;
            while (currentTimeInWayPoint < 1)
            {
                if (!paused)
                {
                    currentTimeInWayPoint += Time.deltaTime / timePerSegment;
                    transform.position = GetBezierPosition(currentWayPointIndex, currentTimeInWayPoint);
                    transform.rotation = lookAtTarget ? Quaternion.LookRotation((target.position - transform.position).normalized) : GetLerpRotation(currentWayPointIndex, currentTimeInWayPoint);
                }
                yield return 0;
            }
            currentWayPointIndex++;
            // An open path ends after the segment into its last point; a looped path restarts at 0
            // with Restart, while Stop leaves the while at points.Count.
            if (currentWayPointIndex == points.Count - 1 && !looped)
            {
                break;
            }
            else if (currentWayPointIndex == points.Count && afterLoop == TxPath_EAfterLoopMode.Restart)
            {
                currentWayPointIndex = 0;
            }
        }

        playing = false;
        paused = false;
    }

    int GetNextIndex(int index)
    {
        // Wrapping the last point to the first gives a looped path its closing segment.
        return index == points.Count - 1 ? 0 : index + 1;
    }

    Vector3 GetBezierPosition(int pointIndex, float time)
    {
        float t = points[pointIndex].positionCurve.Evaluate(time);
        TxPathPoint p = points[pointIndex];
        TxPathPoint n = points[GetNextIndex(pointIndex)];
        // Cubic Bezier by repeated lerps over p, p plus its next handle, n plus its previous
        // handle, and n, at the eased fraction.
        Vector3 a = Vector3.Lerp(p.position, p.position + p.handleNext, t);
        Vector3 b = Vector3.Lerp(p.position + p.handleNext, n.position + n.handlePrev, t);
        Vector3 c = Vector3.Lerp(n.position + n.handlePrev, n.position, t);
        return Vector3.Lerp(Vector3.Lerp(a, b, t), Vector3.Lerp(b, c, t), t);
    }

    Quaternion GetLerpRotation(int pointIndex, float time)
    {
        return Quaternion.LerpUnclamped(points[pointIndex].rotation, points[GetNextIndex(pointIndex)].rotation, points[pointIndex].rotationCurve.Evaluate(time));
    }
}
