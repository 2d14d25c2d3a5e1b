using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The title scene's start: checks the version, then whether the server has an account for this
/// device, makes one with the nickname when it has none, and loads the chapter scene.
/// </summary>
public class TitleController : MonoBehaviour
{
    [SerializeField] private string NickName = "Player";
    [SerializeField] private string ChapterSceneName = "ChapterSelect";

    void Start()
    {
        Singleton<VersionChecker>.Instance.StartChecker(gameObject, "OnVersionChecked");
    }

    void OnVersionChecked()
    {
        WebProtocol_ExistID protocol = (WebProtocol_ExistID)Singleton<WebClientController>.Instance.GetProtocol(typeof(WebProtocol_ExistID));
        protocol.uniqueID = SystemInfo.deviceUniqueIdentifier;
        protocol.Request(OnExistID, OnExistID);
    }

    // Both callbacks come here: the protocol tells the outcome.
    void OnExistID(int nError)
    {
        WebProtocol_ExistID protocol = Singleton<WebClientController>.Instance.GetComponent<WebProtocol_ExistID>();
        if (protocol.MacState == WebProtocol_ExistID.EMacCheckState.ExistID)
        {
            SceneManager.LoadScene(ChapterSceneName);
        }
        else if (protocol.MacState == WebProtocol_ExistID.EMacCheckState.NoneID)
        {
            WebProtocol_AccountAuth auth = (WebProtocol_AccountAuth)Singleton<WebClientController>.Instance.GetProtocol(typeof(WebProtocol_AccountAuth));
            auth.uniqueID = SystemInfo.deviceUniqueIdentifier;
            auth.nickName = NickName;
            auth.Request(OnAccountAuth, OnAccountAuth);
        }
        else
        {
            Debug.LogWarning("Account check failed : " + nError);
        }
    }

    void OnAccountAuth(int nError)
    {
        WebProtocol_AccountAuth auth = Singleton<WebClientController>.Instance.GetComponent<WebProtocol_AccountAuth>();
        if (auth.reason == WebProtocol_AccountAuth.FailedReason.None && auth.blackListType == WebProtocol_AccountAuth.eBlackListType.None)
        {
            SceneManager.LoadScene(ChapterSceneName);
        }
        else
        {
            Debug.LogWarning("Account not made : " + auth.reason + " " + auth.blackListType + " " + auth.outPrisonTime);
        }
    }
}
