/*
 * Plays randomly chosen spoken hints from one positioned audio source while a given object stays
 * active and blind mode is on. SetPlayVoice moves this singleton onto that object and restarts a
 * coroutine that loops: wait, play one clip in the current audio language, wait for the clip to
 * end, and repeat. StopPlayVoce ends the loop. Init lazily reuses or adds the AudioSource and
 * ResonanceAudioSource that it plays through.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FakeHelpVoice : Singleton<FakeHelpVoice> {

    /// <summary>
    /// Lets Init run its setup once, even though both Awake and Start call it.
    /// </summary>
    private bool bIsInit = false;
    private ResonanceAudioSource vrAudioSource;
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip[] voices;
    [SerializeField]
    private AudioClip[] engVoices;
    [SerializeField]
    private AudioClip[] chnVoices;
    [SerializeField]
    private AudioClip[] japVoices;
    [SerializeField]
    private float firstDelay;
    /// <summary>
    /// Stays false until the first clip of a run has played, so the opening wait uses firstDelay
    /// and every later wait uses anyDelay.
    /// </summary>
    private bool bIsFirst;
    [SerializeField]
    private float anyDelay;
    /// <summary>
    /// SetPlayVoice sets this and only StopPlayVoce clears it, so it stays true after the coroutine
    /// exits because the object went inactive.
    /// </summary>
    private bool bIsPlaying;

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    private void Start()
    {
        Init();
    }

    public override void Init()
    {
        if(bIsInit)
        {
            return;
        }

        bIsInit = true;

        if (gameObject.GetComponent<AudioSource>() != null)
        {
            audioSource = gameObject.GetComponent<AudioSource>();
        }
        else
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        if (gameObject.GetComponent<ResonanceAudioSource>() != null)
        {
            vrAudioSource = gameObject.GetComponent<ResonanceAudioSource>();
        }
        else
        {
            vrAudioSource = gameObject.AddComponent<ResonanceAudioSource>();
        }
    }

    public void SetPlayVoice(GameObject go)
    {
        Debug.Log("###Fake###");
        transform.position = go.transform.position;

        bIsFirst = false;
        bIsPlaying = true;
        // Stopping first keeps a single voice loop running, so a new call does not overlap the
        // loop for the previous object.
        StopAllCoroutines();
        StartCoroutine(CoSetPlayVoice(go));
    }

    public bool GetPlaying()
    {
        return bIsPlaying;
    }

    private IEnumerator CoSetPlayVoice(GameObject go)
    {
        // This condition is checked only between iterations, so the delay or clip already under
        // way finishes before the loop exits.
        while(go.activeInHierarchy)
        {
            if(Singleton<UserInfo>.Instance.bisBlindMode && go.activeInHierarchy)
            {
                if(bIsFirst == true) 
                {
                    yield return new WaitForSeconds(anyDelay);
                    audioSource.clip = GetAudioClipWithLanguage(); 
                    audioSource.Play();
                    Debug.LogError("###Fake### " + go.name + " / " + go.activeSelf);
                    yield return new WaitForSeconds(audioSource.clip.length);

                }
                else
                {
                    Debug.Log("FirstLogic Play() " + go.name + " / " + go.activeSelf);
                    yield return new WaitForSeconds(firstDelay);
                    audioSource.clip = GetAudioClipWithLanguage();
                    audioSource.Play();
                    Debug.LogWarning(audioSource.clip.length);
                    yield return new WaitForSeconds(audioSource.clip.length);
                    bIsFirst = true;
                }
            }
            else
            {
                // Outside blind mode the loop silences the audio and idles one frame at a time,
                // then resumes playing once the mode is switched back on.
                audioSource.Stop();
                yield return null;
            }
        }
    }

    /// <summary>
    /// Picks a random clip from the array for the current audio language. Integer Random.Range
    /// excludes its upper bound, so three clips give index 0, 1 or 2. Any language without its own
    /// branch falls back to the voices array used for KOR.
    /// </summary>
    private AudioClip GetAudioClipWithLanguage()
    {
        if(Singleton<UserInfo>.instance.GetAudioLanguage() == eLanguage.KOR)
        {
            return voices[Random.Range(0, voices.Length)];
        }
        else if(Singleton<UserInfo>.instance.GetAudioLanguage() == eLanguage.ENG)
        {
            return engVoices[Random.Range(0, engVoices.Length)];
        }
        else if(Singleton<UserInfo>.instance.GetAudioLanguage() == eLanguage.CHN)
        {
            return chnVoices[Random.Range(0, chnVoices.Length)];
        }
        else if(Singleton<UserInfo>.instance.GetAudioLanguage() == eLanguage.JAP)
        {
            return japVoices[Random.Range(0, japVoices.Length)];
        }
        return voices[Random.Range(0, voices.Length)];
    }
    
    public void StopPlayVoce()
    {
        bIsPlaying = false;
        StopAllCoroutines();
        audioSource.Stop();
    }
}
