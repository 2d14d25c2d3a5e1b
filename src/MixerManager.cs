using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The sound mixer's master volume (a plain value here) and the fade-out before a scene change.
/// </summary>
public class MixerManager : Singleton<MixerManager>
{
    [SerializeField]
    float fadeTime = 1f;

    public float masterVolume = 1f;

    public void CloseSceneFadeOutMixerWithSceneChange(string sceneName)
    {
        StartCoroutine(FadeOutAndLoad(sceneName));
    }

    IEnumerator FadeOutAndLoad(string sceneName)
    {
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            masterVolume = 1f - t / fadeTime;
            yield return null;
        }
        masterVolume = 0f;
        SceneManager.LoadScene(sceneName);
    }
}
