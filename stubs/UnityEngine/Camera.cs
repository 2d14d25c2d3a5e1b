// Plain stand-in for the Unity engine (Camera and Screen: no rendering, only the projection the scripts use),
// written from Unity's documented behaviour; Unity does not run here.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.SceneObjects())
                {
                    if (go.tag != "MainCamera")
                        continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((2f * pos.x / Screen.width - 1f) * tanHalf * aspect, (2f * pos.y / Screen.height - 1f) * tanHalf, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static float dpi { get; internal set; } = 160f;
    }

    public static partial class Host
    {
        /// <summary>Sets the screen's size in pixels and its dots per inch.</summary>
        public static void SetScreen(int width, int height, float dpi = 160f)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
        }
    }
}
