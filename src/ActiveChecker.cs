/*
 * Tracks whether every sound object in a serialized list has been marked as played and, once all
 * are, activates a designated object. Start clears every flag, PlaySound marks the entry whose
 * soundObj matches the given object and then rechecks the whole list, and DisableObject performs
 * only the recheck.
 */
using UnityEngine;

public class ActiveChecker : MonoBehaviour {

    [SerializeField]
    SoundPlayed[] activeCheckList;
    [SerializeField]
    GameObject checkEndedActiveObj;

	// Use this for initialization
	void Start () {
        // An unset or empty list is only logged, and no flags are reset.
        if (activeCheckList == null || activeCheckList.Length <= 0)
        {
            Debug.LogError("Active Check List is NULL or Count Zero");
            return;
        }

        for (int i = 0; i < activeCheckList.Length; i++)
        {
            activeCheckList[i].isPlayed = false;
        }
    }

    public void DisableObject()
    {
        if (activeCheckList == null || activeCheckList.Length <= 0)
        {
            Debug.LogError("Active Check List is NULL or Count Zero");
            return;
        }

        // Set as soon as any entry is still unplayed, so false means every entry has been played.
        bool bALLTrue = false;
        for (int i = 0; i < activeCheckList.Length; i++)
        {
            if (!activeCheckList[i].isPlayed)
            {
                bALLTrue = true;
                break;
            }
        }

        if (bALLTrue)
        {
            Debug.Log("Active Check ~ing");
        }
        else
        {
            Debug.Log("Active Check is Ended");
            // The finishing object is optional; when it is unassigned the end is only logged.
            if (checkEndedActiveObj != null)
                checkEndedActiveObj.SetActive(true);
            return;
        }
    }

    public void PlaySound(GameObject obj)
    {
        if (activeCheckList == null || activeCheckList.Length <= 0)
        {
            Debug.LogError("Active Check List is NULL or Count Zero");
            return;
        }

        // Only the first entry referencing the object is marked; an object not in the list changes
        // nothing, but the recheck still runs.
        for (int i = 0; i < activeCheckList.Length; i++)
        {
            if (activeCheckList[i].soundObj == obj)
            {
                activeCheckList[i].isPlayed = true;
                break;
            }
        }

        if (activeCheckList == null || activeCheckList.Length <= 0)
        {
            Debug.LogError("Active Check List is NULL or Count Zero");
            return;
        }

        bool bALLTrue = false;
        for (int i = 0; i < activeCheckList.Length; i++)
        {
            if (!activeCheckList[i].isPlayed)
            {
                bALLTrue = true;
                break;
            }
        }

        if (bALLTrue)
        {
            Debug.Log("Active Check ~ing");
        } else
        {
            Debug.Log("Active Check is Ended");
            if(checkEndedActiveObj != null)
                checkEndedActiveObj.SetActive(true);
            return;
        }
    }
}
