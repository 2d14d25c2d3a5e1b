/*
 * Replays a voice clip on the object's AudioSource, first after firstDelay and then after a random
 * pause between anyMinDelay and anyMaxDelay, waiting out each clip's length before the next delay.
 * A collider tagged Hero or hero deactivates the object, which ends the loop.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ResonanceAudioSource))]
public class EnableRoyceVoiceWithTrigger : MonoBehaviour {
    ResonanceAudioSource vrAudio;
    AudioSource norAudio;

	[SerializeField]
    private AudioClip defaultClip;

    [Header("Random Audios")]
    [SerializeField]
    private AudioClip[]     randomClip;
    [SerializeField]
    private bool            bIsRandomSound = false;

    bool bIsTrigger = false;
    [Header("First Play Delay")]
    [SerializeField]
    private float           firstDelay = 3f;
    [Header("Not First Random Delay")]
    [SerializeField]
    private float           anyMinDelay = 3f;
    [SerializeField]
    private float           anyMaxDelay = 4f;


    /// <summary>
    /// Both audio components are required; if either is missing, nothing ever plays.
    /// </summary>
    IEnumerator Start() {
        vrAudio = this.GetComponent<ResonanceAudioSource>();
        norAudio = this.GetComponent<AudioSource>();
        if (vrAudio == null || norAudio == null)
            yield break;

        yield return new WaitForSeconds(firstDelay);
        PlaySound();
        yield return new WaitForSeconds(norAudio.clip.length);

        while (this.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(Random.Range(anyMinDelay, anyMaxDelay));
            PlaySound();
            yield return new WaitForSeconds(norAudio.clip.length);
        }
    }

	void OnTriggerEnter(Collider col)
	{
		if (col.tag.Equals("Hero") || col.tag.Equals("hero"))
		{
            bIsTrigger = true;
            this.gameObject.SetActive(false);
		}
	}

    void PlaySound()
    {
        if (!bIsRandomSound) {
            norAudio.clip = defaultClip;
        } else
        {
            // The integer Random.Range excludes its upper bound, so 3 clips give indexes 0 to 2.
            norAudio.clip = randomClip[Random.Range(0, randomClip.Length)];
        }
        norAudio.Play();
    }
}
