/*
 * One editable path waypoint: a position and rotation, Bezier handles relative to the position,
 * and the curves that shape the interpolation toward the next point.
 */
using System;
using UnityEngine;

[Serializable]
public class TxPathPoint
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 handlePrev;
    public Vector3 handleNext;
	public TxPath_ECurveType curveTypeRotation;
	public AnimationCurve rotationCurve;
	public TxPath_ECurveType curveTypePostion;
	public AnimationCurve positionCurve;
	public bool chained;

    public TxPathPoint(Vector3 pos, Quaternion rot)
    {
        position = pos;
        rotation = rot;
        // Handles default to one unit along -z and +z from the point. The rotation eases in and
        // out, while the position moves linearly.
        handlePrev = Vector3.back;
        handleNext = Vector3.forward;

		curveTypeRotation = TxPath_ECurveType.EaseInAndOut;
		rotationCurve = AnimationCurve.EaseInOut (0, 0, 1, 1);

		curveTypePostion = TxPath_ECurveType.Linear;
		positionCurve = AnimationCurve.Linear (0, 0, 1, 1);
		chained = true;
    }
}
