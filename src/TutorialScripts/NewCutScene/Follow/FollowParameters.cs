/*
 * Parameters for a follow step; the base fields alone describe it.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Follow
{
	[Serializable]
	public class FollowParameters : BaseParameters
	{
		public FollowParameters()
		{
		}
	}
}
