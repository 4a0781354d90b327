/*
 * Cycles a ribbon sprite through "Frame1" to "Frame12", one frame every 0.1 s while the component
 * is enabled, and sets the ribbon label to localized text on Start.
 */
using UnityEngine;
using System.Collections;

public class RibbonAnimation : MonoBehaviour
{
    private float waitTime = 0.1f;
    [SerializeField] private UILabel ribbonLabel;
    [SerializeField] private UISprite ribbonSprite;

    /// <summary>
    /// frame is kept across disable and enable, so the animation picks up where it stopped.
    /// </summary>
    private int frame = 1;

    void OnEnable()
    {
        StartCoroutine("RibbonAnim");
    }
    
	void Start () {
        ribbonLabel.text = Lang.localeDictionary["flash:1507732821170"];
	}

    IEnumerator RibbonAnim()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(waitTime);
            ribbonSprite.spriteName = "Frame" + frame.ToString();
            frame++;
            if (frame > 12)
                frame = 1;
        }  
    }

    void OnDisable()
    {
        StopCoroutine("RibbonAnim");
    }
}
