/*
 * Drives a chapter option menu in which a hub panel (optionUI) leads to several sub-panels. Each
 * button handler goes through UIViewer, which shows one sub-panel and hides the hub in the same
 * step. OnClickUIExit undoes this by showing the hub and hiding every sub-panel. The exit button
 * leaves the menu entirely and brings back menuPanel. The achievement button opens the Google Play
 * Games achievements screen instead of a local panel.
 */
using UnityEngine;

public class ChapterOptionUI : MonoBehaviour {

    [SerializeField]
    private GameObject menuPanel;
    [SerializeField]
    private GameObject optionUI;
    [SerializeField]
    private GameObject languageUI;
    [SerializeField]
    private GameObject subtitleUI;
    [SerializeField]
    private GameObject graphicsUI;
    [SerializeField]
    private GameObject soundUI;
    [SerializeField]
    private GameObject tipUI;
    [SerializeField]
    private GameObject achivementUI;

    /// <summary>
    /// Clears the serialized references when the component is destroyed. The GameObjects themselves
    /// are left in place.
    /// </summary>
    public void OnDestroy()
    {
        this.menuPanel = null;
        this.optionUI = null;
        this.languageUI = null;
        this.subtitleUI = null;
        this.graphicsUI = null;
        this.soundUI = null;
        this.tipUI = null;
        this.achivementUI = null;
    }

    public void OnClickLanguageBtn()
    {
        UIViewer(languageUI, true);
    }

    public void OnClickSubTitlesBtn()
    {
        UIViewer(subtitleUI, true);
    }

    public void OnClickGraphicsBtn()
    {
        UIViewer(graphicsUI, true);
    }

    public void OnClickVolumeBtn()
    {
        UIViewer(soundUI, true);
    }
    
    public void OnClickTipBtn()
    {
        UIViewer(tipUI, true);
    }

    /// <summary>
    /// Does not go through UIViewer, so the hub stays visible while the external achievements
    /// screen is shown.
    /// </summary>
    public void OnClickAchievementBtn()
    {
        GPGSManager.Instance.ShowAchievementsUI();
    }

    /// <summary>
    /// menuPanel is optional here; if it is unset, the menu just closes without reactivating
    /// anything.
    /// </summary>
    public void OnClickExitBtn()
    {
        if (menuPanel != null)
        {
            menuPanel.SetActive(true);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the given panel and the hub are touched, and other sub-panels keep their state. The
    /// handlers always pass true, so the sub-panel shows and the hub hides.
    /// </summary>
    void UIViewer(GameObject obj, bool bVisible)
    {
        obj.SetActive(bVisible);
        optionUI.SetActive(!bVisible);
    }

    /// <summary>
    /// Resets the menu to its hub view. It hides all sub-panels at once, so it works whichever one
    /// is open.
    /// </summary>
    public void OnClickUIExit()
    {
        optionUI.SetActive(true);
        languageUI.SetActive(false);
        subtitleUI.SetActive(false);
        graphicsUI.SetActive(false);
        soundUI.SetActive(false);
        tipUI.SetActive(false);
        achivementUI.SetActive(false);

    }
}
