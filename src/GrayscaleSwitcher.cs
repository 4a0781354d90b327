using UnityEngine;
using System;

public class GrayscaleSwitcher : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite ui2dSprite;

    [SerializeField]
    private Material material;

    // This property changes status of grayscale effect.
    public bool IsGray
    {
        set
        {
            if (ui2dSprite != null && ui2dSprite.material != null)
            {
                // The shader float becomes 1 when gray and 0 when not.
                ui2dSprite.material.SetFloat("grayPower", Convert.ToInt32(value));
                // Need for update.
                ui2dSprite.enabled = false;
                ui2dSprite.enabled = true;
            }
        }
    }

    private bool isGG;

    // Use this for initialization
    private void Start()
    {
        // Copies the assigned material so the gray value set through IsGray affects only this
        // sprite.
        ui2dSprite.material = new Material(material);
    }
}
