using UnityEngine;

/// <summary>
/// Builds what a scene would hold for the tests, and feeds touches over frames.
/// </summary>
public static class TestScene
{
    // A 100 x 100 floor whose top is at y = 0.
    public static GameObject Floor()
    {
        GameObject floor = new GameObject("Floor");
        floor.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        return floor;
    }

    // The hero as scenes hold it: tagged "Hero" on layer 10 (one of BaseEvent's hero layers 10, 16,
    // 17), with its audio children and the main camera. Its Start runs in the first frame.
    public static HeroController Hero(Vector3 position)
    {
        GameObject hero = new GameObject("Hero");
        hero.tag = "Hero";
        hero.layer = 10;
        hero.transform.position = position;
        hero.AddComponent<CharacterController>();
        hero.AddComponent<CapsuleCollider>();
        foreach (string name in new[] { "FootAudio", "Mouth", "WallAudio" })
        {
            Child(hero, name).AddComponent<AudioSource>();
        }
        GameObject camera = Child(hero, "Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return hero.AddComponent<HeroController>();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static AudioClip Clip(float seconds)
    {
        return AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);
    }

    // One finger goes down at from, then is held at to for the given frames, then lifts.
    public static void Drag(Vector2 from, Vector2 to, int frames, int finger = 0)
    {
        Host.SetTouch(finger, from);
        Host.Frame();
        Host.SetTouch(finger, to);
        Host.RunFrames(frames);
        Host.ReleaseTouch(finger);
        Host.Frame();
    }

    public static void Tap(Vector2 at)
    {
        Drag(at, at, 0);
    }
}
