/*
 * Handles a drag on the fertilize button. With material id 109 in stock it closes the speed
 * window, creates the hand and sets IsClickedFertilize; otherwise it punches the button and sets
 * WindowIsPunched. Neither flag is cleared in this class.
 */
using UnityEngine;

public class FertilizeButton : MonoBehaviour
{
    public SpeedWindowField window;

    public bool WindowIsPunched { get; set; }
    public bool IsClickedFertilize { get; set; }

    public void FertilizeOnDrag()
    {
        if (Stock.instance.CheckMaterial(109))
        {
            window.CloseWindow();
            window.CreateHand();
            IsClickedFertilize = true;
        }
        else
        {
            window.PunchButton();
            WindowIsPunched = true;
        }
    }
}
