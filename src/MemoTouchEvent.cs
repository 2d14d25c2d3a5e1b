/*
 * Shows a memo when touched. It picks the text for the subtitle language, totals the voice clip
 * lengths for the audio language, passes both to TweenAlphaCtrl with the memo page state, and then
 * toggles the configured objects. The EnableObjectStr overload that is called depends on which of
 * the sound player and end object are set, and nothing is displayed when alphaCtrl is missing. The
 * public properties let other code read or replace the four localized texts and read the sound
 * player.
 */
using UnityEngine;
using System;

public class MemoTouchEvent : BaseEvent
{
	[TextArea]
	[Header("Text")]
	[SerializeField]
	private string text;
	[TextArea]
	[SerializeField]
	private string engText;
	[TextArea]
	[SerializeField]
	private string chnText;
	[TextArea]
	[SerializeField]
	private string japText;

	[Header("AudioClips")]
	[SerializeField]
	private AudioClip[] korClips;
	[SerializeField]
	private AudioClip[] engClips;
	[SerializeField]
	private AudioClip[] chnClips;
	[SerializeField]
	private AudioClip[] japClips;

	[SerializeField]
	private GameObject[] activeObjs;
	[SerializeField]
	private GameObject[] disableObjs;
	private bool bIsTouched = false;

	[SerializeField]
	private TweenAlphaCtrl alphaCtrl;
	[SerializeField]
	private float alphaTime;
	[SerializeField]
	private eMemoState memoPageState = eMemoState.e_None;

	[SerializeField]
	private SoundPlayWithDelay so;
	[SerializeField]
	private GameObject soEnd;

	private Collider col;

	public string Text
	{
		get
		{
			return text;
		}

		set
		{
			text = value;
		}
	}

	public string EngText
	{
		get
		{
			return engText;
		}

		set
		{
			engText = value;
		}
	}

	public string ChnText
	{
		get
		{
			return chnText;
		}

		set
		{
			chnText = value;
		}
	}

	public string JapText
	{
		get
		{
			return japText;
		}

		set
		{
			japText = value;
		}
	}

	public SoundPlayWithDelay So
	{
		get
		{
			return so;
		}
	}

	void Start()
	{
		Init();
		// The collider is cached so TouchEvent can switch it off; an object without one is
		// tolerated.
		col = null;
		if(GetComponent<Collider>() != null)
		{
			col = GetComponent<Collider>();
		}
    }

	public override void OnDestroy()
    {
        base.OnDestroy();

		activeObjs = null;
		disableObjs = null;
		alphaCtrl = null;
		so = null;
		soEnd = null;
		col = null;
    }

	public override void TouchEvent()
    {
        base.TouchEvent();

		Debug.Log("MemoTouchEvednt : " + this.gameObject.name);

		if(col != null)
        {
			col.enabled = false;
        }

		bIsTouched = true;

		NormalMaterial();
		string curSaying = string.Empty;

		// An unlisted subtitle language leaves curSaying empty.
		switch (Singleton<UserInfo>.Instance.GetSubLanguage())
		{
			case eLanguage.KOR:
				curSaying = text;
				break;
			case eLanguage.ENG:
				curSaying = engText;
				break;
			case eLanguage.CHN:
				curSaying = chnText;
				break;
			case eLanguage.JAP:
				curSaying = japText;
				break;
			default:
				break;
		}

		float clipLength = 0.0f;

		// Clip lengths are summed for the audio language, and an unlisted language falls back to
		// the Korean clips.
		switch (Singleton<UserInfo>.Instance.GetAudioLanguage())
		{

			case eLanguage.KOR:

				for(int i = 0; i<korClips.Length; i++)
				{
					clipLength += korClips[i].length;
				}
				break;
			case eLanguage.ENG:
				for (int i = 0; i < engClips.Length; i++)
				{
					clipLength += engClips[i].length;
				}
				break;
			case eLanguage.CHN:
				for (int i = 0; i < chnClips.Length; i++)
				{
					clipLength += chnClips[i].length;
				}
				break;
			case eLanguage.JAP:
				for (int i = 0; i < japClips.Length; i++)
				{
					clipLength += japClips[i].length;
				}
				break;
			default:
				for (int i = 0; i < korClips.Length; i++)
				{
					clipLength += korClips[i].length;
				}
				break;
		}

		// Adds a half-second margin; for example, clips of 3.2 and 1.8 seconds give 5.5, and an
		// empty clip array gives 0.5.
		clipLength += 0.5f;

		if (alphaCtrl != null)
		{
			if (soEnd != null)
			{
				if (so != null)
				{
					alphaCtrl.EnableObjectStr(so, soEnd, clipLength, curSaying, memoPageState);
				}
				else
				{
					alphaCtrl.EnableObjectStr(soEnd, clipLength, curSaying, memoPageState);
				}
			}
			else
			{
				if (so != null)
				{
					alphaCtrl.EnableObjectStr(so, clipLength, curSaying, memoPageState);
				}
				else
				{
					alphaCtrl.EnableObjectStr(clipLength, curSaying, memoPageState);
				}
			}
		}


		if (activeObjs != null && activeObjs.Length > 0)
        {
			for(int i = 0; i < activeObjs.Length; ++i)
            {
				if(activeObjs[i] != null)
                {
					// Layer-8 entries are activated like all the others and also logged as an
					// error with their name.
					if(activeObjs[i].layer.Equals(8))
					{
						activeObjs[i].SetActive(true);
						Debug.LogError("Error : " + activeObjs[i].gameObject.name);
					}
					else
					{
						activeObjs[i].SetActive(true);
					}
				}

            }
        }

        if (disableObjs != null && disableObjs.Length > 0)
        {
			for (int i = 0; i < disableObjs.Length; ++i)
			{
				if(disableObjs[i] != null)
                {
					// Layer-8 objects receive a DisableObject message instead of being deactivated
					// directly, which lets a component on them handle it. By default, SendMessage
					// reports an error when no component receives it.
					if (disableObjs[i].layer.Equals(8))
					{
						disableObjs[i].SendMessage("DisableObject");
					}
					else
					{
						disableObjs[i].SetActive(false);
					}
                }
			}
        }
	}
}
