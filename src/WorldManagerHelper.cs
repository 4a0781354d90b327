/*
 * Buffers unit and zone changes per world name until MergeUnitData applies them to WorldManager's
 * unit data and clears the buffer. Unit entries are keyed by unit id string, with the last write
 * winning; zone entries use a "zone" key prefix and carry only the zone id, and the merge records
 * them as zone-to-world mappings instead of units.
 */
using System;
using System.Collections.Generic;
using CustomLogger;
using UnityEngine;
public class WorldManagerHelper
{
	private readonly Dictionary<string, Dictionary<string, UnitData>> currentUnitChanges = new Dictionary<string, Dictionary<string, UnitData>>();
	public WorldManagerHelper()
	{
	}
	public void MergeUnitData()
	{
		foreach (string worldName in currentUnitChanges.Keys)
		{
			using (Dictionary<string, UnitData>.Enumerator enumerator2 = currentUnitChanges[worldName].GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					KeyValuePair<string, UnitData> element = enumerator2.Current;
					// Any key containing "zone" is handled as a zone entry, not a unit.
					if (!element.Key.Contains("zone"))
					{
						// Each buffered world must already exist in unitData, because its indexer
						// is used directly.
						if (WorldManager.instance.unitData[worldName].ContainsKey(element.Key))
						{
							if (element.Value.id != 0)
							{
								WorldManager.instance.unitData[worldName][element.Key] = element.Value;
							}
							else
							{
								DebugLogger.Error(this, "[Error]:(unitWithId = 0):" + element.Value.sid, LogColor.red, LogPriority.high);
								// An existing unit whose new data has id 0 is removed after
								// logging.
								WorldManager.instance.unitData[worldName].Remove(element.Key);
							}
						}
						else if (element.Value.id != 0)
						{
							WorldManager.instance.unitData[worldName].Add(element.Key, element.Value);
							// Adding a new unit also sets UnitsManager's id to that unit's id.
							UnitsManager.instance.id = element.Value.id;
						}
						else
						{
							DebugLogger.Error(this, "[Error]:(unitWithId = 0):" + element.Value.sid, LogColor.red, LogPriority.high);
						}
					}
					else if (!WorldManager.instance.zonesDataIdAndWorld.ContainsKey(element.Value.id))
					{
						// The first world recorded for a zone id is kept.
						WorldManager.instance.zonesDataIdAndWorld.Add(element.Value.id, worldName);
					}
				}
			}
		}
		currentUnitChanges.Clear();
	}
	public void AddToCurrentChanges(string islandName, string id, UnitData uData)
	{
		if (currentUnitChanges.ContainsKey(islandName))
		{
			if (currentUnitChanges[islandName].ContainsKey(id))
			{
				currentUnitChanges[islandName][id] = uData;
			}
			else
			{
				currentUnitChanges[islandName].Add(id, uData);
			}
		}
		else
		{
			Dictionary<string, UnitData> newUnitData = new Dictionary<string, UnitData>
			{
				{ id, uData }
			};
			currentUnitChanges.Add(islandName, newUnitData);
		}
	}
	public void AddZoneToCurrentChanges(int zoneId, string islandName)
	{
		UnitData uData = new UnitData();
		uData.id = zoneId;
		if (currentUnitChanges.ContainsKey(islandName))
		{
			// Add throws on a zone already buffered for this world, unlike AddToCurrentChanges,
			// which overwrites.
			currentUnitChanges[islandName].Add("zone" + zoneId, uData);
		}
		else
		{
			Dictionary<string, UnitData> newUnitData = new Dictionary<string, UnitData>();
			newUnitData.Add("zone" + zoneId, uData);
			currentUnitChanges.Add(islandName, newUnitData);
		}
	}
	public Dictionary<string, Dictionary<string, UnitData>> CurrentUnitChanges
	{
		get
		{
			return currentUnitChanges;
		}
	}
}
