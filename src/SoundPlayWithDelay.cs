using System.Collections;
using UnityEngine;

/// <summary>
/// Plays its clips one after another, delay seconds after its object is enabled (TweenAlphaCtrl
/// enables it with a memo page).
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPlayWithDelay : MonoBehaviour
{
    [SerializeField]
    private float delay;
    [SerializeField]
    private AudioClip[] clips;

    void OnEnable()
    {
        StartCoroutine(PlayClips());
    }

    IEnumerator PlayClips()
    {
        yield return new WaitForSeconds(delay);

        AudioSource source = GetComponent<AudioSource>();
        for (int i = 0; i < clips.Length; i++)
        {
            source.clip = clips[i];
            source.Play();
            while (source.isPlaying)
            {
                yield return null;
            }
        }
    }
}
