/*
 * Resolves the GameObject a tutorial step acts on from its parameters, and offers a lazily found
 * scene instance. getTarget picks by SID and ID: when both are positive, it looks up a unit. A
 * positive SID with ID 0 takes the unit currently active for replacing. Anything else searches by
 * Name, first among scene objects and then among window instances. Lookups that find nothing
 * return null.
 */
using TutorialScripts.NewCutScene;
using UnityEngine;

public class TutorialTargetManager : MonoBehaviour
{
    public static TutorialTargetManager instance
    {
        get
        {
            // Cached after the first successful FindObjectOfType; while none exists, it stays null
            // and is searched for again on each access.
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<TutorialTargetManager>();
            }
            return mInstance;
        }
    }
    private static TutorialTargetManager mInstance;

    public static GameObject getTarget(BaseParameters parameters)
    {
        if (parameters.SID > 0 && parameters.ID > 0)
        {
            return getTargetByID(parameters);
        }
        else if (parameters.SID > 0 && parameters.ID == 0)
        {
            // E.g. SID 12 with ID 0 ignores Name and returns the unit picked for replacing.
            return RaycastThrow.Instance.activeUnitForReplace;
        }
        else
        {
            return getTargetByName(parameters);
        }
    }

    public static GameObject getMainPanelTarget()
    {
        GameObject target = null;
        target = GameObject.Find("MainPanel");
        return target;
    }

    private static GameObject getTargetByID(BaseParameters parameters)
    {
        GameObject target = null;
        Unit unit = UnitsManager.instance.FindById(parameters.SID, parameters.ID);

        if (unit != null)
        {
            target = unit.gameObject;
        }

        return target;
    }

    private static GameObject getTargetByName(BaseParameters parameters)
    {
        GameObject target = null;

        // GameObject.Find matches only active objects, so an inactive one falls through to the
        // window lookup.
        target = GameObject.Find(parameters.Name);

        if (target == null)
        {
            var window = WindowManager.instance.GetWindowInstance(parameters.Name);
            if (window != null)
            {
                target = window.gameObject; //NOTE WE NEED сoncrete gameObject of window to trigger its actions
            }
        }

        return target;
    }
}
