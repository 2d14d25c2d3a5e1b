using UnityEngine;

/// <summary>
/// Plays the game's sound effects on the AudioSource of its object.
/// </summary>
public class BGMManager : Singleton<BGMManager>
{
    private AudioSource audioSource;

    /// <summary>
    /// Plays the clip once.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip)
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }
        audioSource.clip = clip;
        audioSource.Play();
    }
}
