/*
 * Points the shared JsonParserHelper lookups at a JSON node for lamps.
 */
using LitJson;

public class LampJsonParserHelper : JsonParserHelper
{
    public LampJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
