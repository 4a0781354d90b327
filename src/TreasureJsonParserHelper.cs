/*
 * Points the inherited JsonParserHelper lookups at one treasure JSON node.
 */
using LitJson;

public class TreasureJsonParserHelper : JsonParserHelper
{
    public TreasureJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
