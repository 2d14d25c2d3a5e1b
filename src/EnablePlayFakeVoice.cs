using UnityEngine;

public class EnablePlayFakeVoice : MonoBehaviour {
	void OnEnable () 
	{
        // Registers this object every time it is enabled, not only the first time.
        Singleton<FakeHelpVoice>.Instance.SetPlayVoice(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    void OnDisable()
    {
    }
}
