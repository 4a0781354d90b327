/*
 * Serializable highlight settings: seconds before the step signals, 2.5 by default.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.HighLight
{
	[Serializable]
	public class HighlightParameters : BaseParameters  
	{
	    public float Time = 2.5f;
	}
}
