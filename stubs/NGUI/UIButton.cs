// Stands in for NGUI's UIButtonColor and UIButton (global namespace). A button runs its onClick list when it
// receives the "OnClick" message (SendMessage, or UICamera in real NGUI), provided it is enabled and the
// game's global click lock UIButton.canBeClicked is open. normalSprite is shown on the button's UISprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>Message: a touch being dragged entered this control. Nothing is drawn, so there is no hover tint to show.</summary>
	protected virtual void OnDragOver()
	{
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>Global click lock (tutorials close it): while false no button runs its onClick.</summary>
	public static bool canBeClicked = true;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] private string mNormalSprite;

	/// <summary>A button is enabled while the component is enabled and its collider (if any) is on.</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	/// <summary>Message: the button was clicked.</summary>
	protected virtual void OnClick()
	{
		if (!canBeClicked || !isEnabled || !gameObject.activeInHierarchy) return;
		EventDelegate.Execute(onClick);
	}
}
