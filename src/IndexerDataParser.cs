/*
 * Builds the ID-to-category index from an ID-keyed JSON object by mapping each enabled entry's
 * type string to a GameDataType. Unlike the per-category parsers, it has no validity check and
 * keeps every known category at once. Disabled entries are skipped silently. An enabled entry with
 * an unknown type is logged as an error and left out of the index.
 */
using CustomLogger;

public class IndexerDataParser
{
    private LitJson.JsonData indexerJsonData;

    public IndexerDataParser(LitJson.JsonData jsonData)
    {
        indexerJsonData = jsonData;
    }

    public IndexerDataCollection GetIndexerData()
    {
        var indexerData = new IndexerDataCollection();

        foreach (string key in indexerJsonData.Keys)
        {
            LitJson.JsonData jsonData = indexerJsonData[key];

            bool enabled = ((object)jsonData["enabled"]).ToString() == "1";

            if (!enabled)
            {
                continue;
            }

            // Matches are exact and case-sensitive. "Tree" maps to FoodPlants, which is the
            // category FoodPlantDataParser reads.
            switch (((object)jsonData["type"]).ToString())
            {
                case "Animal": indexerData.Add(int.Parse(key), GameDataType.Animal); break;
                case "Barter": indexerData.Add(int.Parse(key), GameDataType.Barter); break;
                case "Box": indexerData.Add(int.Parse(key), GameDataType.Box); break;
                case "Building": indexerData.Add(int.Parse(key), GameDataType.Building); break;
                case "Collection": indexerData.Add(int.Parse(key), GameDataType.Collection); break;
                case "Decor": indexerData.Add(int.Parse(key), GameDataType.Decor); break;
                case "Tree": indexerData.Add(int.Parse(key), GameDataType.FoodPlants); break;
                case "Golden": indexerData.Add(int.Parse(key), GameDataType.Golden); break;
				// Luckybag has no category of its own; it falls through and is indexed as
				// Material, so an enabled entry "17" of type "Luckybag" maps 17 to Material.
				case "Luckybag": 
				case "Material": indexerData.Add(int.Parse(key), GameDataType.Material); break;
                case "Resource": indexerData.Add(int.Parse(key), GameDataType.Resource); break;
                case "Walkgolden": indexerData.Add(int.Parse(key), GameDataType.Walkgolden); break;
                case "Hut": indexerData.Add(int.Parse(key), GameDataType.Hut); break;
                case "Plant": indexerData.Add(int.Parse(key), GameDataType.Plant); break;
                case "Field": indexerData.Add(int.Parse(key), GameDataType.Field); break;
                case "Singledecor": indexerData.Add(int.Parse(key), GameDataType.Singledecor); break;
                case "Invader": indexerData.Add(int.Parse(key), GameDataType.Invader); break;
                // The entry is not added, so IndexerDataModel.GetSIDType later returns Nothing for
                // this ID.
                default: DebugLogger.Error(this, key + " Not found category!!!" + jsonData["type"]); break;
            }
        }
        return indexerData;
    }
}
