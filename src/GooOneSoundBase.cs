/*
 * Wraps one clip on a ResonanceAudioSource, configures the underlying AudioSource for full 3D
 * spatial playback, and registers itself with GooSoundManager so it can be played, stopped or
 * destroyed in bulk.
 */
using UnityEngine;

[RequireComponent(typeof(ResonanceAudioSource))]
public class GooOneSoundBase : MonoBehaviour
{
    private bool bisInit;
    private bool bisPlaying;
    public bool bIsPlaying
    {
        get
        {
            return bisPlaying;
        }
        set
        {
            bisPlaying = value;
        }
    }

    private ResonanceAudioSource vrAudio;
    public ResonanceAudioSource VRAudio
    {
        get
        {
            return vrAudio;
        }
    }
    [SerializeField]
    private AudioClip thisAudio;
    public AudioClip ThisAudio
    {
        get
        {
            return thisAudio;
        }
    }

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        if (bisInit)
            return;
        bisInit = true;

        vrAudio = GetComponent<ResonanceAudioSource>();
        AudioSource audioSrc = null;

        // Uses the wrapper's audioSource when set, otherwise the AudioSource on this GameObject.
        if (vrAudio.audioSource == null)
        {
            audioSrc = GetComponent<AudioSource>();
        }
        else
        {
            audioSrc = vrAudio.audioSource;
        }

        audioSrc.playOnAwake = false;
        audioSrc.spatialize = true;
        audioSrc.spatializePostEffects = true;
        // Doppler Effect 강도 0
        audioSrc.dopplerLevel = 0f;
        audioSrc.spatialBlend = 1f;

        Singleton<GooSoundManager>.Instance.AddOneSound(this);
    }

    public virtual void PlayVRSound()
    {
        if (thisAudio == null)
            return;

        // bIsPlaying is not cleared when the clip ends by itself, so after one play PlayVRSound
        // does nothing until StopVRSound or the public setter resets it.
        if (bIsPlaying || vrAudio.audioSource.isPlaying)
            return;

        bIsPlaying = true;
        vrAudio.audioSource.clip = thisAudio;
        vrAudio.audioSource.Play();
    }

    public virtual void StopVRSound()
    {
        bIsPlaying = false;
        vrAudio.audioSource.Stop();
    }

    /// <summary>
    /// The manager destroys this component's GameObject whether or not it was registered.
    /// </summary>
    public void RemoveSound()
    {
        Singleton<GooSoundManager>.Instance.RemoveOneSound(this);
    }
}
