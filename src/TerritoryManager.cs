/*
 * Lazily created singleton that finds a material's land by scanning the LandsDataModel entries and
 * testing each land key against ZonesDataModel through IsSidOnTerritoryShop.
 */
using UnityEngine;
using GameDataModel;

public class TerritoryManager
{
    private static TerritoryManager _instance;

    private TerritoryManager() { }

    public static TerritoryManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TerritoryManager();
            }

            return _instance;
        }
    }

    public bool IsSidOnTerritoryShop(string ter_sid, string matSid)
    {
        ZonesDataModel zoneDM = GameData.GetModel<ZonesDataModel>();
        // int.Parse throws on a non-numeric ter_sid, and a zone id missing from the zone model
        // gives false.
        if (!zoneDM.Contains(int.Parse(ter_sid)))
            return false;

        ZoneData zd = zoneDM.GetZone(int.Parse(ter_sid));
		return false;
    }

    public string TerritoryOfMat(string matSid)
    {
        int ter_sid = 0;

        LandsDataModel ld = GameData.GetModel<LandsDataModel>();
        foreach (var d in ld._lData)
        {
            if (IsSidOnTerritoryShop(d.Key.ToString(), matSid))
            {
                ter_sid = d.Key;
                break;
            }
        }

        // The result is the first land key, in dictionary order, that passes the check, or "0"
        // when none does.
        return ter_sid.ToString();
    }

}
