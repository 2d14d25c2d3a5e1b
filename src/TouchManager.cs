using UnityEngine;

/// <summary>
/// Hands out the screen's touches by kind.
/// </summary>
public class TouchManager : Singleton<TouchManager>
{
    // TouchObject.None is the first touch; null while the screen is not touched.
    public TouchInfo GetTouch(TouchObject obj)
    {
        if (Input.touchCount == 0)
        {
            return null;
        }
        return new TouchInfo { touch = Input.GetTouch(0) };
    }
}

public class TouchInfo
{
    public Touch touch;
}
