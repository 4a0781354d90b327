/*
 * Scrolls a material's texture offset along x by speed per second. val keeps growing and
 * Mathf.Repeat wraps it, so 1.25 becomes 0.25.
 */
using UnityEngine;

public class WaterFallTest : MonoBehaviour
{
    public Material waterMat;
    public string texName = "_MainTex";
    public float speed;

    private float val;

    // Update is called once per frame
    private void Update()
    {
        val += speed * Time.deltaTime;
        var roundVal = Mathf.Repeat(val, 1);

        waterMat.SetTextureOffset(texName, new Vector2(roundVal, 0));
    }
}
