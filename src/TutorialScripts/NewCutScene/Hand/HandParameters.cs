/*
 * Serializable finger-hint settings: start and end points and slide time, 1.5 s by default.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Hand
{
	[Serializable]
	public class HandParameters : BaseParameters  
	{
		public Vector3 FromPosition = Vector3.zero;
		public Vector3 ToPosition = Vector3.zero;
		public float Time = 1.5f;
		public int ItemOrderInGrid { get; set; }
	}
}
