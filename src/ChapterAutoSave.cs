/*
 * Saves the assigned chapter save data through UserInfo once, when this object starts.
 */
using UnityEngine;

public class ChapterAutoSave : MonoBehaviour {

    [SerializeField]
    private ChapterSaveData autoSaveData;

    void Start()
    {
        UserInfo.Instance.SaveChapterData(autoSaveData);
    }
}
