/*
 * Maps type names to asset paths through a serialized array and returns the path for a given Type.
 * It also holds a list of model types. Its static helper turns a backslash path into one that
 * starts at Assets and uses forward slashes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameDataModel
{
	public class ScriptableDataModel : ScriptableObject, IUpdatebleScriptableObject
	{

		[SerializeField]
		private ScriptablePathData[] pathData;
		[SerializeField]
		private string _mainScriptableObjectsPath = "Assets/GameData";

		List<Type> uselessTypes = new List<Type>() {typeof(ScriptableDataModel), typeof(SceneConfigDataModel), typeof(LocalesData), typeof(IslandCellDataModel)};

		public string GetPath(Type type)
		{
			// Matching uses Type.ToString(), the namespace-qualified name, such as
			// GameDataModel.AnimalDataModel. With no match FirstOrDefault gives null, and reading
			// path then throws.
			ScriptablePathData fullPath = pathData.FirstOrDefault(t => t.type == type.ToString());
			return fullPath.path;
		}

		[ContextMenu("Load data")]
		public void UpdateObject()
		{
		}

		private List<ScriptablePathData> GetPathes()
		{
			List<ScriptablePathData> list = new List<ScriptablePathData>();

			return list;
		}


		private static string GetFilePathForResourcesLoad(string incorrectPath)
		{
			string correctPath = string.Empty;
			// Example: x\Assets\GameData\a.asset becomes Assets/GameData/a.asset, and a path
			// without Assets\ becomes an empty string.
			string pathToSearch = "Assets" + "\\";
			int pathStartIndex = incorrectPath.IndexOf(pathToSearch);
			if (pathStartIndex != -1)
			{
				correctPath = incorrectPath.Substring(pathStartIndex);
			}
			string path = correctPath.Replace("\\", "/");
			return path;
		}
	}
}
