/*
 * Parses a JSON object keyed by numeric id strings into a BarterDataCollection, skipping entries
 * whose enabled value is not 1. The helper is validated against the whole object first, then
 * rebuilt around each entry to read its fields.
 */
using LitJson;
using GameDataModel;
using System;

public class BarterDataParser
{
	private JsonData barterJsonData;
	public BarterDataParser(JsonData jsonData)
	{
		this.barterJsonData = jsonData;
	}
	public BarterDataCollection GetBarterData()
	{
		BarterDataCollection data = new BarterDataCollection();
		BarterJsonParserHelper parserHelper = new BarterJsonParserHelper(barterJsonData);
		
		// Invalid input returns null, not an empty collection.
		if (!parserHelper.isDataValid(barterJsonData))
		{
			return null;
		}
		
		foreach (string key in barterJsonData.Keys)
		{
			JsonData barter = barterJsonData[key];
			
			parserHelper = new BarterJsonParserHelper(barter);
			bool isButtonDisabled = (barter["enabled"].ToString() == "1");
			if (!isButtonDisabled)
			{
				continue;
			}
			BarterData barterData = new BarterData();
			// A non-numeric key throws here and ends the parse.
			barterData.ID = Int32.Parse(key);
			barterData.Time = parserHelper.GetIntFromJson("time");
			barterData.Items = parserHelper.GetDictIntFromJson("items");
			barterData.Treasure = parserHelper.GetStringFromJson("treasure");
			barterData.Level = parserHelper.GetIntFromJson("level");
			barterData.Outs = parserHelper.GetDictIntFromJson("outs");
			barterData.Building = parserHelper.GetStringFromJson("building");
			data.Add(Int32.Parse(key), barterData);
		}
		return data;
	}
}
