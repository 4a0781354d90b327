using UnityEngine;

/// <summary>
/// Changer records keyed by sid.
/// </summary>
public class ChangerDataModel : ScriptableObject
{
	public GameDataModel.ChangerDataCollection _changerData;

	/// <summary>
	/// A missing id throws KeyNotFoundException.
	/// </summary>
	public GameDataModel.ChangerData GetChanger(int ID)
	{
		if (_changerData == null)
			Debug.LogError("Error");

		return _changerData[ID];
	}
}
