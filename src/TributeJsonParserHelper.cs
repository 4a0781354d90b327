/*
 * Points the inherited JsonParserHelper lookups at one tribute JSON node.
 */
using LitJson;

public class TributeJsonParserHelper : JsonParserHelper
{
    public TributeJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
