using System;
using System.Collections.Generic;

namespace GameDataModel
{
	/// <summary>
	/// The retention box's "devel" block: the reward of each day (Obj) and its wait (Req). Built by
	/// RetentionJsonParserHelper.GetRetentionDevelFromJson.
	/// </summary>
	[Serializable]
	public class RetentionDevelData
	{
		public List<DictInt_Int> Obj;
		public List<RetentionRequire> Req;
	}
}
