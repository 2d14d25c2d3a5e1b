using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the master volume out before a scene change. It goes with the scene it closes, and the
/// next scene starts at full volume.
/// </summary>
public class MixerManager : Singleton<MixerManager>
{
    [SerializeField]
    float fadeTime = 1f;

    public void CloseSceneFadeOutMixerWithSceneChange(string sceneName)
    {
        StartCoroutine(FadeOutAndLoad(sceneName));
    }

    IEnumerator FadeOutAndLoad(string sceneName)
    {
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            AudioListener.volume = 1f - t / fadeTime;
            yield return null;
        }
        AudioListener.volume = 0f;
        SceneManager.LoadScene(sceneName);
    }

    void OnDestroy()
    {
        AudioListener.volume = 1f;
    }
}
