/*
 * Starts the fade-out clip sequence when a Hero-tagged collider enters, and optionally stops it on
 * exit.
 */
using UnityEngine;

public class GooSoundTriggerOnceFadeOut : GooSoundFadaOut
{
    [SerializeField]
    private bool bIsTriggerExitStop;

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Hero" || col.tag.ToLower() == "hero")
        {
            if (!bIsPlaying)
                PlayVRSound();
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "Hero" || col.tag.ToLower() == "hero")
        {
            // StopSound also ends the pending fade and applies the end objects.
            if (bIsTriggerExitStop)
            {
                StopSound();
            }
        }
    }
}
