/*
 * Pairs a type name string with an asset path, for ScriptableDataModel.GetPath to match on.
 */
using UnityEngine;

[System.Serializable]
public class ScriptablePathData 
{
	public string type;
	public string path;
}
