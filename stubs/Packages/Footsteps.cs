// Small working replacement of the Footsteps asset (namespace Footsteps), written from the scripts' calls: the
// component the hero carries and the two setting enums its step player uses.
using UnityEngine;

namespace Footsteps
{
    public class CharacterFootsteps : MonoBehaviour
    {
    }

    public enum TriggeredBy
    {
        COLLISION_DETECTION,
        TRAVELED_DISTANCE
    }

    public enum ControllerType
    {
        RIGIDBODY,
        CHARACTER_CONTROLLER
    }
}
