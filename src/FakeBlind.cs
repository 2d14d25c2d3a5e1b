using UnityEngine;

public class FakeBlind : MonoBehaviour {

    [SerializeField]
    private Camera targetCamera;
    [SerializeField]
    private LayerMask originMask;
    [SerializeField]
    private LayerMask deltaMask;

    /// <summary>
    /// A local copy of UserInfo.bisBlindMode, which OnClickFakeBtn reads back after writing so the
    /// two stay equal.
    /// </summary>
    private bool bIsClicked;

	void Start () {
        bIsClicked = Singleton<UserInfo>.Instance.bisBlindMode;
        if (bIsClicked)
        {
            targetCamera.cullingMask = deltaMask;
        }
        else
        {
            targetCamera.cullingMask = originMask;
            
        }
	}

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            OnClickFakeBtn();
        }
    }

    public void OnClickFakeBtn()
    {
        bIsClicked = !bIsClicked;
        Singleton<UserInfo>.Instance.bisBlindMode = bIsClicked;
        bIsClicked = Singleton<UserInfo>.Instance.bisBlindMode;
        if(bIsClicked)
        {
            targetCamera.cullingMask = deltaMask;
            // Blind mode also doubles the EventMgr object's scale, and the off branch sets it back
            // to 1, so each toggle undoes the other.
            Singleton<EventMgr>.Instance.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
        }
        else
        {
            Singleton<EventMgr>.Instance.transform.localScale = Vector3.one;
            targetCamera.cullingMask = originMask;
        }
    }

    public void SetFakeBlind(bool b)
    {
        b = true;
        if(b)
        {
            targetCamera.cullingMask = deltaMask;
        }
        else
        {
            targetCamera.cullingMask = originMask;
        }
    }

    /// <summary>
    /// Reapplies the mask from the shared flag without flipping it or changing the EventMgr scale.
    /// </summary>
    public void ReSetFakeBlind()
    {
        if(Singleton<UserInfo>.Instance.bisBlindMode)
        {
            targetCamera.cullingMask = deltaMask;
        }
        else
        {
            targetCamera.cullingMask = originMask;
        }
    }
}
