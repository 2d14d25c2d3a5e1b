using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the interactive objects: BaseEvents and plain objects (the pinch-and-swipe ones).
/// It highlights them, shows their icon (touch, pinch, throw or eye) and runs a tapped event.
/// The icons are blank objects under this one, named after their kind and placed at their object,
/// so scaling this object scales them.
/// </summary>
public class EventMgr : Singleton<EventMgr>
{
    private const string EyeIcon = "e_Eye";

    private List<BaseEvent> events = new List<BaseEvent>();
    private List<GameObject> normalEvents = new List<GameObject>();
    private Dictionary<GameObject, GameObject> icons = new Dictionary<GameObject, GameObject>();

    public void AddEvents(BaseEvent ev)
    {
        if (!events.Contains(ev))
        {
            events.Add(ev);
        }
    }

    public void RemoveEvents(BaseEvent ev)
    {
        OffSetIcon(ev);
        events.Remove(ev);
    }

    public void AddNormalEvent(GameObject go)
    {
        if (!normalEvents.Contains(go))
        {
            normalEvents.Add(go);
        }
    }

    public void RemoveNormalEvents(GameObject go)
    {
        OffSetIcon(go);
        normalEvents.Remove(go);
    }

    /// <summary>
    /// Runs the TouchEvent of the event registered on this object; anything else is ignored.
    /// </summary>
    public void StartTouchEvent(GameObject go)
    {
        BaseEvent ev = FindEvent(go);
        if (ev != null)
        {
            ev.TouchEvent();
        }
    }

    public void VisibleOutline(GameObject go)
    {
        BaseEvent ev = FindEvent(go);
        VisibleOutline(go, ev != null ? ev.touchIcon : eTouchIcon.e_None);
    }

    public void VisibleOutline(GameObject go, eTouchIcon icon)
    {
        BaseEvent ev = FindEvent(go);
        if (ev == null && !normalEvents.Contains(go))
        {
            return;
        }
        if (ev != null && !ev.ChangeMaterial)
        {
            ev.TargetMaterial();
        }
        ShowIcon(go, icon.ToString());
    }

    public void SetEyeIcon(BaseEvent ev)
    {
        SetEyeIcon(ev.gameObject);
    }

    /// <summary>
    /// Shows only the eye icon: an outline it had is taken off.
    /// </summary>
    public void SetEyeIcon(GameObject go)
    {
        BaseEvent ev = FindEvent(go);
        if (ev == null && !normalEvents.Contains(go))
        {
            return;
        }
        if (ev != null && ev.ChangeMaterial)
        {
            ev.NormalMaterial();
        }
        ShowIcon(go, EyeIcon);
    }

    public void OffSetIcon(BaseEvent ev)
    {
        OffSetIcon(ev.gameObject);
    }

    /// <summary>
    /// Hides the object's icon and gives a registered event back its normal material.
    /// </summary>
    public void OffSetIcon(GameObject go)
    {
        GameObject icon;
        if (icons.TryGetValue(go, out icon) && icon != null)
        {
            icon.SetActive(false);
        }
        BaseEvent ev = FindEvent(go);
        if (ev != null && ev.ChangeMaterial)
        {
            ev.NormalMaterial();
        }
    }

    /// <summary>
    /// Clears every outline and icon but the eye icons.
    /// </summary>
    public void AllVisibleOffNotEye()
    {
        AllOff(true);
    }

    /// <summary>
    /// Clears every outline and icon.
    /// </summary>
    public void AllVisibleOffOutline()
    {
        AllOff(false);
    }

    public float GetDistance(GameObject go, Transform tr)
    {
        return Vector3.Distance(go.transform.position, tr.position);
    }

    private void AllOff(bool keepEye)
    {
        foreach (KeyValuePair<GameObject, GameObject> pair in icons)
        {
            if (pair.Value != null && !(keepEye && pair.Value.name == EyeIcon))
            {
                pair.Value.SetActive(false);
            }
        }
        foreach (BaseEvent ev in events)
        {
            if (ev != null && ev.ChangeMaterial)
            {
                ev.NormalMaterial();
            }
        }
    }

    private BaseEvent FindEvent(GameObject go)
    {
        return events.Find(ev => ev != null && ev.gameObject == go);
    }

    private void ShowIcon(GameObject go, string kind)
    {
        GameObject icon;
        if (!icons.TryGetValue(go, out icon) || icon == null)
        {
            icon = new GameObject(kind);
            icon.transform.SetParent(transform, false);
            icons[go] = icon;
        }
        icon.name = kind;
        icon.transform.position = go.transform.position;
        icon.SetActive(true);
    }
}
