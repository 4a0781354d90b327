/*
 * Binds the inherited JsonParserHelper getters to one JSON node by setting dataToSearch.
 */
using UnityEngine;
using LitJson;

public class BankItemJsonParserHelper : JsonParserHelper
{
	public BankItemJsonParserHelper(JsonData dataToSearch)
	{
		this.dataToSearch = dataToSearch;
	}
}
