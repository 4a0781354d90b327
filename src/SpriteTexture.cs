/*
 * Points the renderer's material at the sprite's whole texture, then scales and offsets it so only
 * the sprite's rectangle shows.
 */
using UnityEngine;

public class SpriteTexture : MonoBehaviour
{
    public Sprite sprite;

    public void Awake()
    {
        Apply();
    }

    public void Apply()
    {
        sprite = GetComponent<SpriteRenderer>().sprite;
        GetComponent<Renderer>().material.mainTexture = sprite.texture;
        // For example, a 64x32 rect at (128,0) in a 256x256 texture gives scale (0.25,0.125) and
        // offset (0.5,0).
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(sprite.textureRect.width / sprite.texture.width, sprite.textureRect.height / sprite.texture.height);
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(sprite.textureRect.x / sprite.texture.width, sprite.textureRect.y / sprite.texture.height);
    }
}
