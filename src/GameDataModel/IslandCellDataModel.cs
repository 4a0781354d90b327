/*
 * Loads an island grid from a JSON file named after this asset, keeping its width, height and a
 * flat list of cell values. The editor context menu entry and UpdateObject run the same load. The
 * JSON root must carry mapWidth, mapHeight and a mapArray with at least width times height
 * entries.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace GameDataModel
{
    public class IslandCellDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        // place where islands json files are
        private const string dataPathString = "Assets/Resources/GameData/Islands/";
        public int cells;
        public int rows;

        [HideInInspector]
        public List<int> islandCells;
        public List<int> GetIslandCells()
        {
            return islandCells;
        }

        [ContextMenu("Load cells data")]
        private void Load()
        {
            UpdateObject();
        }
        public void UpdateObject()
        {
            // The path is the folder constant plus the asset's name, so an asset named Island1
            // reads Assets/Resources/GameData/Islands/Island1.json, resolved against the process
            // working directory.
            var sReader = new StreamReader(dataPathString + name + ".json");
            string data = sReader.ReadToEnd();
            sReader.Close();
            var cookies = JsonMapper.ToObject(data);
            cells = int.Parse(cookies["mapWidth"].ToString());
            rows = int.Parse(cookies["mapHeight"].ToString());
            var bigCells = cookies["mapArray"];
            // The list is rebuilt on each load, so values from an earlier load never carry over.
            islandCells = new List<int>();
            var j = 0;
            // Only j indexes mapArray; x and y just count. A 3 by 2 map reads entries 0 through 5,
            // so the list keeps the file's order.
            for (int x = 0; x < cells; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    islandCells.Add(int.Parse(bigCells[j].ToString()));
                    j++;
                }
            }
        }
    }
}
