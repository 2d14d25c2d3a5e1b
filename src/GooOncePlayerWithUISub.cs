/*
 * Plays a one-time sequence of voiced clips with timed subtitles, and sets a static caption from
 * four per-language strings. Init picks the caption by the subtitle language and looks for a
 * BookProCustom among the parents. VRAudioPlay starts Player, which picks the clip array by the
 * audio language, opens a subtitle window for each clip that has text and closes it after the
 * clip's length. At the end the book is reversed when reverseBook is set and a BookProCustom was
 * found.
 */
using System.Collections;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(ResonanceAudioSource))]
public class GooOncePlayerWithUISub : MonoBehaviour
{
    private bool bIsInit;
    [SerializeField]
    private bool bIsPlaying;
    private int idx;
    [SerializeField]
    [TextArea]
    private string korText;
    [SerializeField]
    [TextArea]
    private string engText;
    [SerializeField]
    [TextArea]
    private string chnText;
    [SerializeField]
    [TextArea]
    private string japText;

    [SerializeField]
    private TextMeshProUGUI textMesh;

    /// <summary>
    /// Each entry pairs a clip with its subtitle settings; audios doubles as the Korean set and the
    /// fallback for any other language.
    /// </summary>
    [SerializeField]
    private GooOnceSub[] audios;
    [SerializeField]
    private GooOnceSub[] engAudios;
    [SerializeField]
    private GooOnceSub[] chnAudios;
    [SerializeField]
    private GooOnceSub[] japAudios;

    /// <summary>
    /// Set by the first VRAudioPlay and never cleared after Init, so the sequence can run only
    /// once.
    /// </summary>
    private bool oncePlay;
    private ResonanceAudioSource vrAudio;
    private Coroutine coPlayer;

    private BookProCustom bookObj;
    [SerializeField]
    private bool reverseBook;

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        if (bIsInit) return;
        bIsInit = true;
        bIsPlaying = false;
        oncePlay = false;
        idx = 0;

        vrAudio = GetComponent<ResonanceAudioSource>();

        // The serialized textMesh is replaced by the first TextMeshProUGUI on this object or its
        // children, so one must exist there for the font assignment that follows.
        textMesh = GetComponentInChildren<TextMeshProUGUI>();
        textMesh.font = Singleton<TxMeshRotationRemove>.Instance.FontAsset;

        // A subtitle language other than these four leaves the caption text as set in the prefab.
        switch (Singleton<UserInfo>.Instance.GetSubLanguage())
        {
            case eLanguage.KOR:
                textMesh.text = korText;
                break;
            case eLanguage.ENG:
                textMesh.text = engText;
                break;
            case eLanguage.CHN:
                textMesh.text = chnText;
                break;
            case eLanguage.JAP:
                textMesh.text = japText;
                break;
        }

        // bookObj stays null when no parent has a BookProCustom, which turns off the book reversal
        // at the end of Player.
        if (transform.parent != null && transform.GetComponentInParent<BookProCustom>() != null)
        {
            bookObj = GetComponentInParent<BookProCustom>();
        }
    }

    public void VRAudioPlay()
    {
        if (bIsPlaying || oncePlay)
            return;

        idx = 0;
        oncePlay = true;
        bIsPlaying = true;
        coPlayer = StartCoroutine(Player());
    }

    /// <summary>
    /// Ends the sequence at once; the subtitle of the clip that was playing closes as the sequence
    /// would have closed it, and the book is not turned back.
    /// </summary>
    public void VRAudioStop()
    {
        if (coPlayer != null)
        {
            StopCoroutine(coPlayer);
            if (bIsPlaying && !string.IsNullOrEmpty(audios[idx].text))
                Singleton_PrefabUI<UISubController>.instance.CloseSubWindow(audios[idx].removeTime, audios[idx].subType);
        }
        bIsPlaying = false;
        idx = 0;
        vrAudio.audioSource.Stop();
    }

    public bool GetPlaying()
    {
        return bIsPlaying;
    }

    private IEnumerator Player()
    {
        if (vrAudio == null)
        {
            idx = 0;
            bIsPlaying = false;
            yield break;
        }

        if (audios == null || audios.Length <= 0)
        {
            idx = 0;
            bIsPlaying = false;
            yield break;
        }

        idx = 0;
        bIsPlaying = true;

        GooOnceSub[] selAudios;
        // The audio language and the subtitle language are read separately, so voice and subtitles
        // may differ; every language array is indexed by the same idx, so each must hold at least
        // as many entries as the selected array.
        switch (Singleton<UserInfo>.Instance.GetAudioLanguage())
        {
            case eLanguage.KOR:
                selAudios = audios;
                break;
            case eLanguage.ENG:
                selAudios = engAudios;
                break;
            case eLanguage.CHN:
                selAudios = chnAudios;
                break;
            case eLanguage.JAP:
                selAudios = japAudios;
                break;
            default:
                selAudios = audios;
                break;
        }

        while (gameObject.activeSelf)
        {
            // A null clip skips its entry with no wait and no subtitle.
            if (selAudios[idx].clip != null)
            {
                vrAudio.audioSource.clip = selAudios[idx].clip;
                vrAudio.audioSource.Play();

                // Whether a subtitle opens depends on the selected audio entry's text, while the
                // text shown comes from the subtitle language's array; with English audio and
                // Korean subtitles, audios[idx].text is shown when engAudios[idx].text is
                // non-empty. fontSize is truncated to an int.
                if (!string.IsNullOrEmpty(selAudios[idx].text))
                {
                    switch (Singleton<UserInfo>.Instance.GetSubLanguage())
                    {
                        case eLanguage.KOR:
                            Singleton_PrefabUI<UISubController>.instance.OpenWindow(audios[idx].subType, audios[idx].text, audios[idx].InFadetime, (int)(audios[idx].fontSize));
                            break;
                        case eLanguage.ENG:
                            Singleton_PrefabUI<UISubController>.instance.OpenWindow(engAudios[idx].subType, engAudios[idx].text, engAudios[idx].InFadetime, (int)(engAudios[idx].fontSize));
                            break;
                        case eLanguage.CHN:
                            Singleton_PrefabUI<UISubController>.instance.OpenWindow(chnAudios[idx].subType, chnAudios[idx].text, chnAudios[idx].InFadetime, (int)(chnAudios[idx].fontSize));
                            break;
                        case eLanguage.JAP:
                            Singleton_PrefabUI<UISubController>.instance.OpenWindow(japAudios[idx].subType, japAudios[idx].text, japAudios[idx].InFadetime, (int)(japAudios[idx].fontSize));
                            break;
                        default:
                            Singleton_PrefabUI<UISubController>.instance.OpenWindow(audios[idx].subType, audios[idx].text, audios[idx].InFadetime, (int)(audios[idx].fontSize));
                            break;
                    }
                }

                yield return YieldInstructionCache.WaitForSeconds(selAudios[idx].clip.length);

                // The close test and its removeTime and subType come from audios at the same
                // index, whichever language played.
                if (!string.IsNullOrEmpty(audios[idx].text))
                {
                    Singleton_PrefabUI<UISubController>.instance.CloseSubWindow(audios[idx].removeTime, audios[idx].subType);
                }
            }

            idx++;

            if (selAudios.Length <= idx)
            {
                bIsPlaying = false;
                vrAudio.audioSource.Stop();
                // break rather than yield break, so the code after the loop still runs and can
                // reverse the book.
                break;
            }
        }

        bIsPlaying = false;

        if (bookObj != null && reverseBook)
            bookObj.ReverseBook();
    }
}

/// <summary>
/// Inspector-editable data for one voiced line: the clip, its subtitle text, the font size, the
/// fade-in time passed to OpenWindow and the removal time passed to CloseSubWindow.
/// </summary>
[System.Serializable]
public class GooOnceSub
{
    public AudioClip clip;
    [TextArea]
    public string text;
    public float fontSize;
    public float InFadetime;
    public float removeTime;
    public SubType subType;
}
