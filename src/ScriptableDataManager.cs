/*
 * Caches ScriptableObject models per type. The cache is filled on first request from
 * AssetBundleLoader's dataFromBundles, keyed by the lower-cased type name.
 */
using UnityEngine;
using GameDataModel;
using System;
using System.Collections.Generic;

public class ScriptableDataManager
{

	private GameDataModel.ScriptableDataModel dataModel;
	private Dictionary<Type, object> loadedModels;
	private readonly string mainPath = "GameData/ScriptableDataModel";

	public ScriptableDataManager()
	{
		loadedModels = new Dictionary<Type, object>();
		LoadDataModel();
	}


	private void LoadDataModel()
	{
		Debug.Log("LOAD DATA MODEL");
	}


	public T GetData<T>() where T:ScriptableObject
	{
		Type neededType = typeof(T);
		if (!IsContains(neededType))
		{
			// Each type is loaded once. Even a null result is cached, so later calls return null
			// without retrying.
			LoadDataModel(neededType);
		}

		// as T yields null when the stored object is null or of another type.
		return loadedModels[neededType] as T;	
	}

	private bool IsContains(Type type)
	{
		if (loadedModels.ContainsKey(type))
			return true;
		return false;
	}
	private void LoadDataModel(Type neededType)
	{
		object dataObj = null;

		// Example: GetData<AnimalDataModel>() looks up the key animaldatamodel.
		if (AssetBundleLoader.instance.dataFromBundles.ContainsKey(neededType.Name.ToLower()))
		{
			dataObj = AssetBundleLoader.instance.dataFromBundles[neededType.Name.ToLower()];
		}
		else
		{
			Debug.LogWarning("No data in bundle: " + neededType.Name + ". Load from SO");

			if (dataObj == null)
			{
				Debug.LogError("No data: " + neededType.Name);
			}
		}

		loadedModels.Add(neededType, dataObj);
	}

	private string GetModelPath(Type type)
	{
		return dataModel.GetPath(type);
	}
}
