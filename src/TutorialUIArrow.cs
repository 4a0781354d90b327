using System.Collections;
using UnityEngine;

/// <summary>
/// Данные для указательных стрелок. Вместе с Animator отвечают за анимацию указательных стрелок на UI.
/// </summary>
public class TutorialUIArrow : MonoBehaviour
{
    [SerializeField]
    private GameObject ChildArrowObject;
    
    /// <summary>
    /// Loops an iTween punch of 0.3 on y on ChildArrowObject. The method named by
    /// onPunchCompleteMethodName is invoked by name on initiator.
    /// </summary>
    public void Punch(GameObject initiator, string onPunchCompleteMethodName, float time = 1.7f)
    {
        Hashtable args;
        args = new Hashtable();
        args.Add("y", .3);
        args.Add("looptype", iTween.LoopType.loop);
        args.Add("time", time);
        args.Add("oncomplete", onPunchCompleteMethodName);
        args.Add("oncompletetarget", initiator);
        iTween.PunchPosition(ChildArrowObject, args);
    }
}
