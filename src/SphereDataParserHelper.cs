/*
 * Points the inherited JsonParserHelper lookups at one sphere JSON node.
 */
using LitJson;

public class SphereDataParserHelper : JsonParserHelper
{
    public SphereDataParserHelper(JsonData jsonData)
    {
        this.dataToSearch = jsonData;
    }
}
