/*
 * When this object starts, saves one of two assigned chapter save data entries through UserInfo.
 * The first entry is used while the second-story flag is false, and the second entry once it is
 * true.
 */
using UnityEngine;

public class ChapterAutoSaveWithStoryCheck : MonoBehaviour {

    [SerializeField]
    private ChapterSaveData firstAutoSaveData;

    [SerializeField]
    private ChapterSaveData secondAutoSaveData;

    void Start()
    {
        if (!UserInfo.Instance.GetSecondStoryFlag())
            UserInfo.Instance.SaveChapterData(firstAutoSaveData);
        else
            UserInfo.Instance.SaveChapterData(secondAutoSaveData);
    }
}
