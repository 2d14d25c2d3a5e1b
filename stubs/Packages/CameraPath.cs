// Small working replacement of Camera Path Creator (global namespace: CPC_CameraPath, CPC_Point, CPC_Visual,
// CPC_EAfterLoop, CPC_ECurveType), written from the scripts' calls: the camera follows the points from first to
// last as the game's own CPC_HeroCtrl moves the hero along them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum CPC_ECurveType
{
    EaseInOut,
    Linear
}

public enum CPC_EAfterLoop
{
    START_AGAIN,
    STOP
}

public class CPC_Visual
{
}

public class CPC_Point
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 handleprev;
    public Vector3 handlenext;
    public CPC_ECurveType curveTypeRotation;
    public AnimationCurve rotationCurve;
    public CPC_ECurveType curveTypePosition;
    public AnimationCurve positionCurve;

    // A point made in code eases in and out, with no handles.
    public CPC_Point(Vector3 pos, Quaternion rot)
    {
        position = pos;
        rotation = rot;
        rotationCurve = Curve(curveTypeRotation);
        positionCurve = Curve(curveTypePosition);
    }

    internal static AnimationCurve Curve(CPC_ECurveType type)
    {
        return type == CPC_ECurveType.Linear ? AnimationCurve.Linear(0, 0, 1, 1) : AnimationCurve.EaseInOut(0, 0, 1, 1);
    }
}

public class CPC_CameraPath : MonoBehaviour
{
    public bool useMainCamera = true;
    public Camera selectedCamera;
    public Transform target;
    public List<CPC_Point> points = new List<CPC_Point>();
    // Its callers set it off; a path here plays only through PlayPath.
    public bool playOnAwake;

    int currentWayPointIndex;
    float currentTimeInWayPoint;
    float timePerSegment;
    bool playing;

    void Start()
    {
        foreach (CPC_Point point in points)
        {
            point.rotationCurve = CPC_Point.Curve(point.curveTypeRotation);
            point.positionCurve = CPC_Point.Curve(point.curveTypePosition);
        }
    }

    public void PlayPath(float time)
    {
        if (time <= 0)
            time = 0.001f;
        playing = true;
        StopAllCoroutines();
        StartCoroutine(FollowPath(time));
    }

    public bool IsPlaying()
    {
        return playing;
    }

    IEnumerator FollowPath(float time)
    {
        Camera cam = useMainCamera || selectedCamera == null ? Camera.main : selectedCamera;
        timePerSegment = time / (points.Count - 1);
        currentWayPointIndex = 0;
        while (currentWayPointIndex < points.Count - 1)
        {
            currentTimeInWayPoint = 0;
            while (currentTimeInWayPoint < 1)
            {
                currentTimeInWayPoint += Time.deltaTime / timePerSegment;
                cam.transform.position = GetBezierPosition(currentWayPointIndex, currentTimeInWayPoint);
                cam.transform.rotation = GetLerpRotation(currentWayPointIndex, currentTimeInWayPoint);
                yield return 0;
            }
            currentWayPointIndex++;
        }
        playing = false;
    }

    // The cubic Bezier from a point (through its next handle and the next point's previous handle) to the next point.
    Vector3 GetBezierPosition(int pointIndex, float time)
    {
        float t = points[pointIndex].positionCurve.Evaluate(time);
        CPC_Point a = points[pointIndex], b = points[pointIndex + 1];
        Vector3 p1 = a.position + a.handlenext, p2 = b.position + b.handleprev;
        return Vector3.Lerp(
            Vector3.Lerp(Vector3.Lerp(a.position, p1, t), Vector3.Lerp(p1, p2, t), t),
            Vector3.Lerp(Vector3.Lerp(p1, p2, t), Vector3.Lerp(p2, b.position, t), t),
            t);
    }

    Quaternion GetLerpRotation(int pointIndex, float time)
    {
        return Quaternion.LerpUnclamped(points[pointIndex].rotation, points[pointIndex + 1].rotation,
            points[pointIndex].rotationCurve.Evaluate(time));
    }
}
