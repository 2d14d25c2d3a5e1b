/*
 * Turns the hero to face this object and tilts the main camera toward it, optionally zooming the
 * field of view in and then back out to 60, with hero rotation and movement locked throughout. The
 * component disables itself when finished, so each later enable replays the turn. With PlayOnAwake
 * off, the first enable only caches the hero transform and switches the component off; turns
 * happen only on enables after that.
 */
using System.Collections;
using UnityEngine;

public class HeroLookTarget : MonoBehaviour 
{
	[SerializeField]
	private bool PlayOnAwake = false;
	private bool bIsFirst = false;

	private Transform target;
	/// <summary>
	/// A duration in seconds rather than a rate: rate = 1/speed, so speed 2 makes t reach 1 after
	/// about two seconds, and the zoom-out takes twice as long.
	/// </summary>
	public float speed = 0.0f;

	/// <summary>
	/// The distance from the hero to this object, updated on every frame of the turn.
	/// </summary>
	public float mag = 0.0f;

	[SerializeField]
	private bool bIsZoomIn = false;
	[SerializeField]
	private float zoomFactor;
	[SerializeField]
	private float zoomTime;
	[SerializeField]
	private float zoomOutDelay = 1.0f;

	void OnEnable()
	{
		if (!PlayOnAwake)
		{
			if (bIsFirst)
			{
				StartCoroutine(HeroLookAtTarget());
			}

			else
			{
				DefaultSetting();
			}
		}

		else
		{
			target = Singleton<HeroChecker>.Instance.heroCtrl.transform;

			StartCoroutine(HeroLookAtTarget());
		}
	}

	void DefaultSetting()
	{
		target = Singleton<HeroChecker>.Instance.heroCtrl.transform;

		bIsFirst = true;
		this.enabled = false;
	}

	IEnumerator HeroLookAtTarget()
	{
		Singleton<HeroChecker>.Instance.SetHeroRotAndMove(false, false, false);

		Vector3 dir = this.transform.position - target.position;
		mag = dir.magnitude;
		float t = 0;
		float rate = 1.0f / speed;

		Quaternion heroRot = Quaternion.identity;
		Quaternion camRot = Quaternion.identity;

		while (true)
		{
			t += Time.deltaTime * rate;

			dir = this.transform.position - target.position;
			mag = dir.magnitude;
			Quaternion lookRot = Quaternion.LookRotation(dir);

			// The look rotation is split: the yaw goes to the hero body and the pitch goes to the
			// camera's local rotation, so the camera tilts relative to the hero's heading.
			heroRot = Quaternion.Euler(0.0f, lookRot.eulerAngles.y, 0.0f);
			camRot = Quaternion.Euler(lookRot.eulerAngles.x, 0.0f, 0.0f);

			// Slerps from the current rotation each frame with a smoothstepped t, so the motion
			// eases and lands on heroRot and camRot when t reaches 1.
			target.rotation = Quaternion.Slerp(target.transform.rotation, heroRot, Mathf.SmoothStep(0.0f, 1.0f, t));
			Camera.main.transform.localRotation = Quaternion.Slerp(Camera.main.transform.localRotation, camRot, Mathf.SmoothStep(0.0f, 1.0f, t));

			if(bIsZoomIn)
			{
				// Lerps from the current field of view toward zoomFactor each frame, so the zoom
				// eases in and reaches zoomFactor once t hits 1.
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, zoomFactor, Mathf.SmoothStep(0.0f, 1.0f, t));
			}

			if (t >= 1.0f)
				break;

			yield return null;
		}

		t = 0;
		// The zoom-out uses half the rate and returns to a fixed 60 degrees after zoomOutDelay.
		rate = 1.0f / (speed * 2.0f);
		if (bIsZoomIn)
		{
			if(zoomOutDelay > 0.0f)
			{
				yield return new WaitForSeconds(zoomOutDelay);
			}
			while (true)
			{
				t += Time.deltaTime * rate;

				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 60.0f, Mathf.SmoothStep(0.0f, 1.0f, t));

				if (t >= 1.0f)
					break;

				yield return null;
			}
		}
		Debug.LogError("Ended");
		Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);
		this.enabled = false;
	}
}
