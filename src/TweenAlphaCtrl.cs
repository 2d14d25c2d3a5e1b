using System.Collections;
using UnityEngine;

/// <summary>
/// Shows memo pages with an alpha tween: the text page for a given time, or a page object until
/// the next touch.
/// </summary>
public class TweenAlphaCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject page;
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private float fadeTime = 0.5f;

    // Alpha of the page now showing: 0 hidden, 1 fully shown.
    private float alpha;

    public void EnableObjectStr(float time, string text, eMemoState state)
    {
        EnableObjectStr(null, null, time, text, state);
    }

    public void EnableObjectStr(SoundPlayWithDelay so, float time, string text, eMemoState state)
    {
        EnableObjectStr(so, null, time, text, state);
    }

    public void EnableObjectStr(GameObject soEnd, float time, string text, eMemoState state)
    {
        EnableObjectStr(null, soEnd, time, text, state);
    }

    /// <summary>
    /// Shows the page with the text, fading in, for time seconds, then fades it out. The sound
    /// object is enabled with the page; the end object is activated when the page has gone.
    /// </summary>
    public void EnableObjectStr(SoundPlayWithDelay so, GameObject soEnd, float time, string text, eMemoState state)
    {
        if (label != null)
        {
            label.text = text;
        }
        if (so != null)
        {
            so.gameObject.SetActive(true);
        }
        StopAllCoroutines();
        StartCoroutine(ShowPage(page, time, soEnd));
    }

    /// <summary>
    /// Shows the target page until the next touch, then gives the hero back its rotation and
    /// movement.
    /// </summary>
    public void EnableObjectWithObject(GameObject target, eMemoState state)
    {
        StopAllCoroutines();
        StartCoroutine(ShowPage(target, -1.0f, null));
    }

    // A negative time shows the page until a touch.
    IEnumerator ShowPage(GameObject target, float time, GameObject soEnd)
    {
        float endTime = Time.time + time;
        target.SetActive(true);
        for (alpha = 0.0f; alpha < 1.0f; alpha += Time.deltaTime / fadeTime)
        {
            yield return null;
        }
        alpha = 1.0f;

        if (time < 0.0f)
        {
            // The finger that opened the page is let go first.
            while (Input.touchCount > 0)
            {
                yield return null;
            }
            while (Input.touchCount == 0 && !Input.GetMouseButtonDown(0))
            {
                yield return null;
            }
        }
        while (Time.time < endTime)
        {
            yield return null;
        }

        for (; alpha > 0.0f; alpha -= Time.deltaTime / fadeTime)
        {
            yield return null;
        }
        alpha = 0.0f;
        target.SetActive(false);

        if (soEnd != null)
        {
            soEnd.SetActive(true);
        }
        if (time < 0.0f)
        {
            Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);
        }
    }
}
