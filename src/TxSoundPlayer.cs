/*
 * Plays an audio clip on the AudioSource attached to the Resonance Audio object, then shows each
 * listed text in turn through TxMeshRotationRemove. Each entry waits its delay, shows its text for
 * fadeTime, then triggers rotation removal and waits another 0.5 s. An entry with delay 1 and
 * fadeTime 2 therefore takes 3.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TxSoundPlayer : MonoBehaviour {

    public AudioClip audioClip;
    public float fontSize;

    [SerializeField]
    private ResonanceAudioSource vrAudio;

    private AudioSource audioSource;
    public List<TxSoundObjectWithDelay> txObject;

    IEnumerator Start()
    {
        // Without the Resonance source, neither the audio nor the texts run.
        if(vrAudio == null)
        {
            yield break;
        }

        audioSource = vrAudio.gameObject.GetComponent<AudioSource>();
        audioSource.clip = audioClip;
        audioSource.Play();

        // The count is checked only after an entry has played, so txObject must hold at least one
        // entry.
        int idx = 0;
        while (true)
        {
            if (txObject[idx].delay > 0)
            {
                yield return YieldInstructionCache.WaitForSeconds(txObject[idx].delay);
            }

            // The text is placed at the sound object's transform with this player's font size, and
            // its fade uses the entry's fadeTime.
            TxMeshRotationRemove.Instance.SetActiveTextWithAlphaFollow(txObject[idx].obj.transform, txObject[idx].obj.text, fontSize, txObject[idx].fadeTime);
            yield return YieldInstructionCache.WaitForSeconds(txObject[idx].fadeTime);
            TxMeshRotationRemove.Instance.SetRotationRemove(0.5f);
            yield return YieldInstructionCache.WaitForSeconds(0.5f) ;
            idx++;
        
            if(idx >= txObject.Count)
            {
                break;
            }
            
        }
        
        yield return null;

    }
}
