/*
 * Shows or hides two paging arrows and centers a scroll on one button of a list. With nine or
 * fewer buttons the arrows are hidden and scrolling is disabled. Otherwise the requested button
 * number is clamped, so the centered button keeps four neighbours on each side. Initialization
 * must be called, and Start must have run, before UpdateButtonScroll is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaginatorScroll : MonoBehaviour
{
    [SerializeField] private UIScrollView scroll;
    private List<GameObject> allButtonsObjects;
    private UICenterOnChild centerOnCh;
    private UIGrid grid;
    public GameObject leftArrow;
    public GameObject rightArrow;

    private void Start()
    {
        centerOnCh = GetComponentInChildren<UICenterOnChild>();
        grid = scroll.GetComponentInChildren<UIGrid>();
    }

    public void Initialization(List<GameObject> buttons)
    {
        allButtonsObjects = buttons;
    }

    /// <summary>
    /// buttonNumber is 1-based. Example with 12 buttons: number 3 hides the left arrow and is
    /// raised to 5, which centers index 4. Number 10 hides the right arrow and is lowered to 8,
    /// which centers index 7.
    /// </summary>
    public void UpdateButtonScroll(int buttonNumber)
    {
        if (allButtonsObjects.Count <= 9)
        {
            NGUITools.SetActive(leftArrow, false);
            NGUITools.SetActive(rightArrow, false);
            if (scroll.enabled)
            {
                scroll.enabled = false;
            }

            return;
        }

        NGUITools.SetActive(leftArrow, true);
        NGUITools.SetActive(rightArrow, true);
        scroll.enabled = true;
        if (buttonNumber <= 5)
        {
            NGUITools.SetActive(leftArrow, false);
        }
        else if (buttonNumber >= allButtonsObjects.Count - 4)
        {
            NGUITools.SetActive(rightArrow, false);
        }

        if (buttonNumber < 5)
        {
            buttonNumber = 5;
        }
        else if (buttonNumber > allButtonsObjects.Count - 4)
        {
            buttonNumber = allButtonsObjects.Count - 4;
        }

        centerOnCh.CenterOn(allButtonsObjects[buttonNumber - 1].transform);
    }
}
