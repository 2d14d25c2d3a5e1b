/*
 * Keeps a fixed pool of arrow objects built from the "ArrowObj" resource prefab and fires the
 * first inactive one when Space is pressed or ShotArrow is called. It also stores the attack mode
 * set by the bow and gun item clicks, and shows or hides a hit marker. Both Awake and Start call
 * Init, and a flag makes sure the pool is built only once. ArrowObj reads atkMode and hides the
 * marker through the singleton instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowManager : Singleton<ArrowManager>
{
    /// <summary>
    /// Set on the first Init call, so the later call from Start returns early and does not rebuild
    /// the pool.
    /// </summary>
    bool bIsInit;
    [SerializeField]
    int arrowCount;

    List<ArrowObj> arrowObjs;
    public AttackMode atkMode;

    public GameObject hitObj;

    protected override void Awake()
    {
        Init();
    }
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    public override void Init()
    {
        if (bIsInit)
        {
            return;
        }
        bIsInit = true;
        SetArrowObjs();
        SetHitVisible(false);
    }

    void SetArrowObjs()
    {
        arrowObjs = new List<ArrowObj>();
        var temp = Resources.Load("ArrowObj");
        for (int i = 0; i < arrowCount; i++)
        {
            GameObject tempObj = Instantiate(temp) as GameObject;
            ArrowObj tempArrow = tempObj.GetComponent<ArrowObj>();
            tempObj.transform.position = Vector3.zero;
            tempObj.transform.rotation = Quaternion.identity;
            tempObj.SetActive(false);
            arrowObjs.Add(tempArrow);
        }
    }

    
    public void OnClickBowItem()
    {
        Debug.LogError("OnClickBowItem");
        atkMode = AttackMode.bow;
    }

    public void OnClickGunItem()
    {
        Debug.LogError("OnClickGunItem");
        atkMode = AttackMode.gun;
    }

    public void VisibleBtn(GameObject obj)
    {
        obj.SetActive(!obj.activeSelf);
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            ShotArrow();
        }
    }

    public void ShotArrow()
    {
        // Uses the first inactive arrow found. If every arrow is active, nothing is fired.
        for(int i =0; i< arrowCount; i++)
        {
            if(!arrowObjs[i].gameObject.activeSelf)
            {
                // The arrow is reset to the origin before activation, because activating it runs
                // ArrowObj.OnEnable, which launches it from there.
                arrowObjs[i].transform.position = Vector3.zero;
                arrowObjs[i].transform.rotation = Quaternion.identity;
                arrowObjs[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    public void SetHitPos(Vector3 vec)
    {
        SetHitVisible(true);
        // The input is scaled by -100 on x and y, so (0.5, -0.2) becomes local (-50, 20, 0).
        hitObj.transform.localPosition = new Vector3(vec.x* -100, vec.y* -100, 0);
    }

    public void SetHitVisible(bool b)
    {
        hitObj.SetActive(b);
    }

    public void AllVisibleOff()
    {
        for(int i =0; i< arrowCount; i++)
        {
            
            arrowObjs[i].gameObject.SetActive(false);
        }
    }
}
