/*
 * Switches the progress bar between its state objects: one none object, plus one object each for
 * empty, work and take. GetState first hides every state and shows the none object. It then shows
 * the requested state, hides the none object again and returns that state. An unmatched state
 * returns null and leaves only the none object visible.
 */
using CustomLogger;
using UnityEngine;

public class ProgressBarStateFactoryUI : MonoBehaviour
{
    [SerializeField]
    private GameObject noneState;

    [SerializeField]
    private ProgressBarEmptyStateUI emptyState;

    [SerializeField]
    private ProgressBarWorkStateUI workState;

    [SerializeField]
    private ProgressBarTakeStateUI takeState;

    public ProgressBarStateUI GetState(ProgressBarState state)
    {
        DisableAll();

        ProgressBarStateUI targetState = null;

        switch (state)
        {
            case ProgressBarState.Work:
                targetState = this.workState;
                break;
            case ProgressBarState.Empty:
                targetState = this.emptyState;
                break;
            case ProgressBarState.Take:
                targetState = this.takeState;
                break;
        }

        if (targetState != null)
        {
            NGUITools.SetActive(targetState.gameObject, true);
            NGUITools.SetActive(noneState, false);
        }
        return targetState;
    }

    /// <summary>
    /// Shows only the none object.
    /// </summary>
    public void SetEmptyState()
    {
        DisableAll();
    }

    private void DisableAll()
    {
        NGUITools.SetActive(noneState, true);
        NGUITools.SetActive(emptyState.gameObject, false);
        NGUITools.SetActive(workState.gameObject, false);
        NGUITools.SetActive(takeState.gameObject, false);
    }
}
