/*
 * Drives a pick-up-and-throw interaction for an object in selected chapters. Start enables it only
 * when UserInfo.NextChapterObjName matches a configured scene name: it then registers the object
 * with EventMgr and adds swipe and pinch recognizers. Otherwise it puts the object on layer 1 with
 * no tag, which every handler treats as inactive. The tag holds the state: a pinched "ZoomHandObj"
 * is parented to the camera and becomes "SwipeObj", and a swipe then throws or places it toward
 * target and retires it. Each frame RayObject chooses the hint icon that EventMgr shows.
 */
using UnityEngine;

public class ZoomHandEventWithStoryCheckTarget : MonoBehaviour {

    /// <summary>
    /// Added in Start when missing, because ZoomAction and SwipeAction set its velocity and
    /// gravity.
    /// </summary>
    private Rigidbody thisRig;
    public Collider thisCol;
    [SerializeField]
    private GameObject ZoomActiveObj;
    [SerializeField]
    private GameObject SwipeActiveObj;
    [SerializeField]
    private string firstSceneName;
    [SerializeField]
    private string secondSceneName;
    [SerializeField]
    private string[] sceneNames;
    [SerializeField]
    private StoryActiveObjs firstStoryObjs;
    [SerializeField]
    private StoryActiveObjs secondStoryObjs;
    private StoryActiveObjs temp;
    [SerializeField]
    private GameObject target;
    [SerializeField]
    private GameObject targetPos;
    [SerializeField]
    private Camera mainCamera;
    private Vector3 lookDir;
    private RaycastHit rayHit;
    private bool hitCheck;
    /// <summary>
    /// The raycast mask covers layers 10, 16 and 17, so an object on any of these layers can block
    /// the ray toward the hero.
    /// </summary>
    private int heroMask = 1 << 10 | 1 << 16 | 1 << 17;
    private DigitalRubyShared.SwipeGestureRecognizer swipe;
    private DigitalRubyShared.ScaleGestureRecognizer scaleGesture;
    /// <summary>
    /// Set by RayObject only while the hero is seen within reach and the tag is "ZoomHandObj";
    /// Gesture_Updated acts on a pinch only while this is true.
    /// </summary>
    public bool bisPinch; //PinchMode On/Off
    /// <summary>
    /// Stays false when no scene name matched, and then Update never calls RayObject.
    /// </summary>
    private bool bIsSceneChecked;

    /// <summary>
    /// When set, SwipeAction restores hero movement after every swipe, whether or not the angle
    /// check passed.
    /// </summary>
    [SerializeField]
    private bool swipeActionEnded;


    void Start () {
        
        if (GetComponent<Rigidbody>() != null)
        {
            thisRig = GetComponent<Rigidbody>();
        }
        else
        {
            thisRig = gameObject.AddComponent<Rigidbody>();
        }
        thisCol = GetComponent<Collider>();
        try
        {

            if (Singleton<UserInfo>.Instance.NextChapterObjName.Equals(firstSceneName) || Singleton<UserInfo>.Instance.NextChapterObjName.Equals(secondSceneName))
            {
                bIsSceneChecked = true;
                Singleton<EventMgr>.Instance.AddNormalEvent(gameObject);


                // Swipe
                swipe = new DigitalRubyShared.SwipeGestureRecognizer();
                swipe.StateUpdated += Swipe_Updated;
                // A one-finger swipe in any direction counts once it travels at least 0.2 distance
                // units.
                swipe.Direction = DigitalRubyShared.SwipeGestureRecognizerDirection.Any;
                swipe.DirectionThreshold = 1.0f;
                swipe.MinimumDistanceUnits = 0.2f;
                swipe.MaximumNumberOfTouchesToTrack = 1;
                swipe.MinimumNumberOfTouchesToTrack = swipe.MaximumNumberOfTouchesToTrack;
                DigitalRubyShared.FingersScript.Instance.AddGesture(swipe);

                // Pinch
                scaleGesture = new DigitalRubyShared.ScaleGestureRecognizer();
                scaleGesture.StateUpdated += Gesture_Updated;
                DigitalRubyShared.FingersScript.Instance.AddGesture(scaleGesture);
            }
            else if (sceneNames != null && sceneNames.Length > 0)
            {
                // The sceneNames list triggers the same setup as the two named scenes; break stops
                // at the first match so the gestures are registered only once.
                for (int i = 0; i < sceneNames.Length; i++)
                {
                    if (Singleton<UserInfo>.Instance.NextChapterObjName.Equals(sceneNames[i]))
                    {
                        bIsSceneChecked = true;
                        Singleton<EventMgr>.Instance.AddNormalEvent(gameObject);


                        // Swipe
                        swipe = new DigitalRubyShared.SwipeGestureRecognizer();
                        swipe.StateUpdated += Swipe_Updated;
                        swipe.Direction = DigitalRubyShared.SwipeGestureRecognizerDirection.Any;
                        swipe.DirectionThreshold = 1.0f;
                        swipe.MinimumDistanceUnits = 0.2f;
                        swipe.MaximumNumberOfTouchesToTrack = 1;
                        swipe.MinimumNumberOfTouchesToTrack = swipe.MaximumNumberOfTouchesToTrack;
                        DigitalRubyShared.FingersScript.Instance.AddGesture(swipe);

                        // Pinch
                        scaleGesture = new DigitalRubyShared.ScaleGestureRecognizer();
                        scaleGesture.StateUpdated += Gesture_Updated;
                        DigitalRubyShared.FingersScript.Instance.AddGesture(scaleGesture);
                        break;
                    }
                }
            }
            else
            {
                // Layer 1 with the "Untagged" tag is the retired state, on which RayObject and
                // both gesture handlers return early.
                gameObject.layer = 1;
                gameObject.tag = "Untagged";
            }
        }
        catch(System.NullReferenceException e)
        {
            Debug.LogError("Null Error : " + e);
        }
	}

    private void OnDestroy()
    {
        thisRig = null;
        thisCol = null;
        ZoomActiveObj = null;
        SwipeActiveObj = null;
        firstStoryObjs.activeAnimators = null;
        firstStoryObjs.activeColliders = null;
        firstStoryObjs.activeObjs = null;
        firstStoryObjs.disableColliders = null;
        firstStoryObjs.disableObjs = null;
        secondStoryObjs.activeAnimators = null;
        secondStoryObjs.activeColliders = null;
        secondStoryObjs.activeObjs = null;
        secondStoryObjs.disableColliders = null;
        secondStoryObjs.disableObjs = null;
        target = null;
        targetPos = null;
        mainCamera = null;
        // Removing the recognizers stops FingersScript from calling Swipe_Updated or
        // Gesture_Updated on a destroyed object.
        if(swipe != null)
        {
            DigitalRubyShared.FingersScript.Instance.RemoveGesture(swipe);
            swipe = null;
        } 
        if(scaleGesture != null)
        { 
            DigitalRubyShared.FingersScript.Instance.RemoveGesture(scaleGesture);
            scaleGesture = null;
        }
    }

    void Update () {
        if(!bIsSceneChecked)
        {
            return;
        }
        RayObject();
	}

    private void RayObject()
    {
        if(gameObject.layer.Equals(1))
        {
            return;
        }

        if (thisCol == null || thisCol.enabled == false)
        {
            return;
        }

        if(Camera.main == null)
        {
            return;
        }
        // While the object is held it only shows the throw icon and skips the hero raycast.
        if (gameObject.tag.Equals("SwipeObj"))
        {
            Singleton<EventMgr>.Instance.VisibleOutline(this.gameObject, eTouchIcon.e_Throw);
            return;
        }
        // Casts from the object toward the hero for up to 6 units; the hero counts as seen only
        // when it is the first masked collider hit.
        lookDir = Singleton<HeroChecker>.Instance.heroCtrl.transform.position - transform.position;
        lookDir.Normalize();
        hitCheck = Physics.Raycast(transform.position, lookDir, out rayHit, 6.0f, heroMask);
        if (hitCheck)
        {
            if (rayHit.collider.gameObject.Equals(Singleton<HeroChecker>.Instance.heroCtrl.gameObject))
            {
                // Within 3 units of the main camera a "ZoomHandObj" gets the pinch outline and
                // becomes pinchable, while farther away it only shows the eye icon. Within range
                // under any other tag, the icon and bisPinch are left unchanged.
                if (Vector3.Distance(transform.position, Camera.main.transform.position) <= 3.0f)
                {
                    if(gameObject.tag.Equals("ZoomHandObj"))
                    {
                        Singleton<EventMgr>.Instance.VisibleOutline(this.gameObject, eTouchIcon.e_Pinch);
                        bisPinch = true;
                    }
                }
                else
                {
                    Singleton<EventMgr>.Instance.SetEyeIcon(this.gameObject);
                    bisPinch = false;
                }
            }
            else
            {
                Singleton<EventMgr>.Instance.OffSetIcon(this.gameObject);
                bisPinch = false;
            }
        }
        else
        {
            Singleton<EventMgr>.Instance.OffSetIcon(this.gameObject);
            bisPinch = false;
        }
        
    }

    public void ZoomAction()
    {
        if(ZoomActiveObj != null)
        {
            ZoomActiveObj.SetActive(true);
        }
        // Calls SetHeroRotAndMove with its second flag false; SwipeAction passes all three flags
        // as true when swipeActionEnded is set.
        Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, false, true);
        // As a trigger with no gravity and zero velocity, the object stays where Gesture_Updated
        // parented it in front of the camera instead of falling or colliding.
        thisCol.isTrigger = true;
        thisRig.velocity = Vector3.zero;
        thisRig.useGravity = false;
        // The "SwipeObj" tag is what lets Swipe_Updated call SwipeAction and makes RayObject show
        // the throw icon.
        gameObject.tag = "SwipeObj";
    }

    /// <summary>
    /// Reverses ZoomAction's physics and tag, but leaves the camera parent and the hero state as
    /// they are.
    /// </summary>
    public void ZoomActionEnded()
    {
        if (ZoomActiveObj != null)
        {
            ZoomActiveObj.SetActive(false);
        }
        thisRig.useGravity = true;
        thisCol.isTrigger = false;
        gameObject.tag = "ZoomHandObj";
    }

    public void SwipeAction()
    {
        if(target == null)
        {
            Debug.LogError("Swipe Target is NULL");
            return;
        }
        // Normalises the camera-to-target vector and takes its angle from the camera's forward. A
        // dot product of 0.9 gives about 25.8 degrees, inside the 30 degree cone; 0.8 gives about
        // 36.9 degrees, and then the swipe only logs. Clamping keeps rounding from pushing the dot
        // past ±1, where Acos returns NaN.
        Vector3 _temp = target.transform.position - mainCamera.transform.position;
        float _mag = _temp.magnitude;
        _temp *= (1.0f / _mag);

        float _angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(mainCamera.transform.forward, _temp), -1.0f, 1.0f)) * Mathf.Rad2Deg;
        Debug.Log(_angle);
        if (_angle <= 30.0f)
        {
            Debug.Log("!!!!!");
            if (SwipeActiveObj != null)
            {
                SwipeActiveObj.SetActive(true);
            }
            if (targetPos != null)
            {
                if (ZoomActiveObj != null)
                {
                    ZoomActiveObj.SetActive(false);

                    // TargetCheck runs before the object is moved, so it measures from the held
                    // position, and it runs only when ZoomActiveObj is set.
                    TargetCheck();
                }
                // Places the object 1 unit above targetPos, turned 90 degrees around Y, and lets
                // it drop; then the object is unregistered and retired with layer 1 and no tag.
                transform.parent = null;
                
                transform.position = new Vector3(targetPos.transform.position.x, targetPos.transform.position.y + 1.0f, targetPos.transform.position.z);
                transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
                thisRig.useGravity = true;
                thisCol.isTrigger = false;
                thisRig.velocity = Vector3.zero;
                gameObject.tag = "ZoomHandObj";
                Singleton<EventMgr>.Instance.OffSetIcon(this.gameObject);
                Singleton<EventMgr>.Instance.RemoveNormalEvents(this.gameObject);
                gameObject.layer = 1;
                gameObject.tag = "Untagged";
            }
            else
            {
                // Without targetPos, the object is unparented and launched toward target at 10
                // units per second with gravity on, then retired the same way.
                transform.parent = null;
                thisRig.useGravity = true;
                thisCol.isTrigger = false;
                transform.LookAt(target.transform);
                thisRig.velocity = transform.forward * 10.0f;
                gameObject.tag = "ZoomHandObj";
                Singleton<EventMgr>.Instance.RemoveNormalEvents(this.gameObject);
                Singleton<EventMgr>.Instance.OffSetIcon(this.gameObject);
                gameObject.layer = 1;
                gameObject.tag = "Untagged";
            }
        }
        else
        {
            Debug.LogError("@@@@@");
        }
        if(swipeActionEnded)
        {
            Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);
        }
    }


    /// <summary>
    /// Acts only when the object is within 3 units of ZoomActiveObj. It picks the first or second
    /// story set from UserInfo's second-story flag, then in order activates its objects, enables
    /// its colliders, disables the listed colliders and deactivates the listed objects, skipping
    /// null entries.
    /// </summary>
    private void TargetCheck()
    {
        float dist = Vector3.Distance(transform.position, ZoomActiveObj.transform.position);
        if (dist <= 3.0f)
        {
            // SwipeAction replaces this tag after TargetCheck returns, first with "ZoomHandObj"
            // and then with "Untagged".
            gameObject.tag = "Default";
            if (Singleton<UserInfo>.Instance.GetSecondStoryFlag() == false)
            {
                temp = firstStoryObjs;
            }
            else
            {
                temp = secondStoryObjs;
            }
            if (temp.activeObjs != null && temp.activeObjs.Length > 0)
            {
                for (int i = 0; i < temp.activeObjs.Length; i++)
                {
                    if (temp.activeObjs[i] != null)
                    {
                        temp.activeObjs[i].SetActive(true);
                    }
                }
            }
            if (temp.activeColliders != null && temp.activeColliders.Length > 0)
            {
                for (int i = 0; i < temp.activeColliders.Length; i++)
                {
                    if (temp.activeColliders[i] != null)
                    {
                        temp.activeColliders[i].enabled = true;
                    }
                }
            }
            if (temp.disableColliders != null && temp.disableColliders.Length > 0)
            {
                for (int i = 0; i < temp.disableColliders.Length; i++)
                {
                    if (temp.disableColliders[i] != null)
                    {
                        temp.disableColliders[i].enabled = false;
                    }
                }
            }
            if (temp.disableObjs != null && temp.disableObjs.Length > 0)
            {
                for (int i = 0; i < temp.disableObjs.Length; i++)
                {
                    if (temp.disableObjs[i] != null)
                    {
                        temp.disableObjs[i].SetActive(false); 
                    }
                }
            }
        }
    }

    private void Swipe_Updated(DigitalRubyShared.GestureRecognizer gesture)
    {
        // Ignores swipes once the object is retired or while it is not held, and runs SwipeAction
        // only when the swipe ends.
        if (gameObject.layer == 1)
        {
            return;
        }
        if (!gameObject.tag.Equals("SwipeObj"))
        {
            return;
        }
        if (gesture.State == DigitalRubyShared.GestureRecognizerState.Ended)
        {
            SwipeAction();

        }
    }

    private void Gesture_Updated(DigitalRubyShared.GestureRecognizer gesture)
    {
        if (gameObject.layer == 1)
        {
            return;
        }
        if(!gameObject.tag.Equals("ZoomHandObj"))
        {
            return;
        }
        if (bisPinch)
        {
            // Only scaleGesture subscribes this handler, so the cast yields the scale recognizer.
            var g = gesture as DigitalRubyShared.ScaleGestureRecognizer;

            if (g.State == DigitalRubyShared.GestureRecognizerState.Ended)
            {

                RaycastHit hitInfo;
                int mask = 1 << 11;
                bool hitCheck = Physics.SphereCast(Camera.main.transform.position, 1.0f * 10, Camera.main.transform.forward, out hitInfo, 10.0f, mask);
                bisPinch = false;
                // Holds the object 3 units in front of the camera, rolled -90 degrees around Z in
                // joystick mode; ZoomAction then freezes its physics and retags it for swiping.
                transform.parent = Camera.main.transform;
                transform.localPosition = new Vector3(0, 0, 3);
                if (Singleton<UserInfo>.Instance.bIsJoyStick)
                {
                    transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);
                }
                else
                {
                    transform.localRotation = Quaternion.identity;
                }
                Singleton<EventMgr>.Instance.OffSetIcon(this.gameObject);
                ZoomAction();
            }
        }
    }
}
