/*
 * Serializable move settings: destination, (-1,-1,0) by default.
 */
using System;
using UnityEngine;
using TutorialScripts.NewCutScene;

namespace TutorialScripts.NewCutScene.Move
{
	[Serializable]
	public class MoveParameters : BaseParameters  
	{
		public Vector3 Destination = new Vector3(-1, -1, 0);
	}
}
