/*
 * Serializable arrow settings: seconds before the step signals, 0.5 by default.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Mark
{
	[Serializable]
	public class MarkParameters : BaseParameters  
	{
		public float Time = 0.5f;
	}
}
