/*
 * Builds the display data for a blocked territory from the zone and material models. A zone that
 * requires an event gets a need-event record with fixed texts. Any other zone gets one item per
 * required SID, carrying the needed count, the amount the player has, an icon, the first price
 * entry and a localized title, plus the title and button texts for opening.
 * GetMaterialsAsDictionary turns the item list back into the SID-to-count table used to pay for
 * opening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TerritoryBlockWindowDataParser
{
    private readonly GameDataModel.StorageDataModel _storageDataModel;
    private readonly GameDataModel.MaterialsDataModel _materialsDataModel;
    private readonly GameDataModel.ZonesDataModel _zoneDataModel;

    /// <summary>
    /// Field initializers run when the parser is constructed, so Lang.localeDictionary must already
    /// hold these keys at that point.
    /// </summary>
    private readonly string OpenTitleLoc = Lang.localeDictionary["flash:1528879552800"];
    private readonly string OpenButtonLoc = Lang.localeDictionary["flash:1382952379890"];
    private readonly string TerritoryIsClosedLoc = Lang.localeDictionary["flash:1382952380333"];
    private readonly string ExpectUpdatesLoc = Lang.localeDictionary["flash:1476959403791"];
    private readonly string OpenTerritoryNeedMaterialsLoc = Lang.localeDictionary["flash:1526301009125"];
    private readonly string OkLoc = Lang.localeDictionary["flash:1382952380298"];
    private readonly string BuyLoc = Lang.localeDictionary["flash:1382952379751"];

    public TerritoryBlockWindowDataParser()
    {
        _materialsDataModel = GameData.GetModel<GameDataModel.MaterialsDataModel>();
        _zoneDataModel = GameData.GetModel<GameDataModel.ZonesDataModel>();
    }

    public TerritoryBlockWindowData Parse(int zoneSid)
    {
        TerritoryBlockWindowData data = null;
        try {
            var editingZone = _zoneDataModel.GetZone(zoneSid);
            // Any positive event requirement takes precedence; the material list is then not built
            // at all.
            if (editingZone.eventRequire > 0)
            {
                data = new TerritoryBlockWindowNeedEventData
                {
                    TerritoryName = Lang.localeDictionary[editingZone.Title],
                    TerritoryIsClosedText = TerritoryIsClosedLoc,
                    ExpectUpdatesText = ExpectUpdatesLoc,
                    OkText = OkLoc
                };
            }
            else
            {
                var itemsData = new List<NeedMaterialsItemData>();
                foreach (var sid in editingZone.require.Keys)
                {
                    GameDataModel.MaterialsData editingMaterial;
                    // A required SID found among the materials is treated as a material. Any other
                    // SID is looked up as a zone.
                    var isMaterial = _materialsDataModel.TryGetMaterial(sid, out editingMaterial);
                    string title;
                    int price, priceSid;
                    bool isZone;
                    int have;
                    if (isMaterial)
                    {
                        title = editingMaterial.Title;
                        // Only the first entry of the price table is used: its value becomes the
                        // unit price and its key the SID of the material paid with.
                        var mE = editingMaterial.Price.GetEnumerator();
                        mE.MoveNext();
                        price = mE.Current.Value;
                        priceSid = mE.Current.Key;
                        // IsZone is set only when the price table has no entries, for materials
                        // and zones alike.
                        isZone = editingMaterial.Price.Count <= 0;
                        have = Stock.instance.GetMaterialCount(sid);
                    }
                    else
                    {
                        var editingClearZone = _zoneDataModel.GetZone(sid);
                        title = editingClearZone.Title;
                        var zE = editingClearZone.Price.GetEnumerator();
                        zE.MoveNext();
                        price = zE.Current.Value;
                        priceSid = zE.Current.Key;
                        isZone = editingClearZone.Price.Count <= 0;
                        // A required zone counts as one owned when it is already open on the
                        // current island, and zero otherwise.
                        have = Island.CurrentIsland.IsOpenZone(editingClearZone.Order) ? 1 : 0;
                    }
                    var materialSid = sid;
                    // Example: a requirement of 5 of a material priced {7: 10}, with 2 in stock,
                    // yields NeedCount 5, InStockCount 2, Price 10 and PriceSid 7.
                    var needCount = editingZone.require[sid];
                    var ico = SpriteManager.instance.GetSprite(materialSid);
                    var localizedTitle = Lang.localeDictionary[title];
                    var buyText = BuyLoc;

                    var itemData = new NeedMaterialsItemData()
                    {
                        Sid = materialSid,
                        NeedCount = needCount,
                        InStockCount = have,
                        Ico = ico,
                        Price = price,
                        PriceSid = priceSid,
                        Title = localizedTitle,
                        BuyText = buyText,
                        IsZone = isZone
                    };
                    itemsData.Add(itemData);
                }

                data = new TerritoryBlockWindowNeedMaterialsData
                {
                    OpenTitleText = OpenTitleLoc,
                    TerritoryName = Lang.localeDictionary[editingZone.Title],
                    TerritorySid = zoneSid,
                    TerritoryId = editingZone.Order,
                    NeedMaterials = itemsData,
                    Caption = OpenTerritoryNeedMaterialsLoc,
                    OpenButtonText = OpenButtonLoc
                };
            }
        }
        catch (Exception e) {
            // Any failure is rethrown as a plain Exception that carries only the original message.
            throw new Exception(e.Message);
        }
        return data;
    }
}

/// <summary>
/// Common part of both parse results. StateType is set by each subclass constructor and records
/// which kind of record was built.
/// </summary>
public class TerritoryBlockWindowData
{
    public TerritoryBlockWindowData() { }

    public TerritoryBlockWindowStateType StateType
    {
        get; protected set;
    }

    public string TerritoryName
    {
        get; set;
    }
}

public class TerritoryBlockWindowNeedEventData : TerritoryBlockWindowData
{
    public TerritoryBlockWindowNeedEventData()
    {
        StateType = TerritoryBlockWindowStateType.NeedEvent;
    }

    public string TerritoryIsClosedText
    {
        get; set;
    }

    public string ExpectUpdatesText
    {
        get; set;
    }

    public string OkText
    {
        get; set;
    }
}

/// <summary>
/// One required entry, as shown by a single row and used when buying the missing amount.
/// </summary>
public class NeedMaterialsItemData
{
    public NeedMaterialsItemData() { }

    public int Sid
    {
        get; set;
    }

    public int NeedCount
    {
        get; set;
    }

    public int InStockCount
    {
        get; set;
    }

    public Sprite Ico
    {
        get; set;
    }

    public int Price
    {
        get; set;
    }

    public int PriceSid
    {
        get; set;
    }

    public string Title
    {
        get; set;
    }

    public string BuyText
    {
        get; set;
    }

    public bool IsZone
    {
        get; set;
    }
}

public class TerritoryBlockWindowNeedMaterialsData : TerritoryBlockWindowData
{
    public TerritoryBlockWindowNeedMaterialsData()
    {
        StateType = TerritoryBlockWindowStateType.NeetMaterials;
    }

    public int TerritorySid
    {
        get; set;
    }

    public int TerritoryId
    {
        get; set;
    }

    public List<NeedMaterialsItemData> NeedMaterials
    {
        get; set;
    }

    public string OpenButtonText
    {
        get; set;
    }

    public string OpenTitleText
    {
        get; set;
    }

    public string Caption
    {
        get; set;
    }

    /// <summary>
    /// Items flagged IsZone are left out, so only priced entries are paid for when the zone is
    /// opened. Dictionary.Add throws if two included items share a Sid.
    /// </summary>
    public Dictionary<int, int> GetMaterialsAsDictionary()
    {
        var materials = new Dictionary<int, int>();
        foreach (NeedMaterialsItemData item in NeedMaterials)
        {
            int materialSid = item.Sid;
            int count = item.NeedCount;
            if (!item.IsZone)
            {
                materials.Add(materialSid, count);
            }
        }
        return materials;
    }
}
