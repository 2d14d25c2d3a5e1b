using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene flow: loads the scene a gate names, or the next of a pending list of scenes. It stays
/// across scene loads so the list goes on from one scene to the next.
/// </summary>
public class MainManager : Singleton<MainManager>
{
    public List<string> listSceneName = new List<string>();

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    // Called only to make the manager exist.
    public void Dummy()
    {
    }

    // Scenes load whole (LoadMode.Single), so nothing of the scene before is left to clear; the
    // pending list is kept for the gates of this scene.
    public void ClearScene()
    {
    }

    public void SetListSceneName(List<string> list)
    {
        listSceneName = new List<string>(list);
    }

    public void SceneLoadWithList(LoadMode loadMode)
    {
        string sceneName = listSceneName[0];
        listSceneName.RemoveAt(0);
        SceneManager.LoadScene(sceneName);
    }

    // A return-to scene becomes the pending list, so the next gate leads back there.
    public void SceneLoad(string sceneName, string returnToSceneName, LoadMode loadMode)
    {
        if (!string.IsNullOrEmpty(returnToSceneName))
        {
            listSceneName = new List<string> { returnToSceneName };
        }
        SceneManager.LoadScene(sceneName);
    }
}
