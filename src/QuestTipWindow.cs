/*
 * Places a tip against its parent's right edge and sets up a horizontal slide tween; clicks are
 * passed on through ClickEvent. Initialize takes its size from the inspector values and then works
 * out the start and end positions. It shifts them by half a sales cell when the sales grid has
 * children.
 */
using System.Collections;
using UnityEngine;
using System;

public class QuestTipWindow : TipWindow
{

	public float width;

	public float height;

	public TweenPosition tween;

	public event EventHandler ClickEvent;
	
	public override void Initialize(object[] args)
	{
		base.Initialize(args);
		Width = width;
		Height = height;
        initPosition();
	}

    IEnumerator init()
    {
        // Checks every 3 s until the window queue is empty, then positions the tip.
        while (WindowManager.instance.WindowsQueue.Count > 0)
        {
            yield return new WaitForSeconds(3.0f);
        }
        initPosition();
    }


    void initPosition()
	{
        float salesOffset = 0.0f;

        SalesPresenter sales = TopPanelBridge.UIPanel.GetSalesPresenter();
        if (sales.salesGrid.GetChildList().Count > 0) salesOffset = sales.salesGrid.cellWidth / 2.0f;

        UIRect parentRect = tipParent.GetComponent<UIRect>();
        Vector3 newPos = transform.position;
        // In NGUI, worldCorners[2] is the top-right corner, so the tip's x lines up with the
        // parent's right edge before the local offsets are applied.
        newPos.x = parentRect.worldCorners[2].x;
        transform.position = newPos;

        newPos = transform.localPosition;
        // Starts half a width (plus the sales offset) to the left and twice the height up; the
        // tween target is one full width plus the offset to the right of that.
        newPos.x -= Width / 2.0f + salesOffset;
        newPos.y += Height * 2.0f;
		transform.localPosition = newPos;

		tween = GetComponent<TweenPosition>();
		tween.enabled = false;
		tween.duration = 0.5f;
		Vector3 pos = transform.localPosition;

        Vector3 to = pos;
        to.x += Width + salesOffset;

        tween.@from = pos;
		tween.ResetToBeginning();
		tween.to = to;
		tween.temp = pos; //fix bag on same tween object
		// Sampling at factor 1 puts the tip at the to position at once, while the tween stays
		// disabled.
		tween.Sample(1.0f, false);
	}

	void OnClick()
	{
		EventHandler handler = ClickEvent;
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
	}
	void OnDestroy(){
		// Drops all subscribers when the window is destroyed.
		ClickEvent = null;
	}
}
