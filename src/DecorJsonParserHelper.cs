/*
 * Binds the shared JsonParserHelper reads to one decor JSON object.
 */
using GameDataModel;

public class DecorJsonParserHelper : JsonParserHelper
{
    public DecorJsonParserHelper(LitJson.JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
