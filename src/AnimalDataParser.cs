/*
 * Turns a JSON object keyed by numeric id strings into an AnimalDataCollection of enabled entries
 * whose type is Animal. A helper first checks the whole object. A new helper is then built around
 * each entry, and its typed getters read that entry's fields into an AnimalData stored under the
 * parsed key.
 */
using UnityEngine;
using GameDataModel;
using LitJson;
using System;

public class AnimalDataParser
{
	private JsonData jsonData;

	public AnimalDataParser(JsonData jsonData)
	{
		this.jsonData = jsonData;

	}

	//leave only types that are animals
	public AnimalDataCollection GetAnimalsData()
	{
		AnimalDataCollection data = new AnimalDataCollection();

		AnimalJsonParserHelper parserHelper = new AnimalJsonParserHelper(jsonData);

		// Invalid top-level data returns null rather than an empty collection.
		if (!parserHelper.isDataValid(jsonData))
		{
			return null;
		}

		foreach (string key in jsonData.Keys)
		{
			JsonData animalData = jsonData[key];

			parserHelper = new AnimalJsonParserHelper(animalData);
			// An entry is kept only when its enabled value prints as the string 1; any other value
			// skips it.
			bool isButtonDisabled = (animalData["enabled"].ToString() == "1");

			if (!isButtonDisabled)
				continue;
			if (animalData["type"].ToString() != "Animal")
				continue;

			// Each key must parse as an Int32; a non-numeric key throws FormatException and aborts
			// the whole parse.
			AnimalData animal = new AnimalData()
			{
				ID = Int32.Parse(key),
				Base = parserHelper.GetIntFromJson("base"),
				BType = parserHelper.GetIntFromJson("btype"),
				Count = parserHelper.GetIntFromJson("count"),
				Duration = parserHelper.GetIntFromJson("duration"),
				Level = parserHelper.GetIntFromJson("level"),
				Market = parserHelper.GetIntFromJson("market"),
				PreView = parserHelper.GetStringFromJson("preview"),
				Price = parserHelper.GetDictIntFromJson("price"),
				Skip = parserHelper.GetIntFromJson("skip"),
				SpeedUp = parserHelper.GetIntFromJson("speedup"),
				Treasure = parserHelper.GetStringFromJson("treasure"),
				View = parserHelper.GetStringFromJson("view"),
				Visible = parserHelper.GetIntFromJson("visible"),
				Finish = parserHelper.GetIntFromJson("finish"),
				Devel = parserHelper.GetDevelFromJson(),
				Outs = parserHelper.GetDictIntFromJson("outs"),
			};
			data.Add(Int32.Parse(key), animal);
		}
		return data;
	}

	
}
