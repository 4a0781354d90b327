/*
 * Binds the inherited JsonParserHelper getters to one JSON node by setting dataToSearch.
 */
using UnityEngine;
using LitJson;

public class AnimalJsonParserHelper : JsonParserHelper
{
	public AnimalJsonParserHelper(JsonData dataToSearch)
	{
		this.dataToSearch = dataToSearch;
	}

}
