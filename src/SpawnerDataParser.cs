/*
 * Converts the "spawner" JSON object, keyed by numeric spawner ID, into a list of
 * ConcreteSpawnerData in key order. Every entry is kept, enabled or not. Scalar settings come
 * through SpawnerJsonParserHelper, while the world, sid and quest lists are read as arrays of
 * integers. Returns null when isDataValid rejects the input.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using GameDataModel;

public class SpawnerDataParser
{
    private JsonData spawnerJsonData;

    public SpawnerDataParser(JsonData jsonData)
    {
        this.spawnerJsonData = jsonData;
    }

    public List<ConcreteSpawnerData> GetSpawner()
    {
        List<ConcreteSpawnerData> dataModel = new List<ConcreteSpawnerData>();
        SpawnerJsonParserHelper suJsonParser = new SpawnerJsonParserHelper(this.spawnerJsonData);

        if (!suJsonParser.isDataValid(this.spawnerJsonData))
        {
            return null;
        }

        foreach (string suID in this.spawnerJsonData.Keys)
        {
            var suData = this.spawnerJsonData[suID];

            suJsonParser = new SpawnerJsonParserHelper(suData);

            var spawnerData = new ConcreteSpawnerData();

            // canCompare counts as true only when its integer value prints as "1", so 2 gives
            // false, whereas enabled below treats any positive value as true.
            spawnerData.isCanSpawnEquals = suJsonParser.GetIntFromJson("canCompare").ToString() == "1" ? true : false;
            spawnerData.maxCountToSpawn = suJsonParser.GetIntFromJson("maxCount");
            spawnerData.startLevel = suJsonParser.GetIntFromJson("sLvl");
            spawnerData.enabled = suJsonParser.GetIntFromJson("enabled") > 0;
            spawnerData.id = int.Parse(suID);

            // If either date read throws, both times reset to 0, even when bdate had already been
            // read.
            try
            {
                spawnerData.startSpawnTime = suJsonParser.GetIntFromJson("bdate");
                spawnerData.endSpawnTime = suJsonParser.GetIntFromJson("edate");
            }
            catch
            {
                spawnerData.startSpawnTime = 0;
                spawnerData.endSpawnTime = 0;
            }

            if (suData.Keys.Contains("serialSpawn"))
            {
                spawnerData.isConsistentSpawner = suJsonParser.GetIntFromJson("serialSpawn").ToString() == "1";
            }

            spawnerData.targetToSpawn = new List<int>();
            // worldList and sidList are required, while serialSpawn and spawnWhile are optional;
            // validQuestsID stays null when there is no spawnWhile.
            for (int i = 0; i < suData["worldList"].Count; i++)
            {
                spawnerData.targetToSpawn.Add(int.Parse(suData["worldList"][i].ToString()));
            }

            spawnerData.sidsToSpawn = new List<int>();
            for (int i = 0; i < suData["sidList"].Count; i++)
            {
                spawnerData.sidsToSpawn.Add(int.Parse(suData["sidList"][i].ToString()));
            }

            if (suData.Keys.Contains("spawnWhile"))
            {
                spawnerData.validQuestsID = new List<int>();
                for (int i = 0; i < suData["spawnWhile"].Count; i++)
                {
                    spawnerData.validQuestsID.Add(int.Parse(suData["spawnWhile"][i].ToString()));
                }
            }

            // The integer is cast to SpawnerType as is.
            spawnerData.spawnerType = (SpawnerType)int.Parse(suData["spawnerType"].ToString());

            dataModel.Add(spawnerData);
        }

        return dataModel;
    }
}
