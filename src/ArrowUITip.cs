/*
 * Sets up an NGUI arrow tip from its options table and then starts a back-and-forth position
 * tween. Initialize applies depth, then text, then direction. The direction it stores decides
 * where CreatePosTween places the arrow around its parent and which way the arrow bounces.
 */
using UnityEngine;

public class ArrowUITip : Tip {

	public UILabel TextLabel;
	public enum Direction { Left, Top, Right, Bottom };
	public Direction direction;
	private UIWidget widget;

	public override void Initialize (object[] args)
	{
		base.Initialize (args);
		widget = GetComponent<UIWidget>();
		
		// An explicit depth wins, and the label's depth is then left alone. Otherwise the arrow
		// goes one above the next free depth under tipParent, with its label one above the arrow.
		if (hash.Contains("depth"))
		{
			widget.depth = (int)hash["depth"];
		}
		else if (tipParent != null)
		{
			widget.depth = NGUITools.CalculateNextDepth(tipParent) + 1;
			if (TextLabel!=null)
			{
				UIWidget textWidget = TextLabel.GetComponent<UIWidget>();
				if (textWidget!=null)
				{
					textWidget.depth = widget.depth + 1;
				}
			}
		}
		if (hash.Contains("text"))
		{
			string text = (string)hash["text"];
			if (TextLabel!=null)
			{
				TextLabel.text = text;
			}
		}
		if (hash.ContainsKey("dir"))
		{
			Direction dir = (Direction)hash["dir"];
			if (dir == Direction.Left)
			{
				Vector3 scale = transform.localScale;
				scale.x = -scale.x;
				transform.localScale = scale;
				if (TextLabel!=null)
				{
					scale = TextLabel.transform.localScale;
					scale.x = -scale.x;
					TextLabel.transform.localScale = scale;
					TextLabel.alignment = NGUIText.Alignment.Right;
					Vector3 textLocalPos = TextLabel.transform.localPosition;
					TextLabel.pivot = UIWidget.Pivot.Right;
					TextLabel.transform.localPosition = textLocalPos;
				}
			}
			else if (dir == Direction.Top)
			{
				Vector3 rotation = transform.localEulerAngles;
				rotation.z = 90;
				transform.localEulerAngles = rotation;
			}
			else if (dir == Direction.Bottom)
			{
				Vector3 rotation = transform.localEulerAngles;
				rotation.z = -90;
				transform.localEulerAngles = rotation;
			}
			// Right changes no transform. direction is only overwritten when dir is given;
			// otherwise the serialized value drives the tween.
			this.direction = dir;
		}
		TweenPosition tween = CreatePosTween();
		if (tween != null)
		{
			tween.PlayForward();
		}
	}
	/// <summary>
	/// Puts the start point just outside the parent on the chosen side and the turn point a quarter
	/// of the widget further out. Example, Left with parentSize.x 100, width 40 and x 0: from -70,
	/// to -80.
	/// </summary>
	TweenPosition CreatePosTween()
	{
		TweenPosition tween = gameObject.AddComponent<TweenPosition>();
		tween.style = UITweener.Style.PingPong;
		tween.duration = 0.5f;
		Vector3 pos = transform.localPosition;
		Vector3 bouncePos = pos;
		if (direction == Direction.Left)
		{
			pos.x -= parentSize.x/2.0f + widget.width/2.0f;
			bouncePos.x = pos.x - widget.width/4.0f;
		}
		else if (direction == Direction.Right)
		{
			pos.x +=  parentSize.x/2f + widget.width/2f;
			bouncePos.x = pos.x + widget.width/4f;
		}
		else if (direction == Direction.Top)
		{
			pos.y += parentSize.y/2f + widget.height/2f;
			bouncePos.y = pos.y + widget.height/4f;
		}
		else if (direction == Direction.Bottom)
		{
			pos.y -= parentSize.y/2f + widget.height/2f;
			bouncePos.y = pos.y - widget.height/4f;
		}
		tween.from = pos;
		tween.to = bouncePos;
		return tween;
	}

}
