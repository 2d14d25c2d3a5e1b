/*
 * Base component for interactive scene objects: on Start it registers with EventMgr and caches its
 * mesh, collider and materials, then every LateUpdate it decides whether the hero can interact and
 * asks EventMgr to show an outline, an eye icon or nothing. The virtual methods let derived
 * classes change these steps, and Init is guarded by bIsInit so repeated calls do nothing after
 * the first.
 */
using UnityEngine;

public class BaseEvent : MonoBehaviour {

    protected bool bIsInit = false;

    protected int layerMask;

    [SerializeField]
    private AudioClip eventSound;

    private ResonanceAudioSource vrAudio;
    private AudioSource norAudio;

    public eTouchIcon touchIcon = eTouchIcon.e_None;

    [SerializeField]
    private bool bisZoom = false;

    [SerializeField]
    private Material normalMat;
    [SerializeField]
    private Material targetMat;
    [SerializeField]
    private MeshRenderer thisMesh;
    private bool changeMaterial = false;

    [SerializeField]
    private Collider thisCol;

    protected Vector3 lookDir = Vector3.zero;

    protected RaycastHit rayHit;

    protected bool hitCheck = false;

    public HeroController heroTarget;

    private int heroMask = 197632;

    public bool bIsAction;

    public Material NormalMat {
        get {
            return normalMat;
        }
    }

    public Material TargetMat {
        get {
            return targetMat;
        }
    }

    public MeshRenderer ThisMesh {
        get {
            return thisMesh;
        }
    }

    public bool ChangeMaterial {
        get {
            return changeMaterial;
        }
        set {
            changeMaterial = value;
        }
    }

    public Collider ThisCol {
        get {
            return thisCol;
        }
        set {
            thisCol = value;
        }
    }

	void Awake () {
		
	}

    // Use this for initialization
    void Start () {
        Init();
	}

    /// <summary>
    /// Setup runs once, and later calls return at once. It overwrites the serialized thisMesh and
    /// thisCol with this GameObject's own components, or null when they are absent, and moves the
    /// object to layer 11.
    /// </summary>
    protected virtual void Init() {

        if(bIsInit) {
            return;
        }

        bIsInit = true;
        
        layerMask = 11;

        this.gameObject.layer = 11;
        if (this.gameObject.GetComponent<MeshRenderer>() != null) {
            thisMesh = GetComponent<MeshRenderer>();
        }
        else {
            thisMesh = null;
        }

        if (this.gameObject.GetComponent<Collider>() != null) {
            thisCol = this.gameObject.GetComponent<Collider>();
        }
        else {
            thisCol = null;
        }

        Singleton<EventMgr>.Instance.AddEvents(this);

        // Missing materials get defaults: normalMat becomes the renderer's current material, and
        // targetMat falls back to normalMat, in which case highlighting shows no visible change.
        if (normalMat == null && thisMesh != null) {
            normalMat = thisMesh.material;
        }

        if (targetMat == null && thisMesh != null) {
            targetMat = normalMat;
        }

        if (heroTarget == null && Singleton<HeroChecker>.Instance != null) {
            heroTarget = Singleton<HeroChecker>.Instance.heroCtrl;
        }
    }

    public virtual void OnDestroy() {
        eventSound = null;

        vrAudio = null;

        norAudio = null;

        normalMat = null;

        targetMat = null;

        thisMesh = null;

        ThisCol = null;
        
        heroTarget = null;
    }
	
	// Update is called once per frame
	void LateUpdate () {
        RayObject();
	}

    public virtual void RayObject() {

        // While an action is running the whole check is skipped, so whatever icon state EventMgr
        // holds is left unchanged.
        if (bIsAction) {
            return;
        }

        if (!this.gameObject.activeSelf || ThisCol == null || !ThisCol.enabled) {
            Singleton<EventMgr>.Instance.OffSetIcon(this);

            return;
        }

        // The hero is fetched lazily from HeroChecker; the frame that finds it returns without
        // testing, so the check starts on the next frame.
        if(heroTarget == null) {
            if(Singleton<HeroChecker>.Instance != null) {
                heroTarget = Singleton<HeroChecker>.Instance.heroCtrl;
            }
            
            return;
        }

        if (!heroTarget.bIsTouched) {
            Singleton<EventMgr>.Instance.OffSetIcon(this);

            return;

        }

        lookDir = heroTarget.transform.position - this.transform.position;
        lookDir.Normalize();

        // Casts up to 5 units from this object toward the hero against heroMask; only a first hit
        // on the hero itself counts as a clear line of sight.
        hitCheck = Physics.Raycast(this.transform.position, lookDir, out rayHit, 5.0f, heroMask);
        if (hitCheck) {
            if (rayHit.collider.gameObject.Equals(heroTarget.gameObject)) {

                // The outline distance is measured to the hero's main camera, not to the hero:
                // with the hero hit at 4 units, a camera 2.5 units away gives the outline and one
                // 3.5 units away gives the eye icon.
                if(Vector3.Distance(this.transform.position, heroTarget.mainCamera.transform.position) <= 3.0f) {
                    Singleton<EventMgr>.Instance.VisibleOutline(this.gameObject);
                }
                else if (Singleton<EventMgr>.Instance.gameObject.activeSelf) {
                    Singleton<EventMgr>.Instance.SetEyeIcon(this);
                }
            }
            else {
                Singleton<EventMgr>.Instance.OffSetIcon(this);
            }
        }
        else {
            Singleton<EventMgr>.Instance.OffSetIcon(this);
        }
    }

    public virtual void TouchEvent() {
        Debug.Log("TouchEvent");

        PlayEventSound();
    }

    public virtual bool TargetMaterial() {
		if (thisMesh == null || targetMat == null)
		{
			changeMaterial = false;
			return false;
		}

        thisMesh.material = targetMat;
        changeMaterial = true;

        return true;
    }

    /// <summary>
    /// Only acts while the collider exists and is enabled, so objects with a disabled collider keep
    /// their current material.
    /// </summary>
    public virtual void TargetMaterial(bool b) {
        if (thisCol != null && thisCol.enabled) {
            if (b) {
                TargetMaterial();
            }
            else {
                NormalMaterial();
            }
        }
    }

    public virtual bool NormalMaterial() {
        if (thisMesh == null) {
            return false;
        }
        thisMesh.material = normalMat;
        changeMaterial = false;
        return true;
    }

    public void PlayEventSound() {

        if (eventSound == null) {
            return;
        }

        Singleton<BGMManager>.Instance.PlaySoundEffect(eventSound);
    }
}
