/*
 * Sets the button's normal sprite to the enabled or disabled name and enables or disables the
 * button to match; for example, false applies DisabledSprite and turns the button off.
 */
using UnityEngine;

public class SpriteSwitcher : MonoBehaviour
{
    public string EnabledSprite;
    public string DisabledSprite;
    public UIButton Button;
    public UISprite Sprite;

    public void SwitchSprite(bool isEnabled)
    {
        string spriteName = isEnabled ? EnabledSprite : DisabledSprite;

        Button.normalSprite = spriteName;
        Button.isEnabled = isEnabled;
    }
}
