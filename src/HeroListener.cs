using UnityEngine;

/// <summary>
/// Each frame, copies the target's position and facing onto this object; it does nothing while
/// target is null.
/// </summary>
public class HeroListener : MonoBehaviour {
	public Transform target;
	
	// Update is called once per frame
	void Update () {
		if (target == null)
			return;
		transform.position = target.transform.position;
		transform.forward = target.transform.forward;
	}
}
