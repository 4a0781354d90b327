/*
 * Holds a title paired with the button handler argument for it.
 */
using UnityEngine;

public class ButtonHoldWindow
{
	public string Title;
	public SimpleArgs.button handlerArg;
	
	public ButtonHoldWindow(string _title, SimpleArgs.button _args)
	{
		Title = _title;
		handlerArg = _args;
	}
}
