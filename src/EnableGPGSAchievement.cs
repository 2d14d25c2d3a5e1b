/*
 * Reports progress on the serialized achievement ID through the GPGS manager every time this
 * object is enabled.
 */
using UnityEngine;

public class EnableGPGSAchievement : MonoBehaviour
{
    [SerializeField]
    private string AchievementStr;
    [SerializeField]
    private string IOSAchievementStr;

    private void OnEnable()
    {
        Singleton<GPGSManager>.Instance.ReportProgress(AchievementStr, null, null);
    }
}
