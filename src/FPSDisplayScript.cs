/*
 * Sets a 30 fps target and then destroys its own game object in Start, so the smoothed frame-time
 * readout drawn by Update and OnGUI stops once Start has run.
 */
using UnityEngine;

public class FPSDisplayScript : MonoBehaviour
{
    private float deltaTime;

    private void Start()
    {
        Application.targetFrameRate = 30;

        DestroyImmediate(gameObject);
    }

    private void Update()
    {
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    private void OnGUI()
    {
        var w = Screen.width;
        var h = Screen.height;

        var style = new GUIStyle();

        var rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Integer math: a 1080-pixel screen gives a 21-pixel font.
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(1f, 1f, 1f, 1f);

        var msec = deltaTime * 1000.0f;
        var fps = 1.0f / deltaTime;
        var text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
