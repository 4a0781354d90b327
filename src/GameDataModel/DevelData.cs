using System;
using System.Collections.Generic;

namespace GameDataModel
{
	/// <summary>
	/// A unit's levels, from its "devel" block: per level the materials to build it (Obj), the step
	/// requirements (Req) and the rewards (Rew), and what it crafts (Craft: item sid to ids by level).
	/// Built by JsonParserHelper.GetDevelFromJson.
	/// </summary>
	[Serializable]
	public class DevelData
	{
		public List<DictInt_Int> Obj;
		public List<Require> Req;
		public List<DictInt_Int> Rew;
		public DictInt_DictIntInt Craft;
	}
}
