using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Shared floating caption: one TextMeshPro child that shows a text at a given transform, fading
/// in and following it, until it is removed or hidden.
/// </summary>
public class TxMeshRotationRemove : Singleton<TxMeshRotationRemove>
{
    [SerializeField]
    private TMP_FontAsset fontAsset;

    private TextMeshPro textMesh;
    private Transform followTarget;

    public TMP_FontAsset FontAsset
    {
        get
        {
            return fontAsset;
        }
    }

    /// <summary>
    /// The caption object is made on first use.
    /// </summary>
    private TextMeshPro TextMesh
    {
        get
        {
            if (textMesh == null)
            {
                GameObject go = new GameObject("Caption");
                go.transform.SetParent(transform, false);
                textMesh = go.AddComponent<TextMeshPro>();
            }
            return textMesh;
        }
    }

    /// <summary>
    /// Shows text at target, its alpha rising from 0 to 1 over fadeTime. A new caption cancels a
    /// removal still pending for the previous one.
    /// </summary>
    public void SetActiveTextWithAlphaFollow(Transform target, string text, float fontSize, float fadeTime)
    {
        StopAllCoroutines();
        followTarget = target;
        TextMesh.gameObject.SetActive(true);
        textMesh.text = text;
        textMesh.fontSize = fontSize;
        textMesh.transform.position = target.position;
        StartCoroutine(FadeIn(fadeTime));
    }

    private IEnumerator FadeIn(float fadeTime)
    {
        float endTime = Time.time + fadeTime;
        while (Time.time < endTime)
        {
            textMesh.alpha = 1f - Mathf.Clamp((endTime - Time.time) / fadeTime, 0f, 1f);
            yield return null;
        }
        textMesh.alpha = 1f;
    }

    private void LateUpdate()
    {
        if (followTarget != null && textMesh != null)
        {
            textMesh.transform.position = followTarget.position;
        }
    }

    /// <summary>
    /// Clears and hides the caption removeTime seconds from now.
    /// </summary>
    public void SetRotationRemove(float removeTime)
    {
        StartCoroutine(Remove(removeTime));
    }

    private IEnumerator Remove(float removeTime)
    {
        yield return new WaitForSeconds(removeTime);
        followTarget = null;
        TextMesh.text = string.Empty;
        textMesh.gameObject.SetActive(false);
    }

    public void TextMeshVisible(bool visible)
    {
        TextMesh.gameObject.SetActive(visible);
    }
}
