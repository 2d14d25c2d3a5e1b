// Small working replacement of Resonance Audio's ResonanceAudioSource (global namespace), written from the scripts'
// calls: the spatial source is the AudioSource on its object, which it requires.
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ResonanceAudioSource : MonoBehaviour
{
    public AudioSource audioSource { get { return GetComponent<AudioSource>(); } }
}
