/*
 * Shows a tooltip for a target object after it has been held for a short delay, and hides it on
 * release. OnPress reads the target's ITipInfo on each press and ignores targets whose Sid is -1.
 * It then records the pressed state and starts the delayed coroutine. Because the coroutine checks
 * that state after the delay, a release before the delay ends leaves the tip hidden.
 */
using UnityEngine;
using System.Collections;
using DebugLogger = CustomLogger.DebugLogger;

public class TipComponent : MonoBehaviour
{
    private ITipInfo _tipInfo;

    [SerializeField]
    private GameObject _targetObject;
    private bool _isPressed;

    [SerializeField]
    private float _showTipDelayTime = 0.12f;

    protected void OnPress(bool isPressed)
    {
        _tipInfo = _targetObject.GetComponent<ITipInfo>();
        if (_tipInfo == null)
        {
            DebugLogger.Error(this, "TipComponent: Target Object is not have ITipInfo Interface!", CustomLogger.LogColor.Red);
            return;
        }

        if (_tipInfo.Sid == -1)
        {
            return;
        }

        _isPressed = isPressed;
        if (isPressed)
        {
            StartCoroutine(ShowTipDelayed());
        }
        else
        {
            StopCoroutine(ShowTipDelayed());
            HideTip();
        }
    }

    private IEnumerator ShowTipDelayed()
    {
        yield return new WaitForSeconds(_showTipDelayTime);

        if (_isPressed)
        {
            ShowTip();
        }
        else
        {
            HideTip();
        }
    }

    private void ShowTip()
    {
        Vector3 inputPosition = InputController.InputPosition;
        // Anchors the tip to the target's parent, places it at the current input position and
        // passes the Sid as a string key.
        ToolTipManager.instance.ShowToolTipBySidAutoDescription(_targetObject.transform.parent.gameObject, _targetObject, _tipInfo.Sid.ToString(), new Vector2(20, 75), new Vector2(1, 1), inputPosition);
    }

    private void HideTip()
    {
        ToolTipManager.instance.HideToolTip();
    }
}
