/*
 * Points the shared JsonParserHelper lookups at a JSON node for levels.
 */
using LitJson;

public class LevelsParserHelper : JsonParserHelper
{
    public LevelsParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
