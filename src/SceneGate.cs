using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scene change on an object tagged "SceneGate": the hero walking into it loads SceneName, or
/// the scenes of listScenes one gate after another (HeroController.OnCollisionEnter).
/// </summary>
public class SceneGate : MonoBehaviour
{
    public string SceneName;
    // Where the next gate leads after SceneName (MainManager.SceneLoad).
    public string ReturnToSceneName;
    public LoadMode LoadMode;
    public List<string> listScenes;
}

// How MainManager loads a scene: scenes load whole, replacing the one before.
public enum LoadMode
{
    Single,
}
