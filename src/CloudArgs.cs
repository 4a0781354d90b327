/*
 * Event arguments that carry which cloud button an event is about.
 */
using System;


public class CloudArgs : EventArgs 
{

	public enum cloudButton
	{
		CONSTRUCTCONFIRM,
		NULL
	};
    public cloudButton buttonID{get;set;}



}  
