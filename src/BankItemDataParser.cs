/*
 * Builds the bank offer list from a JSON object keyed by numeric id strings. After a validity
 * check on the whole object, an entry is kept only if its enabled and visible values print as 1
 * and its type is Coins or Reals. A helper built around each kept entry reads the remaining fields
 * into a BankItemData. The list is returned sorted by the value of the first price pair, highest
 * first.
 */
using System.Linq;
using LitJson;
using GameDataModel;
using System;
using System.Collections.Generic;

public class BankItemDataParser
{
	private JsonData bankItemJsonData;

	public BankItemDataParser(JsonData jsonData)
	{
		this.bankItemJsonData = jsonData;
	}

	public List<BankItemData> GetBankItemData()
	{
		List<BankItemData> data = new List<BankItemData>();
		
		BankItemJsonParserHelper parserHelper = new BankItemJsonParserHelper(bankItemJsonData);

		if (!parserHelper.isDataValid(bankItemJsonData))
		{
			return null;
		}

		foreach (string key in bankItemJsonData.Keys)
		{
			JsonData bankItem = bankItemJsonData[key];

			parserHelper = new BankItemJsonParserHelper(bankItem);
			bool isButtonDisabled = (bankItem["enabled"].ToString() == "1");
			bool isVisible = (bankItem["visible"].ToString() == "1");
			bool isCoefType = (bankItem["type"].ToString() == "Coins") || (bankItem["type"].ToString() == "Reals");
			if (!isButtonDisabled || !isVisible || !isCoefType)
			{
				continue;
			}
			BankItemData bankItemData = new BankItemData();
			bankItemData.Sid = Int32.Parse(key);
			// The JSON field percent feeds Discount, so JSON and model names differ here.
			bankItemData.Discount = parserHelper.GetIntFromJson("percent");
			bankItemData.Description = parserHelper.GetStringFromJson("description");
			bankItemData.Extra = parserHelper.GetIntFromJson("extra");
			bankItemData.Offertype = parserHelper.GetIntFromJson("offertype");
			bankItemData.Order = parserHelper.GetIntFromJson("order");
			bankItemData.Preview = parserHelper.GetStringFromJson("preview");
			bankItemData.Price = parserHelper.GetDictIntFromJson("price");
			bankItemData.SocialPrice = parserHelper.GetDictString_IntFromJson("socialprice");
			bankItemData.Title = parserHelper.GetStringFromJson("title");
			bankItemData.Type = parserHelper.GetStringFromJson("type");
			bankItemData.View = parserHelper.GetStringFromJson("view");
			data.Add(bankItemData);
		}
		// Every kept entry needs at least one price pair, since First() throws on an empty
		// dictionary. Example: first prices 50, 200 and 100 come out in the order 200, 100, 50.
		return (data.OrderByDescending(x=> x.Price.First().Value)).ToList(); 
	}

	
}
