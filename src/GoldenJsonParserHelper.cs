/*
 * Adapts JsonParserHelper to golden entries and reads booleans as the integer 1, so 1 gives true
 * and 0 or 2 give false.
 */
using GameDataModel;

public class GoldenJsonParserHelper : JsonParserHelper
{
    public GoldenJsonParserHelper(LitJson.JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    public override bool GetBoolFromJson(string key)
    {
        if (!IsDataToSearchValid(key))
        {
            return false;
        }

        return GetIntFromJson(key) == 1;
    }
}
