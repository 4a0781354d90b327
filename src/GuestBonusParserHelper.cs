/*
 * Binds the shared JsonParserHelper reads to one guest bonus JSON object.
 */
using GameDataModel;

public class GuestBonusParserHelper : JsonParserHelper
{
    public GuestBonusParserHelper(LitJson.JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
