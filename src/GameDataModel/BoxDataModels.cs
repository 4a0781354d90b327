using UnityEngine;

namespace GameDataModel
{
	/// <summary>
	/// Box records keyed by sid.
	/// </summary>
	public class BoxDataModels : ScriptableObject
	{
		public BoxDataCollection _boxData;

		/// <summary>
		/// A missing id throws KeyNotFoundException.
		/// </summary>
		public BoxData GetBox(int ID)
		{
			if (_boxData == null)
				Debug.LogError("Error");

			return _boxData[ID];
		}
	}
}
