/*
 * Converts a JSON unit list, read from a text resource named after this GameObject, into an
 * id-keyed LitJson file: units inside the Island's cells-by-rows area are shifted by its x and y,
 * numbered from 0 and written out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class FlashUnitsReader : MonoBehaviour
{

	private Island thisIsland;
	private LitJson.JsonData storage;
	
	IEnumerator Start ()
	{
		// Waits, checking every half second, until an Island component exists.
		while (!GetComponent<Island>())
		{
			yield return new WaitForSeconds(0.5f);
			Debug.Log("Try get territory");
		}
		ConvertUnitsFromFlash();
		
	}
	[ContextMenu("Execute")]
	private void ConvertUnitsFromFlash()
	{
		TextAsset bindata= Resources.Load("ToConvert/" + this.name, typeof(TextAsset)) as TextAsset;
		
		var memoryStream = new MemoryStream(bindata.bytes);
		var reader = new StreamReader(memoryStream);
		var str = reader.ReadToEnd();
		reader.Close();
		
		thisIsland = GetComponent<Island>() as Island;
		int x = thisIsland.x;
		int y = thisIsland.y;
		
		thisIsland.x = x;
		thisIsland.y = y;
		
		JsonSerializerSettings settings = new JsonSerializerSettings();
		settings.NullValueHandling = NullValueHandling.Ignore;
		// Each member error is logged and marked handled, so deserialization carries on instead of
		// throwing.
		settings.Error = (o, e) =>
		{
			Debug.Log("Deserialize error: " + (e.ErrorContext.Error.InnerException ?? e.ErrorContext.Error).Message);
			Debug.Log("Member: " + e.ErrorContext.Member);
			Debug.Log("object: " + e.ErrorContext.OriginalObject);
			e.ErrorContext.Handled = true;
			return;
		};
		UnitData[] bla = JsonConvert.DeserializeObject<UnitData[]>(str, settings);
			int unitId = 0;
			Dictionary<string, UnitData> dict = new Dictionary<string, UnitData>();
			
			foreach (UnitData item in bla) {
				// Bounds are inclusive; e.g. on an island at (10, 20), x 3 and z 2 become 13 and
				// 22 with id 0 under key "0". Skipped units take no id.
				if ((((item.x >= 0) && (item.z >= 0)) && (item.x <= (thisIsland.cells))) && (item.z <= (thisIsland.rows))) {
					item.x = (item.x + thisIsland.x);
					item.z = (item.z + thisIsland.y);
					item.id = unitId;
					item.extraInfo = new List<string>();
					dict.Add(unitId.ToString(), item);
					unitId++;
					
				}
				
			}
		
		string json = LitJson.JsonMapper.ToJson(dict);
		AppManager.WriteFile("_UnitData", json);
		
	}
	
	
	
}
