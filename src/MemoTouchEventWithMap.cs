/*
 * A memo variant that, when touched, locks hero rotation and movement, asks TweenAlphaCtrl to show
 * targetObj for the configured memo page state, and then toggles its activation lists. Objects on
 * layer 8 get a DisableObject message instead of being deactivated.
 */
using UnityEngine;
using System;

public class MemoTouchEventWithMap : BaseEvent
{
	[SerializeField]
	private GameObject targetObj;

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
	private Collider col;
	void Start()
	{
		Init();
		col = null;
		if (GetComponent<Collider>() != null)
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
		col = null;
    }

	public override void TouchEvent()
    {
        base.TouchEvent();

		Debug.Log("MemoTouchEvednt : " + this.gameObject.name);

		Singleton<HeroChecker>.Instance.SetHeroRotAndMove(false, false, false);

		bIsTouched = true;

		NormalMaterial();

		// Both alphaCtrl and targetObj must be set for anything to appear; if either is missing,
		// the hero stays locked and only the object lists are applied.
		if (alphaCtrl != null && targetObj != null)
		{
			alphaCtrl.EnableObjectWithObject(targetObj, memoPageState);
		}

		if (activeObjs != null && activeObjs.Length > 0)
		{
			for (int i = 0; i < activeObjs.Length; ++i)
			{
				if (activeObjs[i] != null)
				{
					if (activeObjs[i].layer.Equals(8))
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
				if (disableObjs[i] != null)
				{
					// Layer-8 objects handle their own disabling through the DisableObject
					// message; SendMessage reports an error by default if no component receives
					// it.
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
