/*
 * Binds the inherited JsonParserHelper getters to one JSON node by setting dataToSearch.
 */
using UnityEngine;
using LitJson;

public class BarterJsonParserHelper : JsonParserHelper
{
	public BarterJsonParserHelper(JsonData dataToSearch)
	{
		this.dataToSearch = dataToSearch;
	}
}
