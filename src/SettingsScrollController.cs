/*
 * Switches between settings tabs. The clicked button is disabled and moved to the active offset,
 * the other buttons are enabled at the inactive offset, and only the section with the same index
 * is shown. buttonsTransform needs at least as many entries as buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SettingsScrollController : MonoBehaviour
{
    const float ActiveTabOffset = 228.0f;
    const float InActiveTabOffset = 240.0f;
    [SerializeField] private List<UIButton> buttons;

    [SerializeField] private Transform[] buttonsTransform; 

    [SerializeField] private List<GameObject> sectionWindow;   

	void Start ()
	{

        // Opens on the first tab and expects at least three sections; section 0 keeps its scene
        // state.
        buttons.First().isEnabled = false;
	    NGUITools.SetActive(sectionWindow[1], false);
	    NGUITools.SetActive(sectionWindow[2], false);
	}

    public void OnSelectWindow (UIButton clickedButton)
    {
        // If clickedButton is not in the list, IndexOf returns -1, so every button is enabled at
        // the inactive offset and every section is hidden.
        var buttonIndex = buttons.IndexOf(clickedButton);
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].isEnabled = !(buttonIndex == i);
            if (buttonIndex == i)
            {
               buttonsTransform[i].localPosition = new Vector3(buttonsTransform[i].localPosition.x,  ActiveTabOffset);
            }
            else
            {
                buttonsTransform[i].localPosition = new Vector3(buttonsTransform[i].localPosition.x, InActiveTabOffset);
            }
        }
        for (int i = 0; i < sectionWindow.Count; i++)
        {
            NGUITools.SetActive(sectionWindow[i], buttonIndex == i);
        }
    }
}
