/*
 * Scrolls a material's texture horizontally by speed units per second.
 */
using UnityEngine;

public class WaterMove : MonoBehaviour
{
    #region Fields

    public Material waterMat;

    public float speed;

    private float val;

    public string texName = "_MainTex";

    #endregion
    #region Methods

    // Update is called once per frame
    void Update()
    {
        val += speed * Time.deltaTime;
        // Wraps the offset into 0 to 1; at speed 0.5 one full cycle takes 2 seconds.
        var mask = Mathf.Repeat(val, 1);
        waterMat.SetTextureOffset(texName, new Vector2(mask, 0));
    }

    #endregion
}
