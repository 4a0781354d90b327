/*
 * Scrolls a material's texture offset on both axes at their own speeds, each wrapped into 0 to 1.
 * For example, a speed of (0.5, 0) moves x half a tile per second.
 */
using UnityEngine;

public class WaterFallTestXY : MonoBehaviour
{
    public Material waterMat;
    public string texName = "_MainTex";
    public Vector2 speed;

    private Vector2 valXY;

    // Update is called once per frame
    private void Update()
    {
        valXY.x += speed.x * Time.deltaTime;
        var roundValX = Mathf.Repeat(valXY.x, 1);

        valXY.y += speed.y * Time.deltaTime;
        var roundValY = Mathf.Repeat(valXY.y, 1);

        waterMat.SetTextureOffset(texName, new Vector2(roundValX, roundValY));
    }
}
