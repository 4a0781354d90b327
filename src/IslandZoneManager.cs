using System;
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;

/// <summary>
/// The zones of one island. Grid cells carry a zone's map id (ZoneData.Order); the game and the
/// save speak of zones by sid. This translates between the two for any zone, and keeps, for the
/// zones that lie on this island, their clouds, camera trigger, terrain and height offset.
/// </summary>
public class IslandZoneManager : MonoBehaviour
{
	[Serializable]
	public class ZoneStructure
	{
		public int ZoneSid;
		/// <summary>
		/// Replaced by the zone table's Order when the table knows the sid.
		/// </summary>
		public int MapId;
		public ZoneCloudsController CloudsController;
		public IslandZoneTrigger Trigger;
		public TerrainType TerrainType;
		/// <summary>
		/// Local z of units standing in this zone.
		/// </summary>
		public float OffsetZ;
	}

	[SerializeField]
	private List<ZoneStructure> _zones = new List<ZoneStructure>();

	/// <summary>
	/// Returned for cells outside this island's zones: plain ground, no clouds, no offset.
	/// </summary>
	private static readonly ZoneStructure OpenGround = new ZoneStructure { TerrainType = TerrainType.Ground };

	private Dictionary<int, ZoneStructure> _zonesBySid;
	private Dictionary<int, ZoneStructure> _zonesByMapId;

	public void Initialize()
	{
		_zonesBySid = new Dictionary<int, ZoneStructure>();
		_zonesByMapId = new Dictionary<int, ZoneStructure>();
		ZonesDataModel zonesData = GameData.GetModel<ZonesDataModel>();
		foreach (ZoneStructure zone in _zones)
		{
			if (zonesData != null && zonesData.Contains(zone.ZoneSid))
			{
				zone.MapId = zonesData.GetZone(zone.ZoneSid).Order;
			}
			_zonesBySid[zone.ZoneSid] = zone;
			_zonesByMapId[zone.MapId] = zone;
		}
	}

	public void InitCloudsControllers()
	{
		foreach (ZoneStructure zone in _zones)
		{
			if (zone.CloudsController != null)
			{
				zone.CloudsController.Initialize(zone.ZoneSid);
			}
		}
	}

	/// <summary>
	/// Number of zones on this island; an island without zones is open everywhere.
	/// </summary>
	public int GetCount()
	{
		return _zones.Count;
	}

	public bool ContainsZoneSid(int zoneSid)
	{
		return ZonesBySid.ContainsKey(zoneSid);
	}

	/// <summary>
	/// Map id of any zone; 0 when the sid is unknown.
	/// </summary>
	public int GetMapId(int zoneSid)
	{
		ZoneStructure zone;
		if (ZonesBySid.TryGetValue(zoneSid, out zone))
		{
			return zone.MapId;
		}

		ZonesDataModel zonesData = GameData.GetModel<ZonesDataModel>();
		if (zonesData != null && zonesData.Contains(zoneSid))
		{
			return zonesData.GetZone(zoneSid).Order;
		}
		return 0;
	}

	/// <summary>
	/// Sid of the zone with this map id; 0 (no zone) when none has it.
	/// </summary>
	public int GetZoneSid(int mapId)
	{
		ZoneStructure zone;
		if (ZonesByMapId.TryGetValue(mapId, out zone))
		{
			return zone.ZoneSid;
		}

		ZonesDataModel zonesData = GameData.GetModel<ZonesDataModel>();
		if (zonesData != null)
		{
			ZoneData data = zonesData.GetZoneById(mapId);
			if (data != null)
			{
				return data.Sid;
			}
		}
		return 0;
	}

	public ZoneStructure GetZoneStructure(int zoneSid)
	{
		ZoneStructure zone;
		return ZonesBySid.TryGetValue(zoneSid, out zone) ? zone : OpenGround;
	}

	public float GetZoneOffsetZ(int zoneSid)
	{
		return GetZoneStructure(zoneSid).OffsetZ;
	}

	/// <summary>
	/// Flies the camera to the zone; with invokeOnFinish its unlock window opens on arrival.
	/// </summary>
	public void MoveToZone(int zoneSid, bool invokeOnFinish)
	{
		ZoneStructure zone = GetZoneStructure(zoneSid);
		if (zone.Trigger == null)
		{
			Debug.LogWarning("IslandZoneManager: no trigger for zone " + zoneSid + " on " + name);
			return;
		}
		zone.Trigger.MoveToZone(invokeOnFinish);
	}

	private Dictionary<int, ZoneStructure> ZonesBySid
	{
		get
		{
			if (_zonesBySid == null)
			{
				Initialize();
			}
			return _zonesBySid;
		}
	}

	private Dictionary<int, ZoneStructure> ZonesByMapId
	{
		get
		{
			if (_zonesByMapId == null)
			{
				Initialize();
			}
			return _zonesByMapId;
		}
	}
}
