/*
 * Parameters for a destroy step; the base fields alone describe it.
 */
using System;
using UnityEngine;
namespace TutorialScripts.NewCutScene.Destroy
{
	[Serializable]
	public class DestroyParameters : BaseParameters
	{
		public DestroyParameters()
		{
		}
	}
}
