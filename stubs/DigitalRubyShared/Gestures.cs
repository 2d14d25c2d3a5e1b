// Small working replacement of Fingers - Touch Gestures (namespace DigitalRubyShared), written from the scripts'
// calls: FingersScript reads the engine's touches every frame and drives the tap, long press, scale and swipe
// recognizers added to it.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState
    {
        Possible,
        Began,
        Executing,
        Ended,
        Failed
    }

    public enum SwipeGestureRecognizerDirection
    {
        Any,
        Left,
        Right,
        Up,
        Down
    }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    public class FingersScript : MonoBehaviour
    {
        static FingersScript instance;
        readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();
        readonly List<Touch> touches = new List<Touch>();

        // Made on a new object, kept across scene loads, when none exists.
        public static FingersScript Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("FingersScript");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<FingersScript>();
                }
                return instance;
            }
        }

        public bool AddGesture(GestureRecognizer gesture)
        {
            if (gesture == null || gestures.Contains(gesture))
                return false;
            gestures.Add(gesture);
            return true;
        }

        public void RemoveGesture(GestureRecognizer gesture)
        {
            gestures.Remove(gesture);
        }

        /// <summary>
        /// This stub reads only the engine's touches, so the mouse drives no gesture. Fingers, by
        /// default, treats the mouse pointer as a finger.
        /// </summary>
        void Update()
        {
            touches.Clear();
            for (int i = 0; i < Input.touchCount; i++)
                touches.Add(Input.GetTouch(i));
            foreach (GestureRecognizer gesture in gestures.ToArray())
                gesture.Process(touches);
        }
    }

    public class GestureRecognizer
    {
        // How far (inches) a tap or long press may move.
        protected const float MoveLimitInches = 0.35f;

        protected bool tracking;
        protected Vector2 start;
        protected float startTime;
        protected Vector2 focus;

        public GestureRecognizerState State { get; private set; }
        public int MinimumNumberOfTouchesToTrack { get; set; } = 1;
        public int MaximumNumberOfTouchesToTrack { get; set; } = 1;
        public event GestureRecognizerStateUpdatedDelegate StateUpdated;

        // Where the touches are: their mean position.
        public float FocusY { get { return focus.y; } }

        protected bool Active { get { return State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing; } }

        internal void Process(List<Touch> touches)
        {
            if (touches.Count > 0)
            {
                Vector2 sum = Vector2.zero;
                foreach (Touch t in touches)
                    sum += t.position;
                focus = sum / touches.Count;
            }
            Step(touches);
        }

        protected virtual void Step(List<Touch> touches)
        {
        }

        protected void SetState(GestureRecognizerState state)
        {
            State = state;
            if (StateUpdated != null)
                StateUpdated(this);
        }

        protected void Begin()
        {
            tracking = true;
            start = focus;
            startTime = Time.time;
        }

        protected static bool Released(List<Touch> touches)
        {
            return touches.TrueForAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
        }

        protected bool TouchCountFits(List<Touch> touches)
        {
            return touches.Count >= MinimumNumberOfTouchesToTrack && touches.Count <= MaximumNumberOfTouchesToTrack;
        }

        protected float MovedInches()
        {
            return (focus - start).magnitude / Screen.dpi;
        }
    }

    // Began when a touch starts (with SendBeginState), Ended when it is lifted within half a second without moving.
    public class TapGestureRecognizer : GestureRecognizer
    {
        public bool SendBeginState { get; set; }

        protected override void Step(List<Touch> touches)
        {
            if (!tracking)
            {
                if (TouchCountFits(touches) && touches.Exists(t => t.phase == TouchPhase.Began))
                {
                    Begin();
                    if (SendBeginState)
                        SetState(GestureRecognizerState.Began);
                }
                return;
            }
            if (!TouchCountFits(touches) || MovedInches() > MoveLimitInches || Time.time - startTime > 0.5f)
            {
                tracking = false;
                SetState(GestureRecognizerState.Failed);
            }
            else if (Released(touches))
            {
                tracking = false;
                SetState(GestureRecognizerState.Ended);
            }
        }
    }

    // Began after MinimumDurationSeconds held in place, Executing each frame while held, Ended when lifted.
    public class LongPressGestureRecognizer : GestureRecognizer
    {
        public float MinimumDurationSeconds { get; set; } = 0.6f;

        protected override void Step(List<Touch> touches)
        {
            if (!tracking)
            {
                if (TouchCountFits(touches) && touches.Exists(t => t.phase == TouchPhase.Began))
                    Begin();
                return;
            }
            if (!TouchCountFits(touches) || Released(touches) || (!Active && MovedInches() > MoveLimitInches))
            {
                tracking = false;
                SetState(Active ? GestureRecognizerState.Ended : GestureRecognizerState.Failed);
            }
            else if (Active)
                SetState(GestureRecognizerState.Executing);
            else if (Time.time - startTime >= MinimumDurationSeconds)
                SetState(GestureRecognizerState.Began);
        }
    }

    // Two touches: ScaleMultiplier is their distance now over their distance at the start.
    public class ScaleGestureRecognizer : GestureRecognizer
    {
        float startDistance;

        public ScaleGestureRecognizer()
        {
            MinimumNumberOfTouchesToTrack = MaximumNumberOfTouchesToTrack = 2;
        }

        /// <summary>
        /// Here the ratio is taken against the distance when tracking began. In Fingers,
        /// ScaleMultiplier is the change since the previous update, so a scale multiplied by it
        /// every frame grows far faster with this stub.
        /// </summary>
        public float ScaleMultiplier { get; private set; } = 1f;

        /// <summary>
        /// This stub sets Executing directly and never sends Began for a pinch, unlike Fingers,
        /// whose scale recognizer reports Began before Executing.
        /// </summary>
        protected override void Step(List<Touch> touches)
        {
            if (!tracking)
            {
                if (TouchCountFits(touches) && !touches.Exists(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
                {
                    tracking = true;
                    startDistance = Vector2.Distance(touches[0].position, touches[1].position);
                    ScaleMultiplier = 1f;
                }
                return;
            }
            if (!TouchCountFits(touches))
            {
                tracking = false;
                if (Active)
                    SetState(GestureRecognizerState.Ended);
                return;
            }
            if (startDistance > 0f)
                ScaleMultiplier = Vector2.Distance(touches[0].position, touches[1].position) / startDistance;
            if (touches.Exists(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
            {
                tracking = false;
                if (Active)
                    SetState(GestureRecognizerState.Ended);
            }
            else if (touches.Exists(t => t.phase == TouchPhase.Moved))
                SetState(GestureRecognizerState.Executing);
        }
    }

    // Ended when the touches are lifted after moving at least MinimumDistanceUnits inches in Direction; a move is in a
    // direction when it is DirectionThreshold times longer along that axis than across it.
    public class SwipeGestureRecognizer : GestureRecognizer
    {
        public SwipeGestureRecognizerDirection Direction { get; set; }
        public float DirectionThreshold { get; set; } = 1.5f;
        public float MinimumDistanceUnits { get; set; } = 1f;

        protected override void Step(List<Touch> touches)
        {
            if (!tracking)
            {
                if (TouchCountFits(touches) && touches.Exists(t => t.phase == TouchPhase.Began))
                    Begin();
                return;
            }
            if (!TouchCountFits(touches))
            {
                tracking = false;
                SetState(GestureRecognizerState.Failed);
            }
            else if (Released(touches))
            {
                tracking = false;
                SetState(MovedInches() >= MinimumDistanceUnits && InDirection(focus - start) ? GestureRecognizerState.Ended : GestureRecognizerState.Failed);
            }
        }

        bool InDirection(Vector2 move)
        {
            float x = Mathf.Abs(move.x), y = Mathf.Abs(move.y);
            switch (Direction)
            {
                case SwipeGestureRecognizerDirection.Left: return move.x < 0f && x >= y * DirectionThreshold;
                case SwipeGestureRecognizerDirection.Right: return move.x > 0f && x >= y * DirectionThreshold;
                case SwipeGestureRecognizerDirection.Up: return move.y > 0f && y >= x * DirectionThreshold;
                case SwipeGestureRecognizerDirection.Down: return move.y < 0f && y >= x * DirectionThreshold;
                default: return Mathf.Max(x, y) >= Mathf.Min(x, y) * DirectionThreshold;
            }
        }
    }

    // Held as a field by the hero; it recognizes nothing.
    public class PanGestureRecognizer : GestureRecognizer
    {
    }
}
