using UnityEngine;

/// <summary>
/// On-screen stick: a touch that starts within radius pixels of center drives position, its offset
/// over radius (at most length 1), until it lifts; zero at rest.
/// </summary>
public class UIJoystick : MonoBehaviour
{
    public Vector2 center;
    public float radius = 100f;
    [HideInInspector]
    public Vector2 position;

    int fingerId = -1;

    void Update()
    {
        bool held = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            if (fingerId < 0 && t.phase == TouchPhase.Began && Vector2.Distance(t.position, center) <= radius)
            {
                fingerId = t.fingerId;
            }
            if (t.fingerId == fingerId && t.phase != TouchPhase.Ended)
            {
                held = true;
                position = Vector2.ClampMagnitude((t.position - center) / radius, 1f);
            }
        }
        if (!held)
        {
            fingerId = -1;
            position = Vector2.zero;
        }
    }
}
