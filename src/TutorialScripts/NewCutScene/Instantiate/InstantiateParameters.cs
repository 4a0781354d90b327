/*
 * Serializable placement settings: position, rotation, save flag, instance name and sprite sorting
 * order (default 1).
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Instantiate
{
	[Serializable]
	public class InstantiateParameters : BaseParameters
	{
		public Vector3 Position = Vector3.zero;
		public Quaternion Rotation = Quaternion.Euler(0, 0, 0);
		public bool NeedSave;
		public string InstanceName = string.Empty;
		public int SortingOrder = 1;
	}
}
