using System;
using UnityEngine;

/// <summary>
/// Achievements through the platform's social service (Google Play Games on the device).
/// </summary>
public class GPGSManager : Singleton<GPGSManager>
{
    // Reports the achievement as complete; onSucceed or onFailed runs with the service's answer.
    public void ReportProgress(string achievementId, Action onSucceed, Action onFailed)
    {
        Social.ReportProgress(achievementId, 100.0, success =>
        {
            Action done = success ? onSucceed : onFailed;
            if (done != null)
            {
                done();
            }
        });
    }

    public void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }
}
