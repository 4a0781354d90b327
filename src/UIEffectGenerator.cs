/*
 * Static entry points that attach effect components. The drop effect runs on a new standalone
 * object placed at the target's position. Highlight and mark attach to the target itself and,
 * unless overAnim is set, refuse to start when one is already on it.
 */
using UnityEngine;

public class UIEffectGenerator
{
    public static void PlayEffectDropMaterials(GameObject targetUIObject, int materialSid, int materialCount)
    {
        GameObject UIEffectInitiatorObject = new GameObject("UIEffectDropMaterialInitiatorObject");
        UIEffectInitiatorObject.transform.position = targetUIObject.transform.position;
        UIEffectDropMaterialComponent UIEffectDropMaterialComponent = UIEffectInitiatorObject.AddComponent<UIEffectDropMaterialComponent>();
        UIEffectDropMaterialComponent.PlayEffect(UIEffectInitiatorObject, materialSid, materialCount);
    }

    /// <summary>
    /// Returns whether an effect started. It is false when one already exists and overAnim is
    /// false, or when the target is inactive.
    /// </summary>
    public static bool PlayEffectHighlight(GameObject targetUIObject, bool overAnim = false)
    {
        if (targetUIObject.GetComponent<UIEffectHighlightComponent>() == null || overAnim)
        {
            UIEffectHighlightComponent UIEffectHighlightComponent = targetUIObject.AddComponent<UIEffectHighlightComponent>();
            return UIEffectHighlightComponent.PlayEffect(targetUIObject.transform);            
        }

        return false;
    }

    /// <summary>
    /// time sets the punch duration; shift and scale set the arrow's local position and scale under
    /// the target.
    /// </summary>
    public static bool PlayEffectMark(GameObject targetUIObject, float time, Vector2 shift, Vector2 scale, bool overAnim = false)
    {
        if (targetUIObject.GetComponent<UIEffectMarkComponent>() == null || overAnim)
        {
            UIEffectMarkComponent UIEffectMarkComponent = targetUIObject.AddComponent<UIEffectMarkComponent>();
            return UIEffectMarkComponent.PlayEffect(targetUIObject.transform, time, shift, scale);
        }

        return false;
    }
}
