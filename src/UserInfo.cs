using LitJson;
using UnityEngine;

/// <summary>
/// The user's settings, story progress and items. It stays across scene loads; what it saves goes
/// to PlayerPrefs and is read back when it starts.
/// </summary>
public class UserInfo : Singleton<UserInfo>
{
    const string UserDataKey = "UserData";
    const string ChapterDataKey = "ChapterSaveData";

    // Input mode: the on-screen joysticks instead of the gyroscope and drags.
    public bool bIsJoyStick;

    UserData userData;
    ChapterSaveData chapterData;

    public UserData UserData { get { return userData; } }

    public string NextChapterObjName { get { return chapterData.NextChapterObjName; } }

    public bool bisBlindMode
    {
        get { return userData.bisBlindMode; }
        set
        {
            userData.bisBlindMode = value;
            SaveUserData();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        userData = Load<UserData>(UserDataKey);
        chapterData = Load<ChapterSaveData>(ChapterDataKey);
    }

    static T Load<T>(string key) where T : new()
    {
        string json = PlayerPrefs.GetString(key, "");
        return json == "" ? new T() : JsonMapper.ToObject<T>(json);
    }

    static void Save(string key, object data)
    {
        PlayerPrefs.SetString(key, JsonMapper.ToJson(data));
        PlayerPrefs.Save();
    }

    public void SaveUserData()
    {
        Save(UserDataKey, userData);
    }

    public void SaveChapterData(ChapterSaveData data)
    {
        chapterData = data;
        Save(ChapterDataKey, data);
    }

    // The story branch of the last saved chapter.
    public bool GetSecondStoryFlag()
    {
        return chapterData.bIsSecondStory;
    }

    public void AddItem(string itemName)
    {
        userData.listItem.Add(itemName);
        SaveUserData();
    }

    public eLanguage GetSubLanguage()
    {
        return GetLanguage();
    }

    public eLanguage GetAudioLanguage()
    {
        return GetLanguage();
    }

    // Texts and voices follow the language setting Utility.Game keeps ("3", Korean, by default);
    // Taiwan uses the Chinese ones.
    static eLanguage GetLanguage()
    {
        switch (Utility.Game.GetLanguageNum())
        {
            case "0":
                return eLanguage.ENG;
            case "1":
            case "2":
                return eLanguage.CHN;
            case "4":
                return eLanguage.JAP;
        }
        return eLanguage.KOR;
    }
}
