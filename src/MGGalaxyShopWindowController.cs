/*
 * An event shop window for MGGalaxy. After the base open it shows the event currency icon and the
 * count that BoosterManager reports for it. It then installs MGGalaxyShopWindowDataParser and
 * initializes the shop with only the items bought with event currency.
 */
using GameDataModel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MGGalaxyShopWindowController : ShopWindowController
{
    /*****************
	* SERIALIZE FIELDS
	*****************/
    [SerializeField]
    private UI2DSprite _eventCurrencySprite;
    [SerializeField]
    private UILabel _eventCurrencyCount;

    private MGGalaxyDataManager _dataManager;
    private BoosterManager _boosterManager;
    /// <summary>
    /// Keeps the ShopItems whose GetMethod is EventCurrency, in their original order. The list is
    /// empty if none match.
    /// </summary>
    private List<ShopData> getEventShopOnly()
    {
        var fullShop = GameData.GetModel<ShopDataModel>();
        var rv = new List<ShopData>();
        foreach (var shopData in fullShop.ShopItems)
        {
            if (shopData.GetMethod != ShopItemGetMethod.EventCurrency)
                continue;

            rv.Add(shopData);
        }
        return rv;
    }

    protected override void getParser()
    {
        _parser = new MGGalaxyShopWindowDataParser();
    }

    /*******************
	* OVERRIDE METHODS
	******************/
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);

        InitializeEventCurrency();

        // The event parser is set right before Initialize, so the filtered items are parsed with
        // it.
        getParser();
        Initialize(getEventShopOnly().ToArray());
    }

    private void InitializeEventCurrency()
    {
        // The data manager is found once with FindObjectOfType and kept in the field for later
        // openings.
        if (_dataManager == null)
            _dataManager = FindObjectOfType<MGGalaxyDataManager>();

        int sid = _dataManager.mgGlaxyData.eventCurrency;
        SetEventCurrencySprite(sid);
        

        _boosterManager = BoosterManager.Instance;

        SetEventCurrencyCount(_boosterManager.GetMaterialCount(sid));

    }

    private void SetEventCurrencySprite(int sid)
    {
        _eventCurrencySprite.sprite2D = SpriteManager.instance.GetSprite(sid);
    }

    private void SetEventCurrencyCount(int count)
    {
        _eventCurrencyCount.text = count.ToString();
    }
}
