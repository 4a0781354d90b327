/*
 * On start, replaces the alpha of every pixel in up to the first three mip levels of the sprite's
 * texture with a rising ramp, keeping each pixel's RGB.
 */
using UnityEngine;

public class AlphaMask : MonoBehaviour
{
    public Texture2D targetTexture;
    public Texture2D originalTexture;
    public Texture2D tmpTexture;
    
    // Use this for initialization
    void Start ()
    {
        var tex = GetComponent<SpriteRenderer>().sprite.texture;
        Color[] levelColors = new Color[] { Color.red, Color.green, Color.blue };
        var maxMipmapLevel = Mathf.Min(3, tex.mipmapCount);
        for (int i = 0; i < maxMipmapLevel; i++)
        {
            var pixels = tex.GetPixels(i);
            float alpha = 0f;
            int counter = 0;
            for(int j = 0; j < pixels.Length; j++) 
            {
                if(counter == 100)
                {
                    counter = 0;
                }
                pixels[j] = new Color(pixels[j].r, pixels[j].g, pixels[j].b, alpha);
                // In each level, alpha starts at 0 and grows by 0.000005 per pixel, so pixel
                // 200000 of a level gets alpha 1.
                alpha += 0.000005f;
                counter++;
            }
            tex.SetPixels(pixels, i);
        }
 
        // Passing false skips mipmap recalculation, so each level keeps its own edited pixels.
        tex.Apply(false);
    }
}
