/*
 * Parameters for a material-gain step; Materials is the integer dictionary handed to
 * Stock.TakeAll.
 */
using System;

namespace TutorialScripts.NewCutScene.GetMaterials
{
	[Serializable]
	public class GetMaterialsParameters : BaseParameters
	{
		public DictInt_Int Materials;
		public GetMaterialsParameters()
		{
		}
    }
}
