/*
 * For one second after Start, swings targetObj horizontally and targetCam fully toward this
 * object, with hero rotation and movement locked meanwhile. It runs once and does nothing when
 * either target is missing.
 */
using System.Collections;
using UnityEngine;

public class LookAtThisObject : MonoBehaviour
{
	[SerializeField]
	private Transform targetObj;
	[SerializeField]
	private Transform targetCam;

	private float timeCount = 0.0f;

	[SerializeField]
	private float speed = 1f;

	IEnumerator Start ()
	{
		if (targetObj == null || targetCam == null)
			yield break;

		Singleton<HeroChecker>.Instance.SetHeroRotAndMove(false, false, false);

		while (true)
		{
			Vector3 targetDir = this.transform.position - targetObj.position;
			float step = speed * Time.deltaTime;
			// RotateTowards turns at most step radians per frame, so over the one-second window
			// each transform turns at most about speed radians. With speed 1 that is roughly 57
			// degrees, and any larger gap is left unfinished.
			Vector3 newDir = Vector3.RotateTowards(targetObj.forward, targetDir, step, 0.0f);
			// Zeroing y keeps targetObj upright, so it turns only about the vertical axis.
			newDir.y = 0;

			Debug.DrawRay(targetObj.position, newDir, Color.red);
			targetObj.rotation = Quaternion.LookRotation(newDir);

			Vector3 targetDir2 = this.transform.position - targetCam.position;
			Vector3 newDir2 = Vector3.RotateTowards(targetCam.forward, targetDir2, step, 0.0f);
			targetCam.rotation = Quaternion.LookRotation(newDir2);

			timeCount += Time.deltaTime;
			if (timeCount >= 1f)
				break;
			yield return null;
		}
		Singleton<HeroChecker>.Instance.SetHeroRotAndMove(true, true, true);
		yield return null;

	}

	void OnDestroy()
	{
		this.StopAllCoroutines();

		targetObj = null;
		targetCam = null;
	}
}
