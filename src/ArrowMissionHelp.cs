/*
 * Clears QuestTipsControllerManager's HasArrow flag whenever this component is destroyed.
 */
using UnityEngine;

public class ArrowMissionHelp : MonoBehaviour
{

	public void OnDestroy()
    {
        QuestTipsControllerManager.instance.HasArrow = false;
    }
}
