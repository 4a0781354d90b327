/*
 * Points the inherited JsonParserHelper lookups at one spawner JSON node.
 */
using GameDataModel;
using LitJson;

public class SpawnerJsonParserHelper : JsonParserHelper
{
    public SpawnerJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
