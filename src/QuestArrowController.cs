/*
 * Keeps a quest arrow hidden for one second after Initialize, then shows its sprite and children
 * and destroys the object DESTROY_DELAY seconds later.
 */
using UnityEngine;
using System.Collections;

public class QuestArrowController : TipController
{
    private UISprite sprite;

    /// <summary>
    /// Seconds the arrow stays visible before its object is destroyed.
    /// </summary>
    private const float DESTROY_DELAY = 5f;

    public void Initialize()
    {
        sprite = GetComponent<UISprite>();
        sprite.enabled = false;
        NGUITools.SetActiveChildren(gameObject, false);
        // Runs by method name after one second, not in response to a window event.
        Invoke("HandleCloseLastWindow", 1f);
    }

    private void HandleCloseLastWindow()
    {
        sprite.enabled = true;
        NGUITools.SetActiveChildren(gameObject, true);
        StartCoroutine(DelayedDestroy(DESTROY_DELAY));
    }

    private void switchOffHandler(bool enabled)
    {
        if (!enabled)
        {
            StopAllCoroutines();
            StartCoroutine(DelayedDestroy(.5f));
        }
    }

    private IEnumerator DelayedDestroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        WindowManager.OnCloseLastWindow -= HandleCloseLastWindow;
    }
}
