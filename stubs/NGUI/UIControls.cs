// Stands in for NGUI's UIInput, UIToggle and UIProgressBar (global namespace): an input field's text
// (mirrored on its label), a checkbox state, and a bar's value. No keyboard or touch reaches them here.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	[SerializeField] private string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}
}

public class UIToggle : MonoBehaviour
{
	[SerializeField] private bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	/// <summary>Sets the state. The stand-in keeps no change listeners, so notify has no one to tell.</summary>
	public void Set(bool state, bool notify = true)
	{
		mIsActive = state;
	}

	/// <summary>Message: a click flips the toggle.</summary>
	protected virtual void OnClick()
	{
		if (enabled) Set(!mIsActive);
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] private float mValue = 1f;

	/// <summary>Fill, 0..1.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
