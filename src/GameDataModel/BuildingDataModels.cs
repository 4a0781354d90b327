using UnityEngine;

namespace GameDataModel
{
	/// <summary>
	/// Building records keyed by sid.
	/// </summary>
	public class BuildingDataModels : ScriptableObject
	{
		public BuildingDataCollection _buildingData;

		public bool Contains(int ID)
		{
			return _buildingData != null && _buildingData.ContainsKey(ID);
		}

		/// <summary>
		/// A missing id throws KeyNotFoundException; callers check Contains first.
		/// </summary>
		public BuildingData GetBuilding(int ID)
		{
			if (_buildingData == null)
				Debug.LogError("Error");

			return _buildingData[ID];
		}
	}
}
