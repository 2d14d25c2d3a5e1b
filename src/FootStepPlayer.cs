/*
 * Plays footstep clips that dbManager picks from the collider and point under the character, found
 * by a downward raycast each frame. In TRAVELED_DISTANCE mode Update adds the distance moved while
 * grounded and plays a step every distanceBetweenSteps. Other callers can use TryPlayFootstep,
 * which also plays only while grounded. Init runs from Awake and again from Start, and bIsInit
 * makes the second call return at once.
 */
using UnityEngine;

public class FootStepPlayer : MonoBehaviour
{
    [SerializeField] public float distanceBetweenSteps = 1.8f;
    [SerializeField] private bool debugMode = true;
    [SerializeField] private float groundCheckHeight = 0.5f;
    [SerializeField] private float groundCheckRadius = 0.5f;
    [SerializeField] private float groundCheckDistance = 0.3f;

    private bool bIsInit;
    [SerializeField] private FootDBManager dbManager;
    [SerializeField] private Footsteps.TriggeredBy triggerBy;

    [SerializeField] private Footsteps.ControllerType controllerType;

    [SerializeField] private Rigidbody characterRigibody;
    [SerializeField] private CharacterController characterController;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] [Range(0f, 1f)] private float minVol;
    [SerializeField] [Range(0f, 1f)] private float maxVol;
    [SerializeField] private LayerMask groundMask;
    private Transform thisTransform;

    private RaycastHit currentGroundInfo;
    public bool IsGrounded;
    public bool bIsMoveing;
    private string thisObjName;

    private float stepCycleProgress;
    private float lastPlayTime;
    private bool previouslyGrounded;

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        if (bIsInit)
        {
            return;
        }

        bIsInit = true;
        thisObjName = gameObject.name;

        if (groundMask.value == 0)
        {
            // A mask of 1 covers only layer 0, used when none is set in the inspector.
            groundMask = 1;
        }

        thisTransform = transform;
        var cError = string.Empty;

        if (!audioSource)
        {
            cError = "No audio source assigned in the inspector, footsteps cannot be played";
        }
        else if (triggerBy == Footsteps.TriggeredBy.TRAVELED_DISTANCE)
        {
            if (!characterRigibody && !characterController)
            {
                cError =
                    "Please assign a Rigidbody or CharacterController component in the inspector, footsteps cannot be played";
            }
        }

        // Only whether a message was set matters: a missing audio source, or distance mode with
        // neither body, disables the component so Update never runs.
        if (cError != string.Empty)
        {
            enabled = false;
        }
    }

    private void Update()
    {
        CheckGround();

        if (triggerBy == Footsteps.TriggeredBy.TRAVELED_DISTANCE)
        {
            // A CharacterController takes priority over the Rigidbody when both are assigned.
            var speed = (characterController
                ? characterController.velocity
                : characterRigibody.velocity).magnitude;

            if (IsGrounded)
            {
                AdvanceStepCycle(speed * Time.deltaTime);
            }
        }
    }

    public void TryPlayFootstep()
    {
        if (IsGrounded)
        {
            PlayFootStep();
        }
    }

    private void PlayLandSound()
    {
        if (audioSource.isPlaying)
        {
            return;
        }

        audioSource.clip = dbManager.GetFootStep(currentGroundInfo.collider, currentGroundInfo.point);
        audioSource.Play();
    }

    private void AdvanceStepCycle(float increment)
    {
        stepCycleProgress += increment;
        // Progress resets to 0 rather than subtracting, so overshoot is dropped: at 1.8 per step,
        // 1.75 plus 0.1 plays a step and starts again from 0. Moving at 3.6 m/s steps about every
        // 0.5 s.
        if (stepCycleProgress > distanceBetweenSteps)
        {
            stepCycleProgress = 0;
            PlayFootStep();
        }
    }

    private void PlayFootStep()
    {
        // Volume is random between minVol and maxVol; if dbManager returns no clip, nothing plays
        // and the volume is left alone.
        var vol = Random.Range(minVol, maxVol);
        var newFootSteps = dbManager.GetFootStep(currentGroundInfo.collider, currentGroundInfo.point);

        if (newFootSteps)
        {
            audioSource.clip = newFootSteps;
            audioSource.volume = vol;
            audioSource.Play();
        }
    }

    private void OnDrawGizmos()
    {
        if (debugMode)
        {
            // The cyan ray covers the same span as the raycast in CheckGround.
            Gizmos.DrawWireSphere(transform.position + Vector3.up * groundCheckHeight, groundCheckRadius);
            Gizmos.color = Color.cyan;
            Gizmos.DrawRay(transform.position + Vector3.up * groundCheckHeight,
                Vector3.down * (groundCheckHeight + groundCheckDistance));
        }
    }

    private void CheckGround()
    {
        previouslyGrounded = IsGrounded;

        // The ray starts groundCheckHeight above the pivot and runs down to groundCheckDistance
        // below it. With the defaults it covers 0.5 above to 0.3 below the pivot. A miss leaves
        // currentGroundInfo with no collider.
        var ray2 = new Ray(thisTransform.position + Vector3.up * groundCheckHeight, Vector3.down);
        // The hit also fills currentGroundInfo, which PlayFootStep hands to dbManager.
        if (Physics.Raycast(ray2, out currentGroundInfo, groundCheckHeight + groundCheckDistance, groundMask))
        {
            IsGrounded = true;
        }
        else
        {
            IsGrounded = false;
        }
    }
}
