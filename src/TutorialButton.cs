/*
 * Tracks presses of a tutorial button. Each enable schedules CheckButton 0.1 seconds later; it
 * re-arms the button and, during the teach phase with an arrow prefab assigned, places a
 * help-arrow tip beside it. A press hides the arrow and plays the click sound. For any object not
 * named "PutButton", a press also raises OnTutorialButtonClicked, clears the window queue and
 * latches, so further presses are ignored until the next enable.
 */
using System;

using UnityEngine;

/// <summary>
/// Класс для отслеживания нажатия тутор. кнопки (например "О, нет Дикси")
/// </summary>
public class TutorialButton : MonoBehaviour
{
    [SerializeField]
    private bool arrowOnTop = false;
    [SerializeField]
    private GameObject helpArrow;
    private Tip arrw_tip;
    private bool wasClicked = false;
    public static event System.Action OnTutorialButtonClicked;

    public void TutorialButtonClicked()
    {
        if(wasClicked) { return; }
        HideArrow();
        SoundManager.Instance.PlaySingle("Click");
        if(gameObject.name == "PutButton")
            return;
        if(OnTutorialButtonClicked != null)
            OnTutorialButtonClicked();
        WindowManager.instance.ClearQueue();
        wasClicked = true;
    }

    void OnEnable()
    {
        Invoke("CheckButton", 0.1f);
    }

    void CheckButton()
    {
        wasClicked = false;

        if (!WorldManager.instance.IsTeachPhase)
            return;

        if (helpArrow == null) return;

        ShowArrow();
    }

    void ShowArrow()
    {
        if(arrowOnTop)
            arrw_tip = Tip.PutTipUI(gameObject, helpArrow, "parSize", new Vector2(200, 65f), "dir", ArrowUITip.Direction.Top);
        else arrw_tip = Tip.PutTipUI(gameObject, helpArrow, "parSize", new Vector2(100, 65f), "dir", ArrowUITip.Direction.Left);
    }

    void HideArrow()
    {
        if (arrw_tip != null && arrw_tip.gameObject != null)
        {
            Destroy(arrw_tip.gameObject);
        }
    }
}
