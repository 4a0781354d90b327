/*
 * A tooltip whose optional background resizes to fit its label. Initialize places the tip at the
 * "pos" entry of the hash and layers the background and text above the tip parent. SetText
 * recalculates the bounds after every text change.
 */
using UnityEngine;

public class LitheWindow : TipWindow 
{
    /// <summary>
    /// Фон.
    /// </summary>
    public UISprite background;

    public override void Initialize(object[] args)
    {
        base.Initialize(args);

        if (hash.Contains("pos"))
        {
            Vector3 pos = (Vector3)hash["pos"];
			
			if (background != null)
			{
	            // The text is kept 50 depth above the background, which is itself above the tip
	            // parent, so the label always draws over the background.
	            background.depth = NGUITools.CalculateNextDepth(tipParent) + 50;
	            labelText.depth = NGUITools.CalculateNextDepth(background.gameObject) + 50;
			}
			else
			{
				labelText.depth = NGUITools.CalculateNextDepth(tipParent) + 50;
			}

            transform.localPosition = pos;
        }
    }

    public override void SetText(string text)
    {
        base.SetText(text);
        CalculateBounds();
    }

    /// <summary>
    /// The size is the label's printed size times its scale, plus its local offset, plus 30 of
    /// padding. For example, a printed size of 100x20 at scale 1 with offset (10,-5) gives 140x55.
    /// </summary>
    public virtual void CalculateBounds()
    {
        if (background != null)
        {
            Vector2 printedSize = labelText.printedSize;
            Vector3 textScale = labelText.transform.localScale;
            printedSize.x *= textScale.x;
            printedSize.x += System.Math.Abs(labelText.transform.localPosition.x);
            printedSize.y *= textScale.y;
            printedSize.y += System.Math.Abs(labelText.transform.localPosition.y);
            background.width = Mathf.RoundToInt(printedSize.x + 30f);
            background.height = Mathf.RoundToInt(printedSize.y + 30f);
        }
    }
}
