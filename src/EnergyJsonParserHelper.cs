/*
 * Binds the shared JsonParserHelper reads to one energy JSON object.
 */
using GameDataModel;
using LitJson;

public class EnergyJsonParserHelper : JsonParserHelper
{
    public EnergyJsonParserHelper(LitJson.JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
