/*
 * IsVisible's setter toggles the glow object and the optional particles. It also starts looping
 * ping-pong scale tweens on the button (to 1.4) and the optional buttonGlow (to 1.3), or stops
 * them when hidden.
 */
using UnityEngine;

public class GlowController : MonoBehaviour
{
    public GameObject Glow;
    public GameObject button;
    public GameObject buttonGlow;
    public GameObject particles;
    private bool is_visible = false;
    public bool IsVisible
    {
        get
        {
            return is_visible;
        }
        set
        {
            is_visible = value;
            NGUITools.SetActive(Glow, value);
            // A null button skips all tween handling, including buttonGlow's.
            if (button != null)
            {
                if (is_visible)
                {
                    iTween.ScaleTo(button, iTween.Hash("name", "SellElement", "y", 1.4f, "x", 1.4f, "time", 1f,
                                                       "easetype", iTween.EaseType.linear, "looptype",
                                                       iTween.LoopType.pingPong));
                    if (buttonGlow != null)
                    {
                        iTween.ScaleTo(buttonGlow, iTween.Hash("name", "ButtonGlow", "y", 1.3f, "x", 1.3f, "time", 1f,
                                                           "easetype", iTween.EaseType.linear, "looptype",
                                                           iTween.LoopType.pingPong));
					}
                }
                // Stopping happens only when an iTween component exists; the button's scale is
                // left where the tween stopped.
                if (!is_visible && button.GetComponent<iTween>() != null)
                {
                    iTween.Stop(button);
                }
                if (!is_visible && buttonGlow != null && buttonGlow.GetComponent<iTween>() != null)
                {
                    iTween.Stop(buttonGlow);
                    // Only buttonGlow gets its scale reset to one after stopping.
                    buttonGlow.transform.localScale = Vector3.one;
                }
            }
            if (particles != null)
            {
                if (is_visible)
                {
                    NGUITools.SetActive(particles, true);
                }
                if (!is_visible)
                {
                    NGUITools.SetActive(particles, false);
                }
            }
        }
    }
}
