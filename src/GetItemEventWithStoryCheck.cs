/*
 * Makes a scene object collectible only when the player's current chapter target matches one of
 * its configured names, and otherwise can show a localized refusal subtitle. On a successful touch
 * it records the item under its GameObject name with UserInfo and UIItemManager, removes itself
 * from EventMgr, and starts one of two coroutines: a spin in front of the main camera, or a wait
 * on a UI animation and then a tap. Both coroutines end by choosing the first or second
 * StoryActiveObjs set from UserInfo's second-story flag and applying it to the scene. Start
 * gathers child renderers so the material methods can recolor the whole model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetItemEventWithStoryCheck : BaseEvent
{
	/// <summary>
	/// Renderers found under each direct child, filled once in Start; the root object's own
	/// renderer is not in this list.
	/// </summary>
	List<MeshRenderer> childMesh;

	[SerializeField] private float aniTime;
	[SerializeField]
	private float camDistance;

	[SerializeField]
	private StoryActiveObjs firstStoryObjs;
	[SerializeField]
	private StoryActiveObjs secondStoryObjs;

	/// <summary>
	/// The story set chosen by the last pickup coroutine, either firstStoryObjs or secondStoryObjs.
	/// </summary>
	private StoryActiveObjs temp;

	[SerializeField]
	private string firstGetSceneName;
	[SerializeField]
	private string secondGetSceneName;

	/// <summary>
	/// Fallback names, checked only when neither firstGetSceneName nor secondGetSceneName matched;
	/// the refusal message is shown only when this array is empty.
	/// </summary>
	[SerializeField]
	private string[] GetSceneName;

	[TextArea]
	[Header("Failed Messages")]
	[SerializeField]
	private string GetFailedmsg;
	[TextArea]
	[SerializeField]
	private string GetEngFailedMsg;
	[TextArea]
	[SerializeField]
	private string GetChnFailedMsg;
	[TextArea]
	[SerializeField]
	private string GetJapFailedMsg;

	[TextArea]
	[Header("Success Messages")]
	[SerializeField]
	private string GetSuccessMsg;
	[TextArea]
	[SerializeField]
	private string GetEngSuccessMsg;
	[TextArea]
	[SerializeField]
	private string GetChnSuccessMsg;
	[TextArea]
	[SerializeField]
	private string GetJapSuccessMsg;

	[SerializeField]
	private AnimEndedChecker uiAni;

	void Start()
	{
		Init();
		this.gameObject.tag = "ItemObj";

		childMesh = new List<MeshRenderer>();
		if(this.gameObject.transform.childCount > 0)
		{
			for(int i = 0; i < this.gameObject.transform.childCount; i++)
			{
				GameObject child = this.gameObject.transform.GetChild(i).gameObject;
				// GetComponentsInChildren covers the child itself and its descendants but skips
				// inactive objects by default, so renderers that are inactive at Start are never
				// recolored.
				if(child.GetComponentsInChildren<MeshRenderer>().Length > 0)
				{
					MeshRenderer[] tempAr = child.GetComponentsInChildren<MeshRenderer>();
					for (int j = 0; j < tempAr.Length; j++)
					{
						childMesh.Add(tempAr[j]);
					}
				}
			}
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		firstStoryObjs.activeAnimators = null;
		firstStoryObjs.activeColliders = null;
		firstStoryObjs.activeObjs = null;
		firstStoryObjs.disableColliders = null;
		firstStoryObjs.disableObjs = null;
		secondStoryObjs.activeAnimators = null;
		secondStoryObjs.activeColliders = null;
		secondStoryObjs.activeObjs = null;
		secondStoryObjs.disableColliders = null;
		secondStoryObjs.disableObjs = null;
		uiAni = null;
	}

	/// <summary>
	/// Swaps ThisMesh and every collected child renderer to TargetMat; ChangeMaterial ends true
	/// whenever at least one renderer changed and false only when there was none. The method
	/// returns false on every path.
	/// </summary>
	public override bool TargetMaterial()
	{
		if (ThisMesh != null)
		{
			ThisMesh.material = (Material)base.TargetMat;
			ChangeMaterial = true;
		}

		if(childMesh == null || childMesh.Count <= 0)
		{
			if(ThisMesh != null)
			{
				ChangeMaterial = true;
			}
			else
			{
				ChangeMaterial = false;
			}
			return false;
		}

		for (int i = 0; i < childMesh.Count; i++)
		{
			childMesh[i].material = (Material)base.TargetMat;
		}
		ChangeMaterial = true;



		return false;
	}

	/// <summary>
	/// Restores NormalMat on ThisMesh and the child renderers; ChangeMaterial is cleared on every
	/// path, and true is returned only when child renderers existed and were restored.
	/// </summary>
	public override bool NormalMaterial()
	{
		if (ThisMesh != null)
		{
			ThisMesh.material = (Material)base.NormalMat;
		}


		if(childMesh == null || childMesh.Count <= 0)
		{
			if (ThisMesh != null)
			{
				ChangeMaterial = false;
			}
			else
			{
				ChangeMaterial = false;
			}

			return false;
		}
		
		for (int i = 0; i < childMesh.Count; i++)
		{
			childMesh[i].material = (Material)base.NormalMat;
		}
		ChangeMaterial = false;

		return true;
	}

	public override void TouchEvent()
	{
		// A match on the first or second name wins before the GetSceneName array is consulted, and
		// the return keeps the fallback loop from running a second pickup.
		if(Singleton<UserInfo>.Instance.NextChapterObjName != null)
		{
			if(Singleton<UserInfo>.Instance.NextChapterObjName.Equals(firstGetSceneName) || Singleton<UserInfo>.Instance.NextChapterObjName.Equals(secondGetSceneName))
			{
				base.TouchEvent();

				// Both registries receive this GameObject's name, so renaming the object in the
				// scene changes what is recorded.
				Singleton<UserInfo>.Instance.AddItem(this.gameObject.name);
                Singleton<UIItemManager>.Instance.AddItem(this.gameObject.name);

                Singleton<EventMgr>.Instance.RemoveEvents(this);

				// With uiAni set, the item stays in place while a UI animation plays; without it,
				// the object itself is carried to the camera and spun.
				if (uiAni != null)
				{
					StartCoroutine(GetItemWithUIAni());					
				}
				else
				{
					StartCoroutine(GetItem());
				}
				return;
			}
		}

		
		
		// Reached only when neither single name matched. A non-empty array with no matching entry
		// ends with no message at all.
		if(GetSceneName.Length > 0)
		{
			for (int i = 0; i < GetSceneName.Length; i++)
			{
				// The static string.Equals accepts a null NextChapterObjName, which the instance
				// Equals above needs the null check to avoid.
				if (string.Equals(Singleton<UserInfo>.Instance.NextChapterObjName, GetSceneName[i]))
				{
					base.TouchEvent();

					Singleton<UserInfo>.Instance.AddItem(this.gameObject.name);
                    Singleton<UIItemManager>.Instance.AddItem(this.gameObject.name);

					Singleton<EventMgr>.Instance.RemoveEvents(this);

					if (uiAni != null)
					{
						StartCoroutine(GetItemWithUIAni());
					}
					else
					{
						StartCoroutine(GetItem());
					}

					// Stops at the first matching entry, so duplicate names in the array cannot
					// start a second pickup.
					break;
				}
			}
		}
		else
		{
			// Korean and any unlisted language both use GetFailedmsg.
			switch(Singleton<UserInfo>.Instance.GetSubLanguage())
			{
				case eLanguage.KOR:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Center,GetFailedmsg);
					break;
				case eLanguage.ENG:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Center, GetEngFailedMsg);
					break;
				case eLanguage.CHN:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Center, GetChnFailedMsg);
					break;
				case eLanguage.JAP:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Center, GetJapFailedMsg);
					break;
				default:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Center, GetFailedmsg);
					break;
			}
		}
	}

	
	IEnumerator GetItem()
	{
		yield return null;

		Singleton<HeroChecker>.Instance.SetHeroRotAndMove(false, false, false);

		TargetMaterial();

		// Parenting to Camera.main and placing the object camDistance along the camera's local z
		// keeps it in front of the view and makes it follow the camera during the spin.
		this.transform.parent = Camera.main.transform;
		this.transform.localPosition = new Vector3(0.0f, 0.0f, camDistance);
		this.transform.localRotation = Quaternion.identity;

		float StartTime = Time.time;
		float EndTime = StartTime + aniTime;

		// Turns 360 degrees per second about its own y axis, rotating before the time check so at
		// least one frame spins; with aniTime 1.5 the object makes about one and a half turns.
		while (true)
		{
			this.transform.Rotate(0, 360 * Time.deltaTime, 0);
			
			if (EndTime < Time.time)
				break;

			yield return null;
		}

		Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);

		// Unparenting before deactivation leaves the object out of the camera's hierarchy. The
		// story changes below still run in this same step, because no yield follows.
		this.transform.parent = null;
		this.gameObject.SetActive(false);

		// A false second-story flag selects firstStoryObjs.
		if(Singleton<UserInfo>.Instance.GetSecondStoryFlag() == false)
		{
			temp = firstStoryObjs;
		}
		else
		{
			temp = secondStoryObjs;
		}


		// The set is applied in a fixed order: activate objects, enable colliders, disable
		// colliders, then deactivate objects. An entry that appears in both an enable list and a
		// disable list ends disabled, and null entries are skipped.
		if( temp.activeObjs != null && temp.activeObjs.Length > 0)
		{
			for (int i = 0; i < temp.activeObjs.Length; i++)
			{
				if (temp.activeObjs[i] != null)
				{
					temp.activeObjs[i].gameObject.SetActive(true);
				}

			}
		}

		if(temp.activeColliders != null && temp.activeColliders.Length > 0)
		{
			for (int i = 0; i < temp.activeColliders.Length; i++)
			{
				if (temp.activeColliders[i] != null)
				{
					temp.activeColliders[i].enabled = true;
				}

			}
		}
		

		if( temp.disableColliders != null && temp.disableColliders.Length > 0)
		{
			for (int i = 0; i < temp.disableColliders.Length; i++)
			{
				if (temp.disableColliders[i] != null)
				{
					temp.disableColliders[i].enabled = false;
				}
			}
		}

		if(temp.disableObjs != null && temp.disableObjs.Length > 0)
		{
			for(int i = 0; i < temp.disableObjs.Length; i++)
			{
				if(temp.disableObjs[i] != null)
				{
					temp.disableObjs[i].SetActive(false);
				}
			}
		}
	}

	IEnumerator GetItemWithUIAni()
	{
		Debug.Log("GetItemWithUIAni");
		Singleton<HeroChecker>.Instance.SetHeroRotAndMove(false, false, false);

		uiAni.gameObject.SetActive(true);

		// The Korean GetSuccessMsg gates the subtitle for every language, so if it is empty
		// nothing is shown even when a translation is filled in.
		if (!string.IsNullOrEmpty(GetSuccessMsg))
		{
			switch (Singleton<UserInfo>.Instance.GetSubLanguage())
			{
				case eLanguage.KOR:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Bottom, GetSuccessMsg);
					break;
				case eLanguage.ENG:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Bottom, GetEngSuccessMsg);
					break;
				case eLanguage.CHN:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Bottom, GetChnSuccessMsg);
					break;
				case eLanguage.JAP:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Bottom, GetJapSuccessMsg);
					break;
				default:
					Singleton_PrefabUI<UISubController>.instance.OpenWindow(SubType.sub_Bottom, GetSuccessMsg);
					break;
			}
		}

		yield return null;

		while (true)
		{
			if (uiAni.bIsPlaying == false)
				break;

			yield return null;
		}

		// Passes on any frame that has a touch present or on the frame the left mouse button goes
		// down; a finger still held down also counts.
		while (true)
		{
			if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
			{
				break;
			}

			yield return null;
		}

		uiAni.gameObject.SetActive(false);

		// The same story-set selection and ordered application as at the end of GetItem.
		if (Singleton<UserInfo>.Instance.GetSecondStoryFlag() == false)
		{
			temp = firstStoryObjs;
		}
		else
		{
			temp = secondStoryObjs;
		}

		if (temp.activeObjs != null && temp.activeObjs.Length > 0)
		{
			for (int i = 0; i < temp.activeObjs.Length; i++)
			{
				if (temp.activeObjs[i] != null)
				{
					temp.activeObjs[i].gameObject.SetActive(true);
				}

			}
		}

		if (temp.activeColliders != null && temp.activeColliders.Length > 0)
		{
			for (int i = 0; i < temp.activeColliders.Length; i++)
			{
				if (temp.activeColliders[i] != null)
				{
					temp.activeColliders[i].enabled = true;
				}

			}
		}


		if (temp.disableColliders != null && temp.disableColliders.Length > 0)
		{
			for (int i = 0; i < temp.disableColliders.Length; i++)
			{
				if (temp.disableColliders[i] != null)
				{
					temp.disableColliders[i].enabled = false;
				}
			}
		}

		if (temp.disableObjs != null && temp.disableObjs.Length > 0)
		{
			for (int i = 0; i < temp.disableObjs.Length; i++)
			{
				if (temp.disableObjs[i] != null)
				{
					temp.disableObjs[i].SetActive(false);
				}
			}
		}
	}
}
