using System;

/// <summary>
/// A chapter's auto-save entry, filled in the scene and saved by ChapterAutoSave*.
/// </summary>
[Serializable]
public class ChapterSaveData
{
    // The story stage the game goes on from (UserInfo.NextChapterObjName).
    public string NextChapterObjName = "";
    public bool bIsSecondStory;
}
