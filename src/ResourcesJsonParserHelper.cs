/*
 * Uses the base getters unchanged; its constructor only sets the node to read.
 */
using LitJson;


public class ResourcesJsonParserHelper : JsonParserHelper {

    public ResourcesJsonParserHelper(JsonData dataToSearch) {
        this.dataToSearch = dataToSearch;
    }
}
