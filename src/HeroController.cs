/*
 * Drives a first-person player on mobile. Each frame it turns the child camera from the device
 * gyroscope or a rotation joystick, then moves a CharacterController from a one-finger drag offset
 * or a movement joystick. Init must run before Update does anything. Init registers tap and
 * long-press recognizers with the FingersScript singleton, caches the camera and child audio
 * sources, and calls ReSetRotation, which picks one of two body and camera layouts by joystick
 * mode. Tagged collisions load scenes or set the death flag. Gesture callbacks raycast from the
 * camera and pass hits to EventMgr or to the hit object by SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using DigitalRubyShared;

using System;
using UnityStandardAssets.Cameras;

public class HeroController : MonoBehaviour
{
	public bool bIsInit;
	bool bIsFirst = false;

	ScaleGestureRecognizer scaleGesture;
	SwipeGestureRecognizer swipe;
	TapGestureRecognizer tap;
	LongPressGestureRecognizer longPress;
	PanGestureRecognizer panGesture;

	[SerializeField]
	bool bisRot = true;
	public bool bIsRot { get { return bisRot; } set { bisRot = value; } }
	[SerializeField]
	bool bisMove = true;
	public bool bIsMove { get { return bisMove; } set { bisMove = value; } }
	[SerializeField]
	bool bisTouched = true;
	public bool bIsTouched { get { return bisTouched; } set { bisTouched = value; } }

	CharacterController thisCharCtrl;
	public CharacterController heroController { get { return thisCharCtrl; } }

	/// <summary>
	/// Selects physics layer 11 only; the tap raycast uses it to ignore every other layer.
	/// </summary>
	int eventObjLayerMask = 1 << 11;
	/// <summary>
	/// Reach, in world units, of every raycast and of the sphere cast in RayObjectCheck.
	/// </summary>
	float maxDistance = 5.0f;

	public float MoveSpeed = 3f;

	public AudioClip NormalAttackSound;
	public AudioClip RealAttakSound;
	public AudioClip ThunderAttackSound;

	float startX;
	float startY;

	[HideInInspector]
	public Camera mainCamera;

	[HideInInspector]
	public MoveState moveState;
	bool bIsPressed;
	Rigidbody thisRig;

	Footsteps.CharacterFootsteps thisFoot;

	[HideInInspector]
	public bool bIsMoveIng = false;

	public UIJoystick joystick;
	public UIJoystick rotJoyStick;

    /// <summary>
    /// With a maximum of 1, one IsDamage call of 1 or more, or two of 0.5, sets bIsDie.
    /// </summary>
    const float MaxHp = 1;
    [HideInInspector]
    public float CurrentHp = 0;
    public bool bIsDie = false;
	public Vector3 Gravity { get{ return gravity; } }

    public GameObject WallSoundObj;

    Gyroscope gyro;
    int OriginX;
    int OriginY;
    int OriginZ;
    [HideInInspector]
    public float AcceleromoterUpdateInterval = 0.01f;
    [HideInInspector]
    public float LowPassKernelWidthInSeconds = 0.001f;
	Quaternion originRot;
    public Vector3 lowPassValue = Vector3.zero;
	/// <summary>
	/// In the no-input branches of HeroMove this vector goes to Move unscaled, so it asks for 500
	/// units of fall in one frame; the CharacterController stops the fall at ground contact.
	/// </summary>
	Vector3 gravity = new Vector3(0, -500, 0);
    AudioSource FootAudio;
    AudioSource MouthAudio;

	public Transform LookAtTrans;

	/// <summary>
	/// Horizontal part (x, z) of the last movement vector written by HeroMove.
	/// </summary>
	public Vector2 MoveDirectionVec2 {
		get {
			return new Vector2(moveDirection.x,moveDirection.z);
		}
	}

	/// <summary>
	/// The blend factor is the update interval over the kernel width: 0.01 / 0.001 = 10 with the
	/// defaults. Lerp clamps that to 1, so with the defaults the result is simply the negated
	/// unbiased rotation rate.
	/// </summary>
	private Vector3 lowPass(){
		float filteringFactor = AcceleromoterUpdateInterval / LowPassKernelWidthInSeconds;
		lowPassValue = Vector3.Lerp (lowPassValue, -gyro.rotationRateUnbiased, filteringFactor);
        return lowPassValue;
	}

    [HideInInspector]
	public float lastClickTime = 0;
    [HideInInspector]
	public bool bIsClicked = false;
    [HideInInspector]
	public bool bIsDoubleClicked = false;
    [HideInInspector]
	public bool bIsBackMove = false;

    [HideInInspector]
	public float moveY = 0;
    [HideInInspector]
	public float moveX = 0;
    [HideInInspector]
	public Vector2 originTouchPos;
    [HideInInspector]
	public Vector2 deltaTouchPos;
	bool bIsMoveClicked = false;

    float fNewVal;
    float xNewVal;
	Quaternion cameraRot;
	float TestAngle = 0;
	Ray groundRay;
	RaycastHit groundRayHit;
	float rotationY;
	GameObject eventObj;
	public GameObject EventObj{ get { return eventObj;}}

    void Awake () 
	{
		
	}

	/// <summary>
	/// Init is guarded by bIsInit, so calling it again from elsewhere after Start does nothing.
	/// </summary>
	void Start () {
		Init ();
	}

    [SerializeField]
    float GetItemRadius;
	[SerializeField]
    HandHeldCam handCam;
    float cameraRaios;
    [SerializeField][Range(-0.1f,0.1f)]
    float cameraFac = 0;
    /// <summary>
    /// Order matters here. The gyro is enabled before its baseline is read, and originRot is
    /// captured before ReSetRotation restores it. The camera and capsule collider are cached before
    /// ReSetRotation uses them. The children named FootAudio, Mouth and WallAudio must exist, since
    /// GetComponent is called on each Find result.
    /// </summary>
    public void Init(){
        if (bIsInit) return;
		// Resets the time scale to normal speed each time the hero is first initialised.
		Time.timeScale = 1.0f;
		bIsInit = true; 
        AddGesture();

        Input.compass.enabled = true;

		thisCharCtrl = GetComponent<CharacterController>();
		originRot = this.transform.rotation;

        Singleton<MainManager>.Instance.Dummy();
        Singleton<MainManager>.Instance.ClearScene();

		mainCamera = this.gameObject.GetComponentInChildren<Camera>();

        startX = 0;
        startY = 0;

        gyro = Input.gyro;    
        gyro.enabled = true;
        Input.compensateSensors = true;

        // The int cast truncates toward zero, so a rate of 0.7 or -0.7 is stored as 0.
        OriginX = (int)gyro.rotationRateUnbiased.x;
        OriginY = (int)gyro.rotationRateUnbiased.y;
        OriginZ = (int)gyro.rotationRateUnbiased.z;

		moveState = MoveState.None;
        CurrentHp = MaxHp;

        FootAudio = transform.Find("FootAudio").GetComponent<AudioSource>();
        MouthAudio = transform.Find("Mouth").GetComponent<AudioSource>();
        WallAudio = transform.Find ("WallAudio").GetComponent<AudioSource> ();

		thisFoot = GetComponent<Footsteps.CharacterFootsteps>();
		// Radius of the interaction sphere cast is the main camera's x scale divided by 16. A
		// scale of 1 gives 0.0625.
		cameraRaios = Camera.main.transform.localScale.x/16;
		if (GetComponent<CapsuleCollider>() != null){
			capsuleCollider = GetComponent<CapsuleCollider>();
		}
		ReSetRotation();
    }

    /// <summary>
    /// Each recognizer that is not null is removed from the FingersScript singleton and then
    /// cleared, so a second call finds nothing left to remove.
    /// </summary>
    void OnDestroy(){
		if (scaleGesture != null){
			FingersScript.Instance.RemoveGesture(scaleGesture);
			scaleGesture = null;
		}
        if (swipe != null)
        {
            FingersScript.Instance.RemoveGesture(swipe);
            swipe = null;
        }
        if (tap != null)
        {
            FingersScript.Instance.RemoveGesture(tap);
            tap = null;
        }
        if (longPress != null)
        {
            FingersScript.Instance.RemoveGesture(longPress);
            longPress = null;
        }
		if (panGesture != null)
		{
			FingersScript.Instance.RemoveGesture(panGesture);
			panGesture = null;
		}
    }

	bool bisJoyStick;
	public bool bIsJoyStick { get { return bisJoyStick; } set { bisJoyStick = value; } }
	CapsuleCollider capsuleCollider;
	/// <summary>
	/// Applies one of two layouts. Joystick mode keeps the body upright, sets the capsule axis to Y
	/// (direction 1), and puts the camera at height 0.8 rolled 90 degrees about Z. Gyro mode turns
	/// the body to (90,180,0), sets the capsule axis to Z (direction 2), and puts the camera one
	/// unit back with no local rotation. The foot audio moves 1.1 units forward in gyro mode.
	/// </summary>
	public void SetJoyStick(bool b){
        Debug.LogError("####Rotation : " + b);
        bIsJoyStick = b;
		if (bIsJoyStick) {
			Debug.Log("###########");
			if(capsuleCollider != null){
				capsuleCollider.direction = 1;
			}
			transform.rotation = Quaternion.identity;
			mainCamera.transform.localRotation = Quaternion.Euler (0,0,90);
			transform.rotation = Quaternion.Euler (0,0,0);
            mainCamera.transform.localPosition = new Vector3(0, 0.8f, 0);
			if (FootAudio != null) {
				FootAudio.transform.localPosition = Vector3.zero;
			}
			if (MouthAudio != null) {
				MouthAudio.transform.localPosition = Vector3.zero;
			}
		} else {
			Debug.Log("@@@@@@@@@@@@");
			if(capsuleCollider != null){
				capsuleCollider.direction = 2;
			}
			transform.rotation = Quaternion.Euler (90,180,0);
			mainCamera.transform.localPosition = new Vector3(0, 0, -1);
			mainCamera.transform.localRotation = Quaternion.identity;
			if (FootAudio != null) {
	            FootAudio.transform.localPosition = new Vector3(0, 0, 1.1f);
			}
			if (MouthAudio != null) {
				MouthAudio.transform.localPosition = Vector3.zero;
			}
		}
	}

    /// <summary>
    /// SendBeginState makes the tap callback fire on Began, which is the only state it handles. The
    /// long press tracks a single touch and begins after 0.1 seconds.
    /// </summary>
    private void AddGesture(){
        Debug.Log("AddGesture");
        tap = new TapGestureRecognizer();
		tap.SendBeginState = true;
        tap.StateUpdated += TapGestureCallback;
		bool a = FingersScript.Instance.AddGesture(tap);
		Debug.Log("tap Gesture Add : " + a);

        longPress = new LongPressGestureRecognizer();
        longPress.MaximumNumberOfTouchesToTrack = 1;
        longPress.MinimumDurationSeconds = 0.1f;
		longPress.StateUpdated += LongPressGestureCallback;
		a = FingersScript.Instance.AddGesture(longPress);
		Debug.Log("longPress Gesture Add : " + a);

    }

    /// <summary>
    /// Re-reads the gyro baseline and restores the rotation captured in Init. It then has
    /// HeroChecker apply the joystick preference stored in UserInfo. The branch below repeats
    /// SetJoyStick's two layouts, keyed on bIsJoyStick as it stands after that call.
    /// </summary>
    public void ReSetRotation(){
        OriginX = (int)gyro.rotationRateUnbiased.x;
        OriginY = (int)gyro.rotationRateUnbiased.y;
        OriginZ = (int)gyro.rotationRateUnbiased.z;
        this.transform.rotation = originRot;
        Singleton<HeroChecker>.Instance.SetJoyStick(Singleton<UserInfo>.Instance.bIsJoyStick);
		if (bIsJoyStick) {
			Debug.Log("###########");
			if(capsuleCollider != null){
				capsuleCollider.direction = 1;
			}
			transform.rotation = Quaternion.identity;
			mainCamera.transform.localRotation = Quaternion.Euler (0,0,90);
			transform.rotation = Quaternion.Euler (0,0,0);
            mainCamera.transform.localPosition = new Vector3(0, 0.8f, 0);
			if (FootAudio != null) {
				FootAudio.transform.localPosition = Vector3.zero;
			}
			if (MouthAudio != null) {
				MouthAudio.transform.localPosition = Vector3.zero;
			}
		} else {
			Debug.Log("@@@@@@@@@@@@");
			if(capsuleCollider != null){
				capsuleCollider.direction = 2;
			}
			transform.rotation = Quaternion.Euler (90,180,0);
			mainCamera.transform.localPosition = new Vector3(0, 0, -1);
			mainCamera.transform.localRotation = Quaternion.identity;
			if (FootAudio != null) {
	            FootAudio.transform.localPosition = new Vector3(0, 0, 1.1f);
			}
			if (MouthAudio != null) {
				MouthAudio.transform.localPosition = Vector3.zero;
			}
		}
    }
		
	void OnTriggerEnter(Collider col)
    {
        if(col.tag.Equals("Wall")){
            Debug.Log("WallObject : " + col.tag);
        }
	}

	void OnTriggerStay(Collider col)
    {
		if(col.tag == "Enemy"){

		}
	}

	void OnTriggerExit(Collider col)
    {
		if(col.tag == "Enemy"){

		}
    }

	/// <summary>
	/// A gate is deactivated before loading so it cannot fire again. The first choice is the
	/// manager's queued scene list. Next the gate's own list is installed and loaded. Otherwise the
	/// single named scene is loaded with its return scene. A gate with an empty SceneName does
	/// nothing but still stops the trap check.
	/// </summary>
	void OnCollisionEnter(Collision col)
    {       
        if (col.gameObject.tag == "SceneGate"){
            SceneGate gate = col.gameObject.GetComponent<SceneGate>();
            if (!string.IsNullOrEmpty(gate.SceneName)) {
                gate.gameObject.SetActive(false);
                if (Singleton<MainManager>.Instance.listSceneName != null && Singleton<MainManager>.Instance.listSceneName.Count > 0) {
                    Singleton<MainManager>.Instance.SceneLoadWithList(gate.LoadMode);
                }
                else if (gate.listScenes != null && gate.listScenes.Count > 0) {
                    Singleton<MainManager>.Instance.SetListSceneName(gate.listScenes);
                    Singleton<MainManager>.Instance.SceneLoadWithList(gate.LoadMode);
                }
                else {
                    Singleton<MainManager>.Instance.SceneLoad(gate.SceneName, gate.ReturnToSceneName, gate.LoadMode);
                }
            }
            return;
        }

		if (col.gameObject.tag == "Trap") {
            Debug.LogError("Trap Collision");
            // Setting bIsDie makes Update return early from the next frame on, freezing rotation
            // and movement.
            bIsDie = true;
            return;
        }
    }

	[HideInInspector]
	public float valXAngle;
	float deltaX;
	float deltaY;
	private AudioSource WallAudio;
	[SerializeField]
	private AudioClip[] wallAudios;
   
	Quaternion rotOrigin;
	float rotAngle;
	Vector3 rotLocalOrigin;

	bool bIsBackBtn;
	/// <summary>
	/// Turns the camera by joystick position times 3.5 degrees per frame, so a full right
	/// deflection (x = 1) yaws 3.5 degrees each frame. It then forces a 90-degree roll about Z. In
	/// battle the pitch is forced to 0. Otherwise the pitch is mapped from 0..360 to -180..180 (300
	/// becomes -60). Outside ±55 it reverts to the pitch held before this frame's turn.
	/// </summary>
	public void JoyRotWin()
	{
		if(rotJoyStick == null){
			return;
		}
		rotOrigin = mainCamera.transform.rotation;
		rotLocalOrigin = mainCamera.transform.localEulerAngles;
		mainCamera.transform.Rotate(-rotJoyStick.position.y * 3.5f, rotJoyStick.position.x * 3.5f, 0);
		mainCamera.transform.rotation = Quaternion.Euler(mainCamera.transform.localEulerAngles.x,mainCamera.transform.localEulerAngles.y, 90);
		if (bIsBattle) {
			mainCamera.transform.rotation = Quaternion.Euler(0, mainCamera.transform.localEulerAngles.y, 90);
		}else{
			rotAngle = mainCamera.transform.eulerAngles.x;
			if (rotAngle > 180) {
				rotAngle -= 360;
			}
			if (rotAngle < -55 || rotAngle > 55) {		
				mainCamera.transform.rotation = Quaternion.Euler(rotLocalOrigin.x,mainCamera.transform.localEulerAngles.y, 90);
			}
		}
	}

	Vector2 prevPos = Vector2.zero;
	Vector2 curPos = Vector2.zero;
	/// <summary>
	/// Shares prevPos and curPos with TouchDragRotation. A zero prevPos means there is no earlier
	/// sample, so the first frame of a touch gives zero delta. There is a 0.3-pixel dead zone. A
	/// 10-pixel downward drag gives deltaY = +10, which pitches the camera 2 degrees. A 10-pixel
	/// leftward drag gives deltaX = +10, which yaws it -1 degree.
	/// </summary>
	private void JoyRot(){
		if (Singleton<TouchManager>.Instance.GetTouch (TouchObject.None) != null) {
			curPos = Singleton<TouchManager>.Instance.GetTouch (TouchObject.None).touch.position;
			if (prevPos.Equals(Vector2.zero)) {
				prevPos = curPos;
			}
			deltaX = prevPos.x - curPos.x;
			deltaY = prevPos.y - curPos.y;
			if (Mathf.Abs(deltaY) >= 0.3f){
				mainCamera.transform.Rotate(deltaY * 0.2f, 0, 0);
			}
			if (Mathf.Abs(deltaX) >= 0.3f){
				mainCamera.transform.Rotate(0, -deltaX * 0.1f, 0);
			}
			prevPos = curPos;
		} else {
			prevPos = Vector2.zero;
			curPos = Vector2.zero;
		}
		mainCamera.transform.localRotation = Quaternion.Euler(mainCamera.transform.localEulerAngles.x,mainCamera.transform.localEulerAngles.y, 90);
	}

	// For Mobile
	private void TouchDragRotation(Touch t){
		// Same pitch and yaw math as JoyRot, driven by touch phases. Began seeds the previous
		// position, and Ended resets it to the no-sample value.
		if (t.phase == TouchPhase.Began){
			prevPos = t.position;
		}
		if(t.phase == TouchPhase.Moved){
			curPos = t.position;	
			deltaX = prevPos.x - curPos.x;
			deltaY = prevPos.y - curPos.y;
			if (Mathf.Abs(deltaY) >= 0.3f){
				mainCamera.transform.Rotate(deltaY * 0.2f, 0, 0);
			}
			if (Mathf.Abs(deltaX) >= 0.3f){
				mainCamera.transform.Rotate(0, -deltaX * 0.1f, 0);
			}
			prevPos = curPos;
		}
		if(t.phase == TouchPhase.Ended){
			prevPos = Vector2.zero;
		}
	}

    [HideInInspector]
    public bool bIsBattle;
	/// <summary>
	/// The Escape key is handled once. It sets bIsBackBtn and starts the fade to the chapter select
	/// scene, and every later frame returns at the following check. Only after the init and death
	/// guards does the camera turn and HeroMove run.
	/// </summary>
	void Update () {
		if (!bIsBackBtn) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				bIsBackBtn = true;
                Singleton<MixerManager>.Instance.CloseSceneFadeOutMixerWithSceneChange("ChapterSelect");
				return;
			}
		}
		if (bIsBackBtn) {
			return;
		}
		if (!bIsInit) return;
        if (bIsDie)
		{
			return;
		}
		if(bIsRot){
			if(bIsJoyStick && bisRot){
				JoyRotWin();
			}else{
				// Built from valXAngle and combined with the gyro attitude. With valXAngle at 0 it
				// is a 180-degree turn about local Z.
				Quaternion originRotation = new Quaternion (0, valXAngle, 1, 0);
				Quaternion gyroRotation = Input.gyro.attitude;
				mainCamera.transform.localRotation = gyroRotation * originRotation;
			}
		}
		 HeroMove();
    }

	void RayObjectCheck(){
		if (bIsTouched) {
			RaycastHit hit;
            bool b = Physics.SphereCast(Camera.main.transform.position, cameraRaios, Camera.main.transform.forward, out hit, maxDistance - cameraRaios);
            if (b)
            {
				if(hit.collider.tag == "EventObj" || hit.collider.tag == "ZoomObj" || hit.collider.tag == "SwipeObj" || hit.collider.tag == "ZoomHandObj" || hit.collider.tag == "ItemObj"){
                    if (Singleton<EventMgr>.Instance.GetDistance(hit.collider.gameObject, this.transform) <= 2)
                    {
                        eventObj = hit.collider.gameObject;
					    Singleton<EventMgr>.Instance.VisibleOutline(eventObj);
                    }
                    else
                    {
                        eventObj = null;
                        Singleton<EventMgr>.Instance.AllVisibleOffNotEye();
                        
                    }
                }
                else
                {
                    eventObj = null;
                    Singleton<EventMgr>.Instance.AllVisibleOffNotEye();
                }
            }
            else
            {
				if(eventObj != null){
                    Singleton<EventMgr>.Instance.AllVisibleOffNotEye();
                }
                eventObj = null;
				Singleton<EventMgr>.Instance.AllVisibleOffNotEye();
            }
        }
        else {
            eventObj = null;
        }
    }

	bool bIsRemote = false;
	/// <summary>
	/// Does nothing in battle or while movement is disabled. Touch mode uses the offset of the
	/// first finger from where it went down. Joystick mode reads the movement joystick.
	/// </summary>
	private void HeroMove(){
		if (bIsBattle) return;
		if(!bisMove){
			return;
		}

		if (!bisJoyStick) {
			if (Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					originTouchPos = Input.GetTouch (0).position;
					bIsMoveClicked = true;
				}
				if (Input.GetTouch (0).phase == TouchPhase.Ended) {
					originTouchPos = Vector3.zero;
					deltaTouchPos = Vector3.zero;
					bIsMoveClicked = false;
				}

				if (bIsMoveClicked) {
                    deltaTouchPos = Input.GetTouch(0).position;
                    // The drag offset is scaled by 0.01 and clamped per axis, so a 50-pixel drag
                    // to the right gives 0.5 and anything past 100 pixels gives 1. Normalizing
                    // after the camera transform then makes the speed MoveSpeed for any non-zero
                    // drag.
                    Vector3 moveDirVec = deltaTouchPos - originTouchPos;
                    moveDirVec *= 0.01f;
                    
					Debug.LogError(moveDirVec);
                    moveDirection = new Vector3(Mathf.Clamp(moveDirVec.x, -1, 1), 0, Mathf.Clamp(moveDirVec.y, -1, 1)) * MoveSpeed;
					moveDirection = mainCamera.transform.TransformDirection (moveDirection);
					moveDirection.Normalize ();
					moveDirection *= MoveSpeed;
					// Gravity is added after normalizing and then scaled with the rest by
					// deltaTime. At 60 fps that is about -8.3 units of fall per frame.
					moveDirection.y += gravity.y;
					thisCharCtrl.Move (moveDirection * Time.deltaTime);
				}
			} else {
				// No finger down: only the full gravity vector is applied, which settles the
				// controller onto the ground.
				thisCharCtrl.Move (gravity);
			}
		}else{
			if (joystick != null) {
				if(bisMove){
					if (joystick.position.Equals(Vector2.zero)){
						thisCharCtrl.Move(gravity);
					}else{
						// Joystick x drives local Z and y drives local Y, matching the joystick
						// layout where the camera is rolled 90 degrees about Z.
						moveDirection = new Vector3(0, joystick.position.y, joystick.position.x) * MoveSpeed;
						moveDirection = mainCamera.transform.TransformDirection(moveDirection);
						moveDirection.Normalize();
						moveDirection *= MoveSpeed;
						// Gravity is scaled by deltaTime here and again in the Move call. At 60
						// fps that gives -500/60/60, about -0.14 units per frame.
						moveDirection.y += gravity.y * Time.deltaTime;
						thisCharCtrl.Move(moveDirection * Time.deltaTime);

					}
				}else{
					thisCharCtrl.Move(gravity);
				}
			}
		}
	}

    /// <summary>
    /// Wraps at most once by 360 before clamping. -400 becomes -40, while -800 becomes only -440
    /// and is then clamped to min.
    /// </summary>
    private float ClampAngle(float angle, float min, float max){
        if (angle < -360F) {
            angle += 360F;
        }
        if (angle > 360F) {
            angle -= 360F;
        }
        return Mathf.Clamp(angle, min, max);
    }

    [SerializeField]
    Vector3 moveDirection = Vector3.zero;
    float groundDistance = 0.5f;

    float sensitivityX = 1f;
    float sensitivityY = 1f;
    [HideInInspector]
    public float minimumX = -360f;
    [HideInInspector]
    public float maximumX = 360f;
    [HideInInspector]
    public float minimumY = -60f;
    [HideInInspector]
    public float maximumY = 60f;

	private void SingleTouchesBegan(Vector2 InputPos){
		startX = InputPos.x;
		startY = InputPos.y;
	}

	/// <summary>
	/// dist is start y minus current y. Screen y grows upward, so a finger moving down more than 10
	/// pixels gives Back. Start 300 and current 280 give dist 20, which is Back. Moving up more
	/// than 10 gives Forward, and anything within 10 gives None.
	/// </summary>
	private void SingleTouchesDraged(Vector2 InputPos){
		float endY = InputPos.y;
		float dist = startY - endY;
		float distAbs = Mathf.Abs(dist);
		Debug.Log (startY+" / "+endY +" / "+ dist+" / "+distAbs);
		if(distAbs > 10){
			if(dist > 10){
				moveState = MoveState.Back;
			}else{
				moveState = MoveState.Forward;
			}
		}else{
			moveState = MoveState.None;
		}
	}

    float catchTime = 0.25f;
    public float sens = 120f;
    private void SingleTouchesEnded(Vector2 InputPos){
        bIsMoveIng = false;
		moveState = MoveState.None;
    }

    /// <summary>
    /// Vibrates the device on every hit. Health at or below zero sets bIsDie, which stops Update.
    /// </summary>
    public void IsDamage(float damage) {
        Handheld.Vibrate();
        CurrentHp -= damage;
        if (CurrentHp <= 0)
        {
            bIsDie = true;
        }
    }

	/// <summary>
	/// Expects gesture to be a ScaleGestureRecognizer and aims the ray at Input.mousePosition. A
	/// pinch that ends with fingers closing (multiplier below 1) sends ZoomAction to a ZoomObj. On
	/// a ZoomHandObj it also reparents the object 3 units in front of the camera and turns off
	/// movement. An outward pinch on a ZoomHandObj sends ZoomActionEnded.
	/// </summary>
	private void Gesture_Updated(GestureRecognizer gesture)
	{
		if (!bisTouched) return;
		ScaleGestureRecognizer g = gesture as ScaleGestureRecognizer;

		Ray ray = mainCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		bool b = Physics.Raycast(ray, out hit, maxDistance);
		if (b) {
			Debug.Log ("##### : "+hit.collider.gameObject.name+" / "+g.State+" / "+g.ScaleMultiplier);
			if (g.State == GestureRecognizerState.Ended && g.ScaleMultiplier < 1f) {
				if (hit.collider.tag == "ZoomObj") {
					hit.collider.SendMessage ("ZoomAction");
					Debug.LogError("Zoom Gesture Ended");
					bIsClicked = false;
					bIsBackMove = false;
				}
				if (hit.collider.tag == "ZoomHandObj") {
					hit.collider.SendMessage ("ZoomAction");
					hit.collider.transform.parent = mainCamera.transform;
					hit.collider.transform.localPosition = new Vector3 (0, 0, 3);
					hit.collider.transform.localRotation = Quaternion.identity;
					bisMove = false;
					Debug.LogError("Zoom Gesture Ended ZoomHandObj");
					bIsClicked = false;
					bIsBackMove = false;
				}
            }
			if (g.State == GestureRecognizerState.Ended && g.ScaleMultiplier > 1f) {
				if (hit.collider.tag == "ZoomHandObj") {
					Debug.Log("Zoom Gesture Ended ZoomHandObj");
					bIsClicked = false;
					bIsBackMove = false;
					hit.collider.SendMessage("ZoomActionEnded");
				}
            }
		}
	}

    /// <summary>
    /// Only an Ended gesture whose camera ray hits a SwipeObj within maxDistance sends SwipeAction
    /// and clears the click flags.
    /// </summary>
    private void Swipe_Updated(GestureRecognizer gesture)
    {
        ScaleGestureRecognizer g = gesture as ScaleGestureRecognizer;

        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        bool b = Physics.Raycast(ray, out hit, maxDistance);
        if (b && gesture.State == GestureRecognizerState.Ended && hit.collider.tag.Equals("SwipeObj")) {
            bIsClicked = false;
            bIsBackMove = false;
			hit.collider.SendMessage("SwipeAction");
			Debug.LogError("SwipeAction Gesture Ended");
        }
    }


    /// <summary>
    /// On Began it raycasts within maxDistance against layer 11 only. Any hit object is handed to
    /// EventMgr to start its touch event.
    /// </summary>
    private void TapGestureCallback(GestureRecognizer gesture){
		if (!bisTouched) return;
		if (gesture.State == GestureRecognizerState.Began){

            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            bool b = Physics.Raycast(ray, out hit, maxDistance, eventObjLayerMask);
            if (b) {
                Singleton<EventMgr>.Instance.StartTouchEvent(hit.collider.gameObject);
            }
        }
    }

	/// <summary>
	/// Executing states act only while bIsClicked is set. In gyro mode a touch below moveY in
	/// screen space sets backward movement, and one at or above it clears it. Joystick mode leaves
	/// the flag alone. Ended clears both flags.
	/// </summary>
	private void LongPressGestureCallback(GestureRecognizer gesture){
		if (gesture.State == GestureRecognizerState.Began){
		}
		else if (gesture.State == GestureRecognizerState.Executing)
		{
            if (!bIsClicked)
            {
                return;
            }
			if(moveY > gesture.FocusY){
				if(!bisJoyStick){
					bIsBackMove = true;
				}
			}else{
				if(!bisJoyStick){
					bIsBackMove = false;
				}
			}
		}
		else if (gesture.State == GestureRecognizerState.Ended)
		{
			bIsClicked = false;
			bIsBackMove = false;
		}
	}

	/// <summary>
	/// Only writes a log line.
	/// </summary>
	public void QTEBtn(){
		Debug.Log("QQQQQQ");
	}
}
