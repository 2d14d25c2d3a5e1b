/*
 * Moves a chain of TextMeshPro items along a path and fades them out. The root item starts the
 * path on its TxMeshPath and its own alpha fade, then hands off to its child. Each child waits
 * followDelay, eases toward its parent every frame and starts its own child after another
 * followDelay, so the chain trails behind the root. A child stops once it reaches its parent and
 * the path has stopped. If it found an inactive child, it hides the shared text mesh through
 * TxMeshRotationRemove. FollowParent and its helpers place an item directly on the path's Bezier
 * segments instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TxPathFollowItem : MonoBehaviour {

    public float followSpeed = 10f;
    /// <summary>
    /// Duration passed to the path and to the root's fade when PlayPathFollow starts the chain.
    /// </summary>
    public float pathPlayTime = 1f;

    /// <summary>
    /// Only an item with this set reacts to PlayPathFollow; children are driven through
    /// PlayChildPathFollow.
    /// </summary>
    public bool bIsRoot;
    public TxMeshPath pathObj;
    public TxPathFollowItem parentTr;
    public TxPathFollowItem childTr;
    /// <summary>
    /// Used twice: as the initial wait before a child moves, and as the time a child moves before
    /// it triggers its own child.
    /// </summary>
    public float followDelay;


    private Vector3 parPos;
    private Quaternion parRot;

    private float dis;
    private float timePerSegment;
    private bool looped;
    private int currentWaypointIndex;
    private float currentTimeInWaypoint;

    private TMPro.TextMeshPro mTextMesh;

    public TxMeshPath PathObj
    {
        set { this.pathObj = value; }
    }

    void Start()
    {
        if (gameObject.GetComponent<TMPro.TextMeshPro>() != null)
        {
            mTextMesh = gameObject.GetComponent<TMPro.TextMeshPro>();
        }
    }

    /// <summary>
    /// Stores the path even on non-root items, but only a root plays it, fades itself and starts
    /// its child.
    /// </summary>
    public void PlayPathFollow(TxMeshPath path, bool bAlpha = true)
    {
        pathObj = path;

        if (bIsRoot)
        {
            pathObj.PlayPath(pathPlayTime);  
            if(bAlpha)
            {
                StartCoroutine(RemoveAlpha(pathPlayTime));
            }

            if (childTr != null)
            {
                childTr.PlayChildPathFollow(pathPlayTime, bAlpha);
            }
        }
    }

    /// <summary>
    /// Same as the public overload, but it always fades, and the child receives the default bAlpha
    /// of true.
    /// </summary>
    void PlayPathFollow(float fTime)
    {
        if (bIsRoot)
        {
            pathObj.PlayPath( fTime );
            StartCoroutine(RemoveAlpha(fTime));

            if (childTr != null)
            {
                childTr.PlayChildPathFollow(fTime);
            }
        }
    }

    void PlayChildPathFollow(float fTime, bool bAlpha = true)
    {
        StartCoroutine(ChildPathFollow(fTime, bAlpha));
    }

    /// <summary>
    /// parentTr must be set, because it is read every frame as the follow target.
    /// </summary>
    IEnumerator ChildPathFollow(float fTime, bool bAlpha = true)
    {
        yield return YieldInstructionCache.WaitForSeconds(followDelay);        
        float dis = 0f;
        float tempTime = 0f;
        bool childCheck = false;
		bool bFinal = false;

        if (bAlpha)
        {
            StartCoroutine(RemoveAlpha(fTime));
        }        

        while (true)
        {
            // childCheck makes the hand-off happen once. tempTime counts only time spent in this
            // loop, after the initial followDelay wait.
            if (childTr != null && !childCheck)
            {
                tempTime += Time.deltaTime;
                if (tempTime > followDelay)
                {
                    childCheck = true;
                    if (childTr.gameObject.activeSelf)
                    {
                        // bAlpha is passed on down the chain. Each level gets 0.1 s more fade time.
                        childTr.PlayChildPathFollow(fTime + 0.1f, bAlpha);
                    }
             		else
             		{
             			bFinal = true;
             		}
                }
            }
            dis = Vector3.Distance(transform.position, parentTr.transform.position);
            // Exponential easing: with followSpeed 10 and a 0.016 s frame, the item covers 16% of
            // the remaining gap each frame.
            transform.position = Vector3.Lerp(transform.position, parentTr.transform.position, Time.deltaTime * followSpeed);
          
            // Both conditions are needed. Reaching the parent while the path still runs does not
            // end the follow, because the parent keeps moving.
            if (dis <= 0.01f && !pathObj.IsPlaying())
            {
                break;
            }
            yield return null;
        }

		// Set only when a child exists and is inactive. An item with no child at all leaves the
		// mesh visible.
		if(bFinal)
		{
			TxMeshRotationRemove.Instance.TextMeshVisible(false);
		}
    }

    /// <summary>
    /// Needs mTextMesh, which Start sets only when a TextMeshPro component is on this object.
    /// </summary>
    IEnumerator RemoveAlpha(float time)
    {
        Debug.Log(time);
        float EndTime = Time.time + time;
        float clampVal = 0f;

        while(true)
        {
            // Alpha falls linearly from 1 to 0. With time 2 and 0.5 s elapsed, it is 0.75.
            clampVal = Mathf.Clamp((EndTime - Time.time) / time, 0f, 1f);

            mTextMesh.alpha = clampVal;
            if (EndTime < Time.time)
                break;

            yield return null;
        }
    }


    /// <summary>
    /// Walks the path segment by segment. Each segment takes timePerSegment seconds and advances
    /// its 0..1 progress only while the path is not paused.
    /// </summary>
    IEnumerator FollowParent(float time)
    {
        UpdateTimeInSeconds(time);

        currentWaypointIndex = 0;
        while (currentWaypointIndex < pathObj.points.Count)
        {
            currentTimeInWaypoint = 0f;
            while (currentTimeInWaypoint < 1f)
            {
                if (!pathObj.IsPaused())
                {
                    currentTimeInWaypoint += Time.deltaTime / timePerSegment;
                    RefreshTransform();
                }


                yield return 0;
            }

            currentWaypointIndex++;

            // Without looping, the walk stops after entering the last point. With 4 points, it
            // plays segments 0→1, 1→2 and 2→3, then breaks at index 3.
            if (currentWaypointIndex == pathObj.points.Count - 1 && !looped)
            {
                break;
            }

            // When looping, after the closing segment from the last point back to 0, Restart mode
            // starts over. Any other mode ends when the while condition fails.
            if (currentWaypointIndex == pathObj.points.Count && pathObj.afterLoop == TxPath_EAfterLoopMode.Restart)
            {
                currentWaypointIndex = 0;
            }
        }
    }

    public void RefreshTransform()
    {
        transform.position = GetBeziepPosition(currentWaypointIndex, currentTimeInWaypoint);

		if (!pathObj.lookAtTarget)
		{				
			transform.rotation = GetLerpRotation(currentWaypointIndex, currentTimeInWaypoint);
		}
		else
		{
			transform.rotation = Quaternion.LookRotation((pathObj.target.transform.position - transform.position).normalized);
		}
    }

    public void UpdateTimeInSeconds(float seconds)
    {
        // A looped path has one extra closing segment. For 3 s and 4 points, that gives 1 s per
        // segment when not looped and 0.75 s when looped.
        timePerSegment = seconds / (looped ? pathObj.points.Count : pathObj.points.Count - 1);
    }


    Quaternion GetLerpRotation(int pointIndex, float time)
    {
		// LerpUnclamped lets a rotation curve that overshoots 0..1 swing past the two key
		// rotations.
		return Quaternion.LerpUnclamped(pathObj.points[pointIndex].rotation, pathObj.points[GetNextIndex(pointIndex)].rotation, pathObj.points[pointIndex].rotationCurve.Evaluate(time));
    }

    Vector3 GetBeziepPosition(int pointIndex, float time)
    {
        float curveVal = pathObj.points[pointIndex].positionCurve.Evaluate(time);
        int nextIdx = GetNextIndex(pointIndex);
        // Cubic Bezier by repeated linear interpolation. The control points are this point, this
        // point plus handleNext, the next point plus handlePrev, and the next point. A curve value
        // of 0 gives this point's position and 1 gives the next point's.
        return Vector3.Lerp(
                    Vector3.Lerp(
                            Vector3.Lerp(pathObj.points[pointIndex].position, pathObj.points[pointIndex].position + pathObj.points[pointIndex].handleNext, curveVal),
                            Vector3.Lerp(pathObj.points[pointIndex].position + pathObj.points[pointIndex].handleNext, pathObj.points[nextIdx].position + pathObj.points[nextIdx].handlePrev, curveVal),
                            curveVal),
                    Vector3.Lerp(
                            Vector3.Lerp(pathObj.points[pointIndex].position + pathObj.points[pointIndex].handleNext, pathObj.points[nextIdx].position + pathObj.points[nextIdx].handlePrev, curveVal),
                            Vector3.Lerp(pathObj.points[nextIdx].position + pathObj.points[nextIdx].handlePrev, pathObj.points[nextIdx].position, curveVal),
                            curveVal),
                    curveVal);
    }

    /// <summary>
    /// Wraps the last index to 0, which forms the closing segment of a looped path.
    /// </summary>
    int GetNextIndex(int index)
    {
        if (index == pathObj.points.Count - 1)
        {
            return 0;
        }
        return index + 1;
    }

}
