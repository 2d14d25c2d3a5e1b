/*
 * Loading indicator UI singleton. Open places it under the object tagged "UIRoot", resets its
 * local position and scale, and hides the spinner until a delay has passed; Update then shows the
 * spinner and turns it around z. Both timings use realtimeSinceStartup, so the delay and the spin
 * go on even when timeScale is zero.
 */
using UnityEngine;

public class WaitIndicator : Singleton_PrefabUI<WaitIndicator>
{
    private GameObject	Indicator = null;
	private float		OpenTime = 0.0f;
	private Vector3		vRot = Vector3.zero;
	
	private const float SnapAngle = 0f;
	private const float RotSpeed = 540f;

	void Start() 
	{
	}

    public override void Init() {
        base.Init();
    }

    public void Open( float fOpenDelayTime = 0.5f )
    {
        base.OpenWindow();

        GameObject UIRoot = GameObject.FindGameObjectWithTag("UIRoot").gameObject;
        this.transform.parent = UIRoot.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;

        if(Indicator == null) {
            Init();
            Indicator = this.transform.Find("Panel/indicator").gameObject;
        }
        Indicator.SetActive(false);
        // The spinner appears only once real time reaches this point, so a wait shorter than
        // fOpenDelayTime never shows it.
        OpenTime = Time.realtimeSinceStartup + fOpenDelayTime;
        vRot = Indicator.transform.localEulerAngles;
    }

    public void Close() {
        base.CloseWindow(true);
    }

	void Update() 
	{
		if( Indicator == null )
			return;

		if( OpenTime <= Time.realtimeSinceStartup && !Indicator.activeSelf )
		{
			Indicator.SetActive(true);
		}

		if( Indicator.activeSelf )
		{
			// The angle is taken from absolute time at 540 degrees per second rather than added
			// frame by frame, so the speed is the same at any frame rate.
			vRot.z = Time.realtimeSinceStartup * RotSpeed;
			Indicator.transform.localEulerAngles = vRot;
		}
	}
}
