/*
 * Launches a pooled arrow forward whenever it is enabled and plays a miss or hit sound, choosing
 * bow or gun clips from the manager's atkMode. A ground trigger stops the arrow, hides the hit
 * marker, plays the miss clip, and then deactivates the arrow so ShotArrow can reuse it. A
 * collision with an EventObj stops it, moves it to (0,0,12) and plays the hit clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowObj : MonoBehaviour
{
    [SerializeField]
    float speed;

    [SerializeField]
    Rigidbody thisRig;

    [SerializeField]
    AudioSource ao;

    [SerializeField]
    AudioClip bowMiss;

    [SerializeField]
    AudioClip bowAtk;

    [SerializeField]
    AudioClip gunMiss;
    
    [SerializeField]
    AudioClip gunAtk;

    /// <summary>
    /// Both coroutines share this field, and its clip length sets how long each waits.
    /// </summary>
    AudioClip temp;

    private void OnEnable()
    {
        thisRig.velocity = Vector3.zero;
        // A single forward push along local z, scaled by speed, applied after velocity is cleared
        // so each launch starts from rest.
        thisRig.AddRelativeForce(new Vector3(0,0,1) * speed, ForceMode.Acceleration);
    }

    public void OnTriggerEnter(Collider col)
    {
        if(col.tag == "GROUND")
        {
            thisRig.velocity = Vector3.zero;
            Singleton<ArrowManager>.Instance.SetHitVisible(false);
            StartCoroutine(missAudio());
        }
    }

    public void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "EventObj")
        {
           thisRig.velocity = Vector3.zero;
           this.transform.position = new Vector3(0,0,12);
           ContactPoint contact = col.contacts[0];
           Debug.Log(contact.point);
           StartCoroutine(atkAudio());
        }
    }
    
    IEnumerator missAudio()
    {
        if(Singleton<ArrowManager>.Instance.atkMode == AttackMode.bow)
        {
            temp = bowMiss;
        }
        else
        {
            temp = gunMiss;
        }
        ao.clip = temp;
        ao.Play();
        yield return new WaitForSeconds(temp.length);
        this.gameObject.SetActive(false);
    }

    IEnumerator atkAudio()
    {
        if(Singleton<ArrowManager>.Instance.atkMode == AttackMode.bow)
        {
            temp = bowAtk;
        }
        else
        {
            temp = gunAtk;
        }
        ao.clip = temp;
        ao.Play();
        // This coroutine never deactivates the arrow, so ShotArrow skips it until AllVisibleOff
        // runs.
        yield return new WaitForSeconds(temp.length);
    }
}
