/*
 * When this object starts, stamps the assigned chapter save data with the current second-story
 * flag and saves it through UserInfo.
 */
using UnityEngine;

public class ChapterAutoSaveWithUserInfo : MonoBehaviour {

    [SerializeField]
    private ChapterSaveData autoSaveData;

    void Start()
    {        
        // The flag is written into the serialized data object itself, so the saved entry records
        // which story is running.
        autoSaveData.bIsSecondStory = UserInfo.Instance.GetSecondStoryFlag(); 
        UserInfo.Instance.SaveChapterData(autoSaveData);
    }
}
