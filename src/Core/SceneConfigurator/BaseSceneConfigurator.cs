/*
 * Loads the SceneConfigurator asset, which holds a SerializableType, from a Resources folder the
 * first time SceneConfig is read, then keeps it in a static field for later reads.
 */
using UnityEngine;

namespace Core.SceneConfigurator
{
    public class SceneConfigurator : ScriptableObject
    {
        public SerializableType SerializableType;
    }

    public static class SceneConfiguratorResource
    {
        /// <summary>
        /// The parts join into one Resources-relative path with no file extension, which is the
        /// form Resources.Load expects.
        /// </summary>
        public const string Path = "SceneConfigs/SceneConfigsCore" +
                                   "" +
                                   ".SceneConfigurator" +
                                   ".SceneConfigurator";
        private static SceneConfigurator _sceneConfig;

        private static void ReadSceneConfig()
        {
            _sceneConfig = Resources.Load<SceneConfigurator>(Path);
        }

        public static SceneConfigurator SceneConfig
        {
            get
            {
                // If the asset is not found, _sceneConfig stays null and every later access
                // retries Resources.Load.
                if (_sceneConfig == null)
                {
                    ReadSceneConfig();
                }

                return _sceneConfig;
            }
        }
    }
}
