// Plain stand-in for the Unity engine (Input: touches, keys, mouse with Unity's touch simulation, gyroscope, compass),
// fed by the host between frames; written from Unity's documented behaviour; Unity does not run here.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        I = 105,
        DownArrow = 274
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
        public Vector3 rotationRateUnbiased { get; internal set; }
    }

    public class Compass
    {
        public bool enabled { get; set; }
    }

    public static partial class Input
    {
        // What the host set (finger id to position), released fingers, and keys pressed for the next frame.
        static readonly Dictionary<int, Vector2> hostTouches = new Dictionary<int, Vector2>();
        static readonly HashSet<int> released = new HashSet<int>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly List<Touch> current = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Vector3 hostMouse;
        static bool buttonHeld, buttonDown;

        public static int touchCount { get { return current.Count; } }
        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Compass compass { get; private set; } = new Compass();
        public static bool compensateSensors { get; set; }

        public static Touch GetTouch(int index)
        {
            return current[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && buttonDown;
        }

        // Touches: new ones begin, moved ones move, the rest stay; a released one ends for one frame, then goes.
        internal static void BeginFrame()
        {
            current.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < current.Count; i++)
            {
                Touch t = current[i];
                Vector2 now = hostTouches[t.fingerId];
                t.deltaPosition = now - t.position;
                t.position = now;
                t.phase = released.Remove(t.fingerId) ? TouchPhase.Ended : t.deltaPosition != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
                if (t.phase == TouchPhase.Ended)
                    hostTouches.Remove(t.fingerId);
                current[i] = t;
            }
            foreach (KeyValuePair<int, Vector2> entry in hostTouches)
            {
                if (!current.Exists(t => t.fingerId == entry.Key))
                    current.Add(new Touch { fingerId = entry.Key, position = entry.Value, phase = TouchPhase.Began });
            }
            keysDown.UnionWith(pressed);
            pressed.Clear();
            // Mouse simulation: the first touch is the mouse, its button held until the touch ends.
            bool held = current.Count > 0 && current[0].phase != TouchPhase.Ended;
            if (current.Count > 0)
                hostMouse = current[0].position;
            mousePosition = hostMouse;
            buttonDown = held && !buttonHeld;
            buttonHeld = held;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonDown = false;
        }

        internal static void ResetState()
        {
            hostTouches.Clear();
            released.Clear();
            pressed.Clear();
            current.Clear();
            keysDown.Clear();
            hostMouse = mousePosition = Vector3.zero;
            buttonHeld = buttonDown = compensateSensors = false;
            gyro = new Gyroscope();
            compass = new Compass();
        }

        internal static void SetTouch(int fingerId, Vector2 position)
        {
            hostTouches[fingerId] = position;
        }

        // A finger that has not begun yet still begins in the next frame and ends in the one after.
        internal static void ReleaseTouch(int fingerId)
        {
            if (hostTouches.ContainsKey(fingerId))
                released.Add(fingerId);
        }

        internal static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }
    }

    public static partial class Host
    {
        /// <summary>Puts a finger on the screen or moves it; the next frame reports it as Began, Moved or
        /// Stationary.</summary>
        public static void SetTouch(int fingerId, Vector2 position)
        {
            Input.SetTouch(fingerId, position);
        }

        /// <summary>Lifts a finger: Ended in the next frame, gone after it.</summary>
        public static void ReleaseTouch(int fingerId)
        {
            Input.ReleaseTouch(fingerId);
        }

        /// <summary>Presses a key: GetKeyDown is true in the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        public static void SetGyro(Quaternion attitude, Vector3 rotationRateUnbiased)
        {
            Input.gyro.attitude = attitude;
            Input.gyro.rotationRateUnbiased = rotationRateUnbiased;
        }
    }
}
