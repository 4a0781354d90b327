/*
 * Binds the shared JsonParserHelper reads to one food plant JSON object.
 */
using GameDataModel;

public class FoodPlantJsonParserHelper : JsonParserHelper
{
    public FoodPlantJsonParserHelper(LitJson.JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
