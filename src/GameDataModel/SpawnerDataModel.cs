/*
 * Loads the game JSON text asset from Resources, takes its "spawner" section and stores the parsed
 * spawner list in a serialized field. Create, exposed as the "Load data" context menu in the Unity
 * inspector, calls ReloadJson first and SpawnerDataParser second, so the jsonData field is set
 * before it is read.
 */
namespace GameDataModel
{
    using System;
    using System.Collections.Generic;
    using LitJson;
    using UnityEngine;
    using System.IO;

    [Serializable]
    public class ConcreteSpawnerData
    {
        public bool enabled;
        public int id;

        public List<int> sidsToSpawn;
        public List<int> targetToSpawn;

        /// <summary>
        /// From canCompare; true when it equals 1.
        /// </summary>
        public bool isCanSpawnEquals;
        public int maxCountToSpawn;
        public int startLevel;

        public List<int> validQuestsID;

        /// <summary>
        /// From serialSpawn; false when the key is absent.
        /// </summary>
        public bool isConsistentSpawner;
        public SpawnerType spawnerType;

        /// <summary>
        /// From bdate and edate; both become 0 if reading either one fails.
        /// </summary>
        public int startSpawnTime;
        public int endSpawnTime;
    }

    [Serializable]
    public class SpawnerDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public List<ConcreteSpawnerData> spawners;
        private JsonData jsonData;

        public void UpdateObject()
        {
        }

        [ContextMenu("Load data")]
        public void Create()
        {
            this.ReloadJson();

            SpawnerDataParser parser = new SpawnerDataParser(this.jsonData["spawner"]);
            this.spawners = parser.GetSpawner();
        }

        public void ReloadJson()
        {
            string path = "dataJSON/game";

            string json = this.ReadFromResources(path);
            this.jsonData = JsonMapper.ToObject(json);
        }
        private string ReadFromResources(string path)
        {
            TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));

            MemoryStream stream = new MemoryStream(textAsset.bytes);
            StreamReader reader = new StreamReader(stream);

            string oneString = string.Empty;
            while (!reader.EndOfStream)
            {
                // Lines are joined with no separator; in JSON, line breaks only separate tokens.
                oneString += reader.ReadLine();
            }

            reader.Close();

            return oneString;
        }
    }
}
