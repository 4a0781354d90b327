/*
 * Picks the scene config asset for the current world by loading all configs from Resources, and
 * falls back to the one named DefaultSceneConfig.
 */
using System.Linq;
using UnityEngine;

public static class SceneConfigManager
{
	const string DEFAULT_CONFIG_NAME = "DefaultSceneConfig";
		private static SceneConfigDataModel _currentSceneConfig;

	public static SceneConfigDataModel CurrentSceneConfig
	{
		get
		{
			// Reuses the cached config while its SceneID still matches the world name, otherwise
			// reloads.
			var config = _currentSceneConfig != null && _currentSceneConfig.SceneID.Equals(WorldManager.instance.currentWorldName)
                ? _currentSceneConfig
                : GetCurrentSceneConfig();
            
            _currentSceneConfig = config;
            return config;
		}
	}

	public static SceneConfigDataModel GetCurrentSceneConfig()
	{
        var currentWorldName = WorldManager.instance.currentWorldName;
		var SceneConfigs = Resources.LoadAll<SceneConfigDataModel>("ScriptableObjects/");
		var config = SceneConfigs.FirstOrDefault(obj => obj.SceneID.Equals(currentWorldName)) ??
					 SceneConfigs.First(obj => obj.name == DEFAULT_CONFIG_NAME);
                return config;
	}
}
