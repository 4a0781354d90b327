/*
 * Points the inherited JsonParserHelper lookups at one Singledecor JSON node.
 */
using GameDataModel;
using LitJson;

public class SingledecorJsonParserHelper : JsonParserHelper
{
    public SingledecorJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
