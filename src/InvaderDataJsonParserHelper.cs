/*
 * Points the shared JsonParserHelper lookups at a JSON node for invaders.
 */
using LitJson;

public class InvaderDataJsonParserHelper : JsonParserHelper
{
    public InvaderDataJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
