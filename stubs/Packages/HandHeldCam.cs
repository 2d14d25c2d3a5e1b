// Small working replacement of Unity's Standard Assets camera rig (UnityStandardAssets.Cameras.HandHeldCam), written
// from the scripts' calls: the scripts only hold a reference to it.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class HandHeldCam : MonoBehaviour
    {
    }
}
