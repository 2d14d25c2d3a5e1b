/*
 * Plays the assigned clips once each, in list order, after the first touch or Space key press,
 * using the VideoPlayer on the same GameObject. Init runs from both Awake and Start, but the
 * bIsInit flag lets only the first call do the work, which copies the serialized play-on-awake
 * flag to the player. bIsPlaying is set once and never cleared, so later input does not restart
 * the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class VideoPlayerController : MonoBehaviour
{
    private bool bIsInit = false;
    [SerializeField]
    private bool bIsPlayOnAwake;

    private VideoPlayer videoPlayer;
    private bool bIsPlaying = false;

    public List<VideoClip> clips;

    [SerializeField]
    private GameObject[] StartActiveObjes;
    [SerializeField]
    private GameObject[] StartDisableObjs;

    [SerializeField]
    private GameObject[] EndedActiveObjs;
    [SerializeField]
    private GameObject[] EndedDisableObjs;

    // Use this for initialization
    void Awake ()
    {
        Init();
    }

    void Start()
    {
        Init();
    }

	private void Init()
    {
        if(bIsInit == true) {
            return;
        }
        bIsInit = true;
        this.bIsPlaying = false;

        this.videoPlayer = this.gameObject.GetComponent<VideoPlayer>();
        this.videoPlayer.playOnAwake = bIsPlayOnAwake;
    }

	// Update is called once per frame
	void Update ()
    {
        if (Input.touchCount >= 1 || Input.GetKeyDown(KeyCode.Space))
        {
            if (bIsPlaying == false)
            {
                bIsPlaying = true;
                StartCoroutine(PlayVideos());
            }
        }
	}

    IEnumerator PlayVideos()
    {
        int idx = 0;

        while (true)
        {
            this.videoPlayer.clip = clips[idx];
            this.videoPlayer.Play();

            // Waits for the clip's length, converted from double seconds to float, before moving
            // to the next clip, rather than waiting for the player to report the end.
            yield return YieldInstructionCache.WaitForSeconds((float)clips[idx].length);
            idx++;

            if (idx >= clips.Count)
            {
                break;
            }
        }
        yield return null;
    }
}
