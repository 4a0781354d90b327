/*
 * A tip that shows a localized title. When the arguments contain a "text" entry, it stores that
 * text in Text and writes it to the label through the overridable SetText.
 */
using UnityEngine;

public class TipWindow : Tip 
{
	public UILabel labelText;
	public UILabel titleText;

	public string Text
	{
		get;
		set;
	}

	public override void Initialize (object[] args)
	{
		base.Initialize (args);		
		this.titleText.text = Lang.localeDictionary["flash:1404809873565"];

		if (hash.ContainsKey("text"))
		{
			Text = hash["text"].ToString();
			SetText(Text);
		}
	}
	
	public virtual void SetText(string text)
	{
		this.labelText.text = text;
	}
}
