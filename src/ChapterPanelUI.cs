/*
 * Switches a chapter panel between a one-page view and a scrolling view, based on the bUIScroll
 * flag kept in UserInfo's user data. The view is applied each time the panel is enabled. Both the
 * Down Arrow key and the view-change button flip the flag and save the user data.
 */
using UnityEngine;

public class ChapterPanelUI : MonoBehaviour {

    [SerializeField]
    private GameObject OnePageUI;
    [SerializeField]
    private GameObject ScrollPageUI;

    public void OnDestroy()
    {
        OnePageUI = null;
        ScrollPageUI = null;
    }
    /// <summary>
    /// Opens on the view that bUIScroll holds.
    /// </summary>
    void OnEnable()
    {
        Debug.Log(UserInfo.Instance.UserData.bUIScroll);
        SelectView(UserInfo.Instance.UserData.bUIScroll);    
    }

    void Update()
    {
        // The key only flips and saves the flag without calling SelectView. The shown view
        // therefore changes on the next OnEnable, not at once.
        if(Input.GetKeyDown(KeyCode.DownArrow))
        {
            UserInfo.Instance.UserData.bUIScroll = !UserInfo.Instance.UserData.bUIScroll;
            UserInfo.Instance.SaveUserData();
            Debug.Log(UserInfo.Instance.UserData.bUIScroll);
        }
    }
    /// <summary>
    /// true shows the scroll page and false shows the one page; exactly one of the two is active
    /// afterwards.
    /// </summary>
    void SelectView(bool b)
    {       
        OnePageUI.SetActive(!b);
        ScrollPageUI.SetActive(b);
    }

    /// <summary>
    /// Flips and saves the flag, then applies it at once, so the button both persists the choice
    /// and switches the visible view.
    /// </summary>
    public void OnClickViewChange()
    {
        UserInfo.Instance.UserData.bUIScroll = !UserInfo.Instance.UserData.bUIScroll;
        UserInfo.Instance.SaveUserData();
        Debug.Log(UserInfo.Instance.UserData.bUIScroll);
        SelectView(UserInfo.Instance.UserData.bUIScroll);
    }
}
