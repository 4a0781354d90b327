/*
 * Serializable UI arrow settings: local position, scale, z rotation and seconds before signalling,
 * 2.5 by default.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.MarkUI
{
	[Serializable]
	public class MarkUIParameters : BaseParameters  
	{
		public Vector2 Position = new Vector2();
		public float Scale = 1;
		public float Rotation = 0;
		public float Time = 2.5f;
	}
}
