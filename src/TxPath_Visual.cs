/*
 * Colours for drawing a path, its inactive state, its frustum and its handles.
 */
using System;
using UnityEngine;

[Serializable]
public class TxPath_Visual
{
    public Color pathColor = Color.magenta;
    public Color inactivePathColor = Color.gray;
    public Color frustrumColor = Color.white;
    public Color handleColor = Color.blue;

}
