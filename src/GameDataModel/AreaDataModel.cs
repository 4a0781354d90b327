/*
 * Builds a map from storage sid to Area size. It reads the dataJSON/game text asset from
 * Resources, parses it with LitJson and walks its storage object. LoadData replaces the whole map
 * each time it runs, and both UpdateObject and the editor context menu call it. GetAreaBySid reads
 * the result.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using LitJson;
using System;

namespace GameDataModel
{
	public class AreaDataModel : ScriptableObject, IUpdatebleScriptableObject
	{
		[SerializeField]
		private AreaDataCollection areaData;

		public Area GetAreaBySid(int sid)
		{
			if (areaData == null)
			{
				Debug.LogError("No Area Data");
				return null;
			}

			// An unknown sid gives a default Area; null is returned only when no data was ever
			// loaded.
			if (!areaData.ContainsKey(sid))
			{
				return new Area();
			}

			return areaData[sid];
		}

		[ContextMenu("Load area data")]
		public void UpdateObject()
		{
			LoadData();
		}

		[ContextMenu("Test")]
		void Test()
		{
			foreach (var item in areaData)
			{
				Debug.LogWarning("sid " + item.Key + " " + item.Value.x + "/" + item.Value.y);
			}
		}

		public void LoadData()
		{
			JsonData jsonGameData = ReloadJson();

			areaData = new AreaDataCollection();

			// Entries without an area key are left out of the map, so lookups for them also fall
			// back to a default Area.
			foreach (string key in jsonGameData["storage"].Keys)
			{
				JsonData gameDataItem = jsonGameData["storage"][key];
				if (gameDataItem.Keys.Contains("area"))
				{
					// A null or empty-printing area value is logged and stored as a default Area,
					// so the sid is still present.
					if (!(gameDataItem["area"] != null && gameDataItem["area"].ToString() != string.Empty))
					{
						Debug.LogWarning("Check area in sid " + key);
						areaData.Add(System.Int32.Parse(key), new Area());
					}
					else if (gameDataItem["area"]["w"] != null &&
						gameDataItem["area"]["h"] != null &&
						!string.IsNullOrEmpty(gameDataItem["area"]["w"].ToString()) &&
						!string.IsNullOrEmpty(gameDataItem["area"]["h"].ToString()))
					{
						// Both w and h must be present and non-empty and are parsed as Int32, so w
						// 3 and h 2 give new Area(3, 2). An area missing either one is not added.
						areaData.Add(
							System.Int32.Parse(key),
							new Area(
								System.Int32.Parse(gameDataItem["area"]["w"].ToString()),
								System.Int32.Parse(gameDataItem["area"]["h"].ToString())));
					}
				}
			}
		}

		public JsonData ReloadJson()
		{
			string filePath = "dataJSON/game";
			string fData = ReadFromResources(filePath);
			JsonData jsonGameData = JsonMapper.ToObject(fData);
			return jsonGameData;
		}
		
		string ReadFromResources(string path)
		{
			// Resources.Load returns null for a missing path, and reading textAsset.bytes then
			// throws.
			TextAsset textAsset = ((TextAsset)Resources.Load(path, typeof(TextAsset)));
			MemoryStream textStream = new MemoryStream(textAsset.bytes);
			StreamReader txtReader = new StreamReader(textStream);
			
			string res = string.Empty;
			
			// ReadLine drops line breaks, so lines are joined with no separator. This suits JSON,
			// which allows raw newlines only as whitespace outside strings.
			while (!txtReader.EndOfStream)
				res += txtReader.ReadLine();
			
			txtReader.Close();
			
			return res;
		}
	}
}
