/*
 * Maps the ground under a footstep to a footstep sound. On a terrain collider it reads the splat
 * weights at the position and takes the name of the strongest texture layer. On other colliders it
 * raycasts down and takes the main texture name of the material on the hit submesh. That name is
 * matched against footTextureTypes, and the matching index selects the clip array in footTypes,
 * from which GetFootStep draws a clip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An inspector entry that pairs a name with the footstep clips for one surface;
/// GetAllFootStepTypeName returns these names in list order.
/// </summary>
[System.Serializable]
public class FootInfo
{
    [SerializeField]
    private string textureName; // TextureName

    public string TextureName
    {
        get
        {
            return textureName;
        }
    }

    [SerializeField]
    private AudioClip[] footAudios; // AudioClip

    public AudioClip[] FootAudios
    {
        get
        {
            return footAudios;
        }
    }
}

/// <summary>
/// An inspector entry naming a ground texture; a surface matches it when the surface's texture name
/// equals this texture's name.
/// </summary>
[System.Serializable]
public class FootTextureInfo
{
    [SerializeField]
    private Texture2D footTexture; // Texture
    public Texture2D FootTexture
    {
        get
        {
            return footTexture;
        }
    }
    [SerializeField]
    private string footStepType; // FootType
    public string FootStepType
    {
        get
        {
            return footStepType;
        }
    }
}

public class FootDBManager : MonoBehaviour {

    private bool bIsInit = false;
    [SerializeField]
    private List<FootInfo> footTypes;
    [SerializeField]
    private List<FootTextureInfo> footTextureTypes;

    private int rnd;

    private void Awake()
    {
        Init();
    }

    void Start () {
        Init();
	}

    public void Init()
    {
        if(bIsInit)
        {
            return;
        }
        bIsInit = true;
    }

    private void OnDestroy()
    {
        if(footTypes != null)
        {
            footTypes.Clear();
            footTypes = null;
        }

        if(footTextureTypes != null)
        {
            for (int i = 0; i < footTextureTypes.Count; i++)
            {
                if(footTextureTypes[i] != null)
                {
                    footTextureTypes[i] = null;
                }
            }
            footTextureTypes.Clear();
            footTextureTypes = null;
        }
    }

    public AudioClip GetFootStep(Collider groundCollider, Vector3 worldPos)
    {
        int index = GetFootTypeIndex(groundCollider, worldPos);
        // A surface whose texture name matches no entry gives no clip.
        if(index == -1)
        {
            return null;
        }
        AudioClip[] footAudios = footTypes[index].FootAudios;
        if (footAudios.Length == 1)
        {
            return footAudios[0];
        }
        // Draws from indices 1 to Length-1 and swaps the pick into slot 0, so the clip just
        // returned cannot be chosen on the next step. With clips {A,B,C}, rnd 2 returns C and the
        // array becomes {C,B,A}, so the next call picks B or A. The swap reorders the
        // inspector-assigned array in place.
        rnd = Random.Range(1, footAudios.Length);
        AudioClip tempAudio = footAudios[rnd];
        footAudios[rnd] = footAudios[0];
        footAudios[0] = tempAudio;
        return tempAudio;
    }

    public string[] GetAllFootStepTypeName()
    {
        string[] str = new string[footTypes.Count];
        for (int i = 0; i < str.Length; i++)
        {
            str[i] = footTypes[i].TextureName;
        }
        return str;
    }

    /// <summary>
    /// Same lookup as the two-argument overload, except that for mesh surfaces it raycasts with the
    /// caller's ray.
    /// </summary>
    private int GetFootTypeIndex(Ray ray, Collider col, Vector3 worldPos)
    {
        string str = string.Empty;
        if (col.GetType() == typeof(TerrainCollider))
        {
            Terrain terrain = col.GetComponent<Terrain>();
            TerrainData terrainData = terrain.terrainData;
            float[] textureMix = GetTerrainTextureMix(worldPos, terrainData, terrain.GetPosition());
            int mostTexIndex = GetTextureIndex(worldPos, textureMix);
            str = terrainData.splatPrototypes[mostTexIndex].texture.name;
        }
        else
        {
            str = GetMeshMaterialAtPoint(worldPos, ray);
        }

        for (int i = 0; i < footTextureTypes.Count; i++)
        {
            if (str.Equals(footTextureTypes[i].FootTexture.name))
            {
                return i;
            }
        }

        return -1;
    }
    
    private int GetFootTypeIndex(Collider col, Vector3 worldPos)
    {
        string str = string.Empty;
        if(col.GetType() == typeof(TerrainCollider))
        {
            Terrain terrain = col.GetComponent<Terrain>();
            TerrainData terrainData = terrain.terrainData;
            float[] textureMix = GetTerrainTextureMix(worldPos, terrainData, terrain.GetPosition());
            int mostTexIndex = GetTextureIndex(worldPos, textureMix);

            try
            {
                str = terrainData.splatPrototypes[mostTexIndex].texture.name;             
            }
            catch(System.IndexOutOfRangeException e)
            {
                Debug.Log("Error : " + e);
            }
        }
        else
        {
            // A zero-direction ray tells GetMeshMaterialAtPoint to cast straight down from the
            // foot position.
            str = GetMeshMaterialAtPoint(worldPos, new Ray(Vector3.zero, Vector3.zero));
        }

        // The first entry whose texture name matches wins; -1 means no entry matched.
        for (int i = 0; i < footTextureTypes.Count; i++)
        {
            if(str.Equals(footTextureTypes[i].FootTexture.name))
            {
                return i;
            }
        }

        return -1;
    }

    public float GetFootDistanceBetWeenTime(Collider col, Vector3 worldPos)
    {
        string str = string.Empty;
        if (col.GetType() == typeof(TerrainCollider))
        {
            Terrain terrain = col.GetComponent<Terrain>();
            TerrainData terrainData = terrain.terrainData;
            float[] textureMix = GetTerrainTextureMix(worldPos, terrainData, terrain.GetPosition());
            int mostTexIndex = GetTextureIndex(worldPos, textureMix);

            try
            {
                str = terrainData.splatPrototypes[mostTexIndex].texture.name;
            }
            catch (System.IndexOutOfRangeException e)
            {
                Debug.Log("Error : " + e);
            }
        }
        else
        {
            str = GetMeshMaterialAtPoint(worldPos, new Ray(Vector3.zero, Vector3.zero));
        }
        return 1.0f;
    }

    private string GetMeshMaterialAtPoint(Vector3 worldPos, Ray ray)
    {
        // Starting the ray 0.01 above the point means a foot position that lies exactly on the
        // surface does not begin inside it, so the downward ray still hits that surface.
        if(ray.direction == Vector3.zero)
        {
            ray = new Ray(worldPos + Vector3.up * 0.01f, Vector3.down);
        }
        
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit))
        {
            return string.Empty;
        }
        Renderer renderer = hit.collider.GetComponent<Renderer>();
        MeshCollider meshCollider = hit.collider as MeshCollider;

        if (renderer == null || renderer.sharedMaterial == null || renderer.sharedMaterial.mainTexture == null)
        {
            return string.Empty;
        }

        // A hit on a convex or non-mesh collider reports no triangle index, so the renderer's main
        // material is used instead.
        if (!meshCollider || meshCollider.convex)
        {
            return renderer.material.mainTexture.name;
        }

        // Finds the submesh that holds the hit triangle by comparing its three vertex indices, in
        // order, with each submesh's triangle list; submesh i draws with renderer material i. For
        // example, hit triangle 5 reads mesh.triangles[15] to [17].
        int material = -1;
        Mesh mesh = meshCollider.sharedMesh;
        int trianlgeIndex = hit.triangleIndex;
        int v0 = mesh.triangles[trianlgeIndex * 3 + 0];
        int v1 = mesh.triangles[trianlgeIndex * 3 + 1];
        int v2 = mesh.triangles[trianlgeIndex * 3 + 2];
        for (int i = 0, c = mesh.subMeshCount; i < c; i++)
        {
            int[] triangles = mesh.GetTriangles(i);

            for (int j = 0; j < triangles.Length; j += 3)
            {
                if (triangles[j] == v0 &&
                    triangles[j + 1] == v1 &&
                    triangles[j + 2] == v2)
                {
                    material = i;
                    break;
                }
            }

            if (material != -1)
            {
                break;
            }
        }

        string str = renderer.materials[material].mainTexture.name;
        return str;
    }
    
    private float[] GetTerrainTextureMix(Vector3 worldPos, TerrainData terrainData, Vector3 terrainPos)
    {
        // Converts the world position to alphamap cell coordinates: with the terrain at x 0,
        // size.x 100 and alphamapWidth 512, worldPos.x 25 gives 25/100*512 = cell 128.
        int mapX = (int)((worldPos.x - terrainPos.x) / terrainData.size.x * terrainData.alphamapWidth);
        int mapZ = (int)((worldPos.z - terrainPos.z) / terrainData.size.z * terrainData.alphamapHeight);

        // A 1x1 read returns a [1,1,layers] array, so the third dimension gives the number of
        // texture layers and each entry is that layer's weight in this cell.
        var splatmapData = terrainData.GetAlphamaps(mapX, mapZ, 1, 1);

        float[] cellMix = new float[splatmapData.GetUpperBound(2) + 1];

        for (int n = 0; n < cellMix.Length; ++n)
        {
            cellMix[n] = splatmapData[0, 0, n];
        }
        return cellMix;
    }

    /// <summary>
    /// Returns the layer with the highest weight and keeps the earlier layer on a tie; the mix
    /// {0.2, 0.7, 0.1} gives 1, and an all-zero mix gives 0.
    /// </summary>
    private int GetTextureIndex(Vector3 worldPos, float[] textureMix)
    {
        float max = 0.0f;
        int maxIndex = 0;
        for (int i = 0; i < textureMix.Length; i++)
        {
            if(textureMix[i] > max)
            {
                maxIndex = i;
                max = textureMix[i];
            }
        }
        return maxIndex;
    }
}
