/*
 * On Awake, loads two lightmap textures from Resources and installs them as the scene's lightmaps.
 * The inner island renderer is set to slot 0 and the outer one to slot 1, each with its own scale
 * and offset, so these indices must match the order of the lds array.
 */
using UnityEngine;

public class BakeLightLoader : MonoBehaviour
{
    public MeshRenderer IslandInner;
    public MeshRenderer IslandOuter;

    private void Awake()
    {
        IslandInner.lightmapIndex = 0;
        IslandInner.lightmapScaleOffset = new Vector4(1.009693f, 1.009693f, -0.003965998f, -0.2385243f);
        IslandOuter.lightmapIndex = 1;
        IslandOuter.lightmapScaleOffset = new Vector4(1f, 1f, 0, 0);
        var lds = new LightmapData[2];
        lds[0] = new LightmapData { lightmapColor = Resources.Load("LightData/143/Light-1", typeof(Texture2D)) as Texture2D };
        lds[1] = new LightmapData { lightmapColor = Resources.Load("LightData/143/Light-2", typeof(Texture2D)) as Texture2D };
        LightmapSettings.lightmaps = lds;
    }
}
