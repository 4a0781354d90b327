/*
 * Shows a tutorial overlay in one of two modes. One is a crash animation that fades clouds in and
 * out and closes the window after five seconds. The other is a dialog with a tap prompt that
 * clears the window queue after a wait. OpenWindow reads the wait time and skip flag from its
 * parameters and always opens the dialog mode with quest id 0. ContinueWait restarts the close
 * timer with a new length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TutorialWindow : Window
{
    [SerializeField]
    private UILabel tutorialTapText;
    [SerializeField]
    private TweenAlpha[] tweenClouds;
    [SerializeField]
    private GameObject tapBack;
    [SerializeField]
    private GameObject crashAnimVariant;
    [SerializeField]
    private GameObject dialogBoxVariant;
    private Coroutine _closeWindowCoroutine;
    private float _waitTime = 3.3f;
    private JsonData questData;

    private void InitializeWindow(int questId, float waitToCloseTime = 3.3f, bool skipEnabled = true)
    {
        // Half a second is added to the requested wait, so the default 3.3 becomes 3.8 seconds.
        _waitTime = waitToCloseTime + 0.5f;
        // Quest id -1 selects the crash animation and hides the tap prompt. _closeWindowCoroutine
        // is only set in the other branch, which ContinueWait relies on.
        if (questId == -1)
        {
            NGUITools.SetActive(crashAnimVariant, true);
            NGUITools.SetActive(dialogBoxVariant, false);

            StartCoroutine(CrashAnimation());
            NGUITools.SetActive(tapBack, false);
            tutorialTapText.text = string.Empty;
        }
        else
        {
            NGUITools.SetActive(tapBack, true);
            tutorialTapText.text = Lang.localeDictionary["flash:1479833403394"];
            _closeWindowCoroutine = StartCoroutine(WaitToCloseWindow());

            NGUITools.SetActive(dialogBoxVariant, skipEnabled);
            NGUITools.SetActive(crashAnimVariant, false);
            NGUITools.SetActive(tutorialTapText.parent.gameObject, skipEnabled);
            // Quest 3 keeps the dialog and its timer but removes the tap prompt.
            if (questId == 3)
            {
                NGUITools.SetActive(tapBack, false);
                tutorialTapText.text = string.Empty;
            }
        }
    }

    public void ContinueWait(float waitToCloseTime = 3.3f)
    {
        _waitTime = waitToCloseTime + 0.5f;
        // The pending timer is stopped before a new one starts, so only one ClearQueue stays
        // scheduled.
        StopCoroutine(_closeWindowCoroutine);
        _closeWindowCoroutine = StartCoroutine(WaitToCloseWindow());
    }

    IEnumerator CrashAnimation()
    {
        StartCoroutine(FlyingClouds());
        // The clouds fade in over 1.5 seconds and start reversing at four seconds, so the window
        // closes half a second into the reverse fade.
        yield return new WaitForSeconds(5f);
        CloseWindow();
    }

    IEnumerator FlyingClouds()
    {
        foreach (TweenAlpha tweenCloud in tweenClouds)
        {
            tweenCloud.duration = 1.5f;
            NGUITools.SetActive(tweenCloud.gameObject, true);
            tweenCloud.ResetToBeginning();
            tweenCloud.PlayForward();
        }
        yield return new WaitForSeconds(4f);
        foreach (TweenAlpha tweenCloud in tweenClouds)
        {
            tweenCloud.duration = 1.5f;
            tweenCloud.PlayReverse();
        }
    }

    IEnumerator WaitToCloseWindow()
    {
        yield return new WaitForSeconds(_waitTime);
        // Closes by clearing the whole window queue rather than only this window.
        WindowManager.instance.ClearQueue();
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id, null);
        // contentParams must hold a float under waitTime and a bool under skipEnabled; a missing
        // key or another type makes these casts throw.
        InitializeWindow(0, (float)contentParams["waitTime"], (bool)contentParams["skipEnabled"]);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        // A window closed while scaled below 1 on x is set back to full scale.
        if (transform.localScale.x < 1f)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
