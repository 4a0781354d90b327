/*
 * Shows a worker's food status icon. It is hidden while the worker is crafting. Hungry first shows
 * a disabled food icon with a moving tween, then after five seconds switches to the food icon on a
 * different backing and stops the tween. Fed shows the food icon and hides itself after five
 * seconds. Each delayed change goes through one pending coroutine, so a newer status always
 * cancels the older delayed step.
 */
using System;
using System.Collections;
using UnityEngine;

public class WorkerFeedSample : Cloud
{
    [SerializeField] private SpriteRenderer backingSpriteRenderer;
    [SerializeField] private SpriteRenderer itemSpriteRenderer;
    [SerializeField] private TweenPosition  tweenPosition;
    
    [SerializeField] private Sprite foodDisabledIcon;
    [SerializeField] private Sprite foodIcon;


    private const float animationTime = 5f;

    /// <summary>
    /// The one delayed change still waiting, kept so a new request can cancel it.
    /// </summary>
    private Coroutine pendingIconChange;
   
    public void Initialize(Personages.WorkerStatus status)
    {
        // Initialize treats any status other than Hungry or Crafting as fed. UpdateIcon below does
        // so only for Ready and leaves the icon unchanged for other statuses.
        gameObject.SetActive(!status.Equals(Personages.WorkerStatus.Crafting));
        if (status.Equals(Personages.WorkerStatus.Hungry))
        {
            MakeHungryStartIcon();
        }
        else if (!status.Equals(Personages.WorkerStatus.Crafting))
        {
            MakeFedIcon();
        }
    }

    private void MakeFedIcon()
    {
        tweenPosition.enabled = true;
        backingSpriteRenderer.color = new Color32(153, 208, 31, 255);
        itemSpriteRenderer.sprite = foodIcon;
        // The fed icon hides itself after the animation time, unless a newer change cancels this.
        Invoke(() => gameObject.SetActive(false), animationTime);
    }
    
    private void MakeHungryStartIcon()
    {
        tweenPosition.enabled = true;
        backingSpriteRenderer.color = new Color32(241, 222, 164, 255);
        itemSpriteRenderer.sprite = foodDisabledIcon;
        // After five seconds the hungry icon settles into its final look, unless a newer status
        // arrives first.
        Invoke(MakeHungryIcon, animationTime);
    }

    private void MakeHungryIcon()
    {
        tweenPosition.enabled = false;
        backingSpriteRenderer.color = new Color32(249, 108,56, 255);
        itemSpriteRenderer.sprite = foodIcon;
    }

    public void UpdateIcon(Personages.WorkerStatus status)
    {
        gameObject.SetActive(!status.Equals(Personages.WorkerStatus.Crafting));
        switch (status)
        {
            case Personages.WorkerStatus.Hungry:
                MakeHungryStartIcon();
                break;
            case Personages.WorkerStatus.Ready:
                MakeFedIcon();
                break;
        }
    }

    public override void MouseUp()
    {
        var parent = base.GetComponentInParent<Unit>();
        // Clicks do nothing without a parent Unit or while its Replace is blocked. Otherwise the
        // unit is picked and clicked.
        if (parent == null) return;

        var replace = parent.GetComponent<Replace>();
        if (replace.isBlocked) { return; }
        RaycastThrow.Instance.pickedUnit = parent.gameObject;
        parent.Clicked();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Stops any pending icon change, so no delayed step runs during teardown.
        StopAllCoroutines();
    }

    private void Invoke(Action action, float delay)
    {
        // Example: Hungry then Ready within five seconds cancels the hungry follow-up, so the fed
        // icon stays and then hides.
        if (pendingIconChange != null) StopCoroutine(pendingIconChange);
        pendingIconChange = StartCoroutine(InvokeCoroutine(action, delay));
    }

    private static IEnumerator InvokeCoroutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The action runs only if it is not null.
        action?.Invoke();
    }
}
