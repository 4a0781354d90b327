/*
 * Binds the shared JsonParserHelper reads to one field tile JSON object.
 */
using LitJson;

public class FieldTileJsonParserHelper : JsonParserHelper
{
    public FieldTileJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
