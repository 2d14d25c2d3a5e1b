/*
 * Stretches the object along local Y to span Dist minus MinDist and sets the main texture's Y
 * tiling to the same ratio, so the repeating texture tiles rather than stretches.
 */
using UnityEngine;

public class DragableTexture : MonoBehaviour
{
    public float MeshSizeY;
    public float Dist;
    public Vector3 OriginScale = Vector3.zero;
    public float MinDist = 7;

    // Use this for initialization
    private void Start()
    {
        GetComponent<Renderer>().material.mainTexture.wrapMode = TextureWrapMode.Repeat;

        var m = GetComponent<MeshFilter>().mesh;
        var bounds = m.bounds;
        MeshSizeY = bounds.size.y * transform.localScale.y;
    }

    private void Play()
    {
        StartCoroutine(updateRepeatTile());
    }

    private void OnEnable()
    {
        Play();
    }

    private void OnDisable()
    {
        transform.localScale = OriginScale;
    }

    private System.Collections.IEnumerator updateRepeatTile()
    {
        while (true)
        {
            if (MeshSizeY != 0)
            {
                // MeshSizeY 1, Dist 12, MinDist 7 and OriginScale.y 1 give a Y scale of 5 and a
                // tiling of 5; MeshSizeY stays 0 until Start, which runs after the first OnEnable.
                transform.localScale = new Vector3(OriginScale.x, (Dist - MinDist) / MeshSizeY * OriginScale.y,
                    OriginScale.z);
            }

            GetComponent<Renderer>().material.SetTextureScale("_MainTex",
                new Vector2(1f, transform.localScale.y / OriginScale.y));
            yield return new WaitForSeconds(0);
        }
    }
}
