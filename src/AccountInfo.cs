using System;

public class Account
{
    public string UID = string.Empty;
    public string MemberID = string.Empty;
}

/// <summary>
/// The logged-in account for the web protocols. It lives across scene loads.
/// </summary>
public class AccountInfo : Singleton<AccountInfo>
{
    public static string IXRINIA_AuthToken = string.Empty;
    public static string UniqueIdentifier = string.Empty;
    public static string PushToken = string.Empty;

    public Account Account = new Account();

    // Server clock minus this device's clock.
    private TimeSpan ServerTimeOffset = TimeSpan.Zero;

    public DateTime serverTime { get { return DateTime.Now + ServerTimeOffset; } }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    public void Clear()
    {
        Account = new Account();
    }

    // Text that is not a date leaves the clock as it was.
    public void SetServerTime(string time)
    {
        DateTime parsed;
        if (DateTime.TryParse(time, out parsed))
        {
            ServerTimeOffset = parsed - DateTime.Now;
        }
    }
}
