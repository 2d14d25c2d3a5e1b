/*
 * Fades a TextMeshPro text in character by character. Start splits the existing text into one
 * TxFadeEntry per character, keeps the full string and clears the mesh. Space or a new touch
 * starts a coroutine that runs until fadeDelay has passed. Every frame it sets each entry's alpha
 * from the shared end time and rebuilds the text from the entries' alpha tags and characters. When
 * the time is up, the original string is restored, so the final text has no leftover tags.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class TxMeshTypewriterEffect : MonoBehaviour {

    public TMPro.TextMeshPro tm;
    /// <summary>
    /// Total fade duration in seconds. It also sets how the character start times are spread.
    /// </summary>
    public float fadeDelay;
    
    [SerializeField]
    private List<TxFadeEntry> txList;
    private StringBuilder strBuilder;
    private string originStr;

    /// <summary>
    /// Runs once and must finish before any fade starts, because the coroutine reads txList and
    /// originStr, which are filled here.
    /// </summary>
    void Start()
    {
        tm = GetComponent<TMPro.TextMeshPro>();
        tm.richText = true;
        Color c = Color.blue;
        string str = tm.text;
        Debug.Log("Length : " + str.Length);
        Debug.Log(tm.color);
        // One entry is made per UTF-16 char; each gets its own delay from its index, the text
        // length and fadeDelay.
        for(int i = 0; i < str.Length; i++)
        {
            string s = str.Substring(i, 1);
            TxFadeEntry entry = new TxFadeEntry();
            entry.SetTxFadeEntry(i, s, c, str.Length, fadeDelay);
            txList.Add(entry);
        }
        strBuilder = new StringBuilder();
        for(int i = 0; i < txList.Count; i++)
        {
            strBuilder.Append(txList[i].frontStr);
            strBuilder.Append(txList[i].text);
            strBuilder.Append(txList[i].endStr);
        }

        // The full text is kept for the end of the fade, and the mesh is cleared so nothing shows
        // until a fade starts.
        originStr = tm.text;
        tm.text = string.Empty;
    }

    /// <summary>
    /// A Space press or a touch that has just begun on the first finger each start a separate fade
    /// coroutine.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(StartFadeTextMesh());
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                StartCoroutine(StartFadeTextMesh());
            }
        }
    }

    /// <summary>
    /// Scales alpha from 0..1 to 0..255, rounds it and clamps it, so 1.2 becomes 306 and then 255,
    /// and -0.1 becomes 0, before hex conversion.
    /// </summary>
    public string EncodeAlpha(float a)
    {
        int val = Mathf.Clamp(Mathf.RoundToInt(a * 255f), 0, 255);
        return NGUIMath.DecimalToHex8(val);
    }

    /// <summary>
    /// All entries share one EndTime. Each frame every alpha is recomputed from it, and the mesh
    /// text is rebuilt from the entries.
    /// </summary>
    IEnumerator StartFadeTextMesh()
    {
        float StartTime = Time.time;
        float EndTime = StartTime + fadeDelay;
        StringBuilder builder = new StringBuilder();
        // The loop keeps going only while the GameObject is active. Once EndTime is past, it
        // writes the original text once and ends.
        while(gameObject.activeSelf)
        {

            for(int i = 0; i < txList.Count; i++)
            {
                txList[i].SetAlpha(0f, EndTime);
            }
            tm.SetText(SetLengthWithText());
            // The check comes after the frame's rebuild, so the last tagged frame shows alpha near
            // full before the plain text replaces it.
            if(EndTime < Time.time)
            {
                Debug.Log("####");
                tm.SetText(originStr);
                break;
            }
            yield return null;

            if (builder.Length > 0)
            {
                builder = null;
                builder = new StringBuilder();
            }
        }
        yield return null;
    }

    /// <summary>
    /// Joins the tagged text of entries 0 through idx, so idx = 2 yields the first three
    /// characters.
    /// </summary>
    string SetLengthWithText(int idx)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < idx + 1; i++)
        {
            string s = txList[i].ResultText();
            builder.Append(s);
        }
        return builder.ToString();
    }

    string SetLengthWithText()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < txList.Count; i++)
        {
            string s = txList[i].ResultText();
            builder.Append(s);
        }
        return builder.ToString();
    }
}

/// <summary>
/// One character of the faded text. It holds its colour, its current alpha, the rich-text prefix
/// written before it and its fade delay.
/// </summary>
[System.Serializable]
class TxFadeEntry
{
    public int index;
    public string text;
    public float alpha;

    private float red;
    private float green;
    private float blue;

    private string redStr;
    private string greenStr;
    private string blueStr;
    public string frontStr;
    public string endStr;

    /// <summary>
    /// Length of this character's fade window, which ends at the shared end time.
    /// </summary>
    public float delayTime;
    private float parDelayTime;

    public void SetTxFadeEntry(int inIndex, string inText, Color c)
    {
        this.index = inIndex;
        this.text = inText;
        this.alpha = 0f;

        this.red = c.r;
        this.green = c.g;
        this.blue = c.b;

        redStr = NGUIText.EncodeAlpha(red);
        greenStr = NGUIText.EncodeAlpha(green);
        blueStr = NGUIText.EncodeAlpha(blue);

        endStr = "</color>";
        this.frontStr = string.Format("<color=#{0}{1}{2}{3}>", redStr, greenStr, blueStr, NGUIText.EncodeAlpha(alpha));
    }

    public void SetTxFadeEntry(int inIndex, string inText, Color c, int maxCount, float inDelayTime)
    {
        this.index = inIndex;
        this.text = inText;
        this.alpha = 0f;

        this.red = c.r;
        this.green = c.g;
        this.blue = c.b;

        redStr = NGUIText.EncodeAlpha(red);
        greenStr = NGUIText.EncodeAlpha(green);
        blueStr = NGUIText.EncodeAlpha(blue);

        endStr = "</color>";

        this.parDelayTime = inDelayTime;
        // Later characters get shorter windows, so they start fading later but all finish
        // together. For fadeDelay 2 and 4 characters, the delays are 2, 1.5, 1 and 0.5 s, so the
        // last character starts 1.5 s in.
        this.delayTime = (inDelayTime / maxCount) * (maxCount - index);
        this.frontStr = string.Format("<color=#{0}{1}{2}{3}>", redStr, greenStr, blueStr, NGUIText.EncodeAlpha(alpha));
    }

    /// <summary>
    /// Sets the alpha directly and replaces the colour prefix with a TextMeshPro alpha tag.
    /// </summary>
    public void SetAlpha(float inAlpha)
    {
        this.alpha = inAlpha;
        this.frontStr = string.Format("<alpha=#{0}>", NGUIText.EncodeAlpha(alpha));
    }

    public void SetAlpha(float inAlpha, float endTime)
    {
        // The alpha rises from 0 to 1 over the last delayTime seconds before endTime. With
        // delayTime 0.5 and 0.25 s left, the ratio 0.5 gives alpha 0.5. The argument inAlpha is
        // not read.
        this.alpha = 1f - Mathf.Clamp((endTime - Time.time) / this.delayTime, 0f, 1f);
        this.frontStr = string.Format("<alpha=#{0}>", NGUIText.EncodeAlpha(alpha));
    }

    /// <summary>
    /// Returns only the prefix tag and the character. endStr is not appended, so each alpha tag
    /// affects the text that follows until the next tag.
    /// </summary>
    public string ResultText()
    {
        return string.Format("{0}{1}", frontStr, text);
    }
}
