using System;
using System.Collections.Generic;

/// <summary>
/// The user's saved settings and items (UserInfo.UserData).
/// </summary>
[Serializable]
public class UserData
{
    // The chapter panel shows the scroll view instead of the one-page view.
    public bool bUIScroll;
    public bool bisBlindMode;
    public List<string> listItem = new List<string>();
}
