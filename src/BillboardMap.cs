using UnityEngine;

public class BillboardMap : MonoBehaviour
{
    public Camera cameraToLookAt;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // Faces the camera's position. Nothing happens while cameraToLookAt is unset.
        if (cameraToLookAt != null)
        {
            transform.LookAt(cameraToLookAt.transform.position);
        }
    }
}
