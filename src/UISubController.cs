using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Subtitle and message windows: a centre and a bottom window, children named after their
/// SubType, each holding a UILabel (plain ones are made when the prefab has none).
/// </summary>
public class UISubController : Singleton_PrefabUI<UISubController>
{
    private UILabel[] windows;
    private Coroutine[] closing;

    public override void Init()
    {
        base.Init();
        string[] names = Enum.GetNames(typeof(SubType));
        windows = new UILabel[names.Length];
        closing = new Coroutine[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            Transform window = transform.Find(names[i]);
            if (window == null)
            {
                window = new GameObject(names[i], typeof(UILabel)).transform;
                window.SetParent(transform, false);
                window.gameObject.SetActive(false);
            }
            windows[i] = window.GetComponent<UILabel>();
        }
    }

    // How long a message shown without a close of its own stays on screen: a plain choice.
    const float MessageTime = 2.0f;

    /// <summary>Shows a message that closes by itself after MessageTime.</summary>
    public void OpenWindow(SubType subType, string text)
    {
        OpenWindow(subType, text, 0.0f, 0);
        CloseSubWindow(MessageTime, subType);
    }

    /// <summary>
    /// Shows the text in that window, cancelling a close still pending there. Fade-in time and
    /// font size only concern the drawing, which is not done here.
    /// </summary>
    public void OpenWindow(SubType subType, string text, float inFadeTime, int fontSize)
    {
        OpenWindow();
        if (closing[(int)subType] != null)
        {
            StopCoroutine(closing[(int)subType]);
        }
        windows[(int)subType].text = text;
        windows[(int)subType].gameObject.SetActive(true);
    }

    public void CloseSubWindow(float removeTime, SubType subType)
    {
        closing[(int)subType] = StartCoroutine(Close(removeTime, windows[(int)subType].gameObject));
    }

    IEnumerator Close(float removeTime, GameObject window)
    {
        yield return new WaitForSeconds(removeTime);

        window.SetActive(false);
    }
}
