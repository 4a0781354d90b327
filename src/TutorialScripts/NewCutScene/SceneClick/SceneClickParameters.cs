/*
 * Serializable click settings: grid order, whether to block the window, and the window name (empty
 * for scene targets).
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.SceneClick
{
	[Serializable]
	public class SceneClickParameters : BaseParameters  
	{
		public int ItemOrderInGrid;
		public bool WinBlock;
		public string WinType = string.Empty;
	}
}
