// Small working replacement of the SuperBlur camera effect (namespace SuperBlur), written from the scripts' calls:
// a component holding the blur settings the scripts set; nothing is drawn.
using UnityEngine;

namespace SuperBlur
{
    public class SuperBlur : MonoBehaviour
    {
        // Blur amount, 0 (none) to 1 (full).
        public float interpolation = 1f;
        public int downsample = 1;
    }
}
