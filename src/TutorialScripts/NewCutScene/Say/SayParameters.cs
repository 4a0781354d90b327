using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Say
{
	[Serializable]
	public class SayParameters : BaseParameters  
	{
		public float Time = 3;
		/// <summary>
		/// Key used to look up the text in Lang.localeDictionary.
		/// </summary>
		public string Locale = string.Empty;
		public Vector3 PivotOffset = new Vector3();
        public bool skipEnabled = true;
	}
}
