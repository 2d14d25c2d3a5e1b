/*
 * Turns the object each frame with LookAt so it lines up with the main camera's orientation,
 * captured on every enable; nothing turns while no camera is found.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public enum Billboard_type
    {
        none,
        up,
        down,
        left,
        right,
        forward,
        back
    }

    public Camera referenceCamera;
    public bool reverseFace;
    public Billboard_type axis = Billboard_type.forward;

    /// <summary>
    /// none and up both fall through to Vector3.up.
    /// </summary>
    public Vector3 GetAxis(Billboard_type refAxis)
    {
        switch (refAxis)
        {
            case Billboard_type.down:
                return Vector3.down;
            case Billboard_type.forward:
                return Vector3.forward;
            case Billboard_type.back:
                return Vector3.back;
            case Billboard_type.left:
                return Vector3.left;
            case Billboard_type.right:
                return Vector3.right;
        }

        return Vector3.up;
    }

    private void Awake()
    {
    }

    public void Play()
    {
        // Camera.main may be null; Update then does nothing until Play runs again.
        referenceCamera = Camera.main;
    }

    private void OnEnable()
    {
        Play();
    }

    private void Update()
    {
        if (referenceCamera != null)
        {
            // When Singleton<UserInfo>.Instance.bIsJoyStick is set, the object looks along the
            // camera's right, or left if reversed; otherwise along its up, or down. Either way the
            // up hint is the chosen axis turned by the camera rotation, so with the default
            // forward the object's top points where the camera looks.
            if (Singleton<UserInfo>.Instance.bIsJoyStick)
            {
                var targetPos = transform.position + referenceCamera.transform.rotation *
                    (reverseFace ? Vector3.left : Vector3.right);
                var targetOrientation = referenceCamera.transform.rotation * GetAxis(axis);
                transform.LookAt(targetPos, targetOrientation);
            }
            else
            {
                var targetPos = transform.position + referenceCamera.transform.rotation *
                    (reverseFace ? Vector3.down : Vector3.up);
                var targetOrientation = referenceCamera.transform.rotation * GetAxis(axis);
                transform.LookAt(targetPos, targetOrientation);
            }
        }
    }

    private System.Collections.IEnumerator updateBillboard()
    {
        while (true)
        {
            referenceCamera = Camera.main;
            var adjustVec = transform.position - referenceCamera.transform.position;
            adjustVec.Normalize();
            adjustVec *= 10;

            var targetPos = transform.position + referenceCamera.transform.rotation *
                (reverseFace ? Vector3.down : Vector3.up);
            var targetOrientation = referenceCamera.transform.rotation * GetAxis(axis);
            transform.LookAt(targetPos, targetOrientation);

            transform.position = transform.position + adjustVec;

            yield return new WaitForSeconds(0.2f);
        }
    }
}
