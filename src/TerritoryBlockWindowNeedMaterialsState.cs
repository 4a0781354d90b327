/*
 * Panel listing the materials a territory needs before it can be opened. SetProperties builds one
 * row per item, or reuses the existing rows when the count has not changed, and shows the open
 * button only when no row is short. A row's buy event spends the price material, adds the bought
 * amount and asks the controller to redraw. The open button pays all non-zone requirements, opens
 * the zone and closes the window.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using CustomLogger;
using System.Linq;

public class TerritoryBlockWindowNeedMaterialsState : TerritoryBlockWindowState
{
    [SerializeField]
    private TerritoryBlockWindowItem _territoryMaterialItemPrefab;
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UILabel _caption;
    [SerializeField]
    private UIGrid _needMaterialsGrid;
    [SerializeField]
    private UIButton _disabledButton;
    [SerializeField]
    private UILabel _disabledButtonLabel;
    [SerializeField]
    private UIButton _openButton;
    [SerializeField]
    private UILabel _openButtonLabel;

    private TerritoryBlockWindowNeedMaterialsData _territoryNeedMaterialsData;

    /// <summary>
    /// The row count from the last SetProperties call. It starts at zero and decides whether rows
    /// are rebuilt or reused.
    /// </summary>
    private int _needMaterialsCount;
    private List<TerritoryBlockWindowItem> _materialItems;

    private TerritoryBlockWindowNeedMaterialsState()
    {
        _materialItems = new List<TerritoryBlockWindowItem>();
    }

    public void Initialize(TerritoryBlockWindowController window, TerritoryBlockWindowNeedMaterialsData territoryNeedMaterialsData)
    {
        if (territoryNeedMaterialsData == null)
        {
            throw new ArgumentNullException("RecipeWindowItem! data is null");
        }
        if (_territoryMaterialItemPrefab == null)
        {
            DebugLogger.Error(this, "TerritoryMaterialItemPrefab field is not set! Please set it in Object Inspector!");
        }
        if (_title == null)
        {
            DebugLogger.Error(this, "Title field is not set! Please set it in Object Inspector!");
        }
        if (_caption == null)
        {
            DebugLogger.Error(this, "Caption field is not set! Please set it in Object Inspector!");
        }
        if (_needMaterialsGrid == null)
        {
            DebugLogger.Error(this, "NeedMaterialsGrid field is not set! Please set it in Object Inspector!");
        }
        if (_disabledButton == null)
        {
            DebugLogger.Error(this, "DisabledButton field is not set! Please set it in Object Inspector!");
        }
        if (_openButton == null)
        {
            DebugLogger.Error(this, "OpenButton field is not set! Please set it in Object Inspector!");
        }
        if (_openButtonLabel == null)
        {
            DebugLogger.Error(this, "OpenLabel field is not set! Please set it in Object Inspector!");
        }

        CurrentWindow = window;
        _territoryNeedMaterialsData = territoryNeedMaterialsData;
        SetProperties(territoryNeedMaterialsData);
    }

    private void SetProperties(TerritoryBlockWindowNeedMaterialsData data)
    {
        // The title is the open-title text, a space, and the territory name.
        _title.text = new StringBuilder(data.OpenTitleText).Append(' ').Append(data.TerritoryName).ToString();
        _caption.text = data.Caption;
        _openButtonLabel.text = data.OpenButtonText;
        _disabledButtonLabel.text = data.OpenButtonText;

        var prevCount = _needMaterialsCount;
        _needMaterialsCount = data.NeedMaterials.Count;
        bool showOpenButton = true;

        // A changed count destroys all grid children and clears the list, so the list and the grid
        // stay in step before new rows are added and subscribed.
        if (_needMaterialsCount != prevCount)
        {
            NGUITools.DestroyChildren(_needMaterialsGrid.transform);
            _materialItems.Clear();
            foreach (NeedMaterialsItemData itemData in data.NeedMaterials)
            {
                TerritoryBlockWindowItem item = _needMaterialsGrid.gameObject.AddChild(_territoryMaterialItemPrefab);
                item.Initialize(itemData);
                item.OnBuyButonClick += MaterialItem_OnBuy;
                item.OnFindButonClick += MaterialItem_OnFind;
                _materialItems.Add(item);
                var needMore = itemData.NeedCount - itemData.InStockCount;
                // A single short row, including one flagged IsZone, is enough to show the disabled
                // button instead of the open one.
                if (needMore > 0)
                {
                    showOpenButton = false;
                }
            }
        }
        else
        {
            // With an unchanged count, rows are matched to the new data by index. With zero items
            // on the first call, nothing is built and the open button shows.
            for (var i = 0; i < _materialItems.Count; i++)
            {
                var itemData = data.NeedMaterials[i];
                _materialItems[i].Initialize(itemData);
                var needMore = itemData.NeedCount - itemData.InStockCount;
                if (needMore > 0)
                {
                    showOpenButton = false;
                }
            }
        }

        if (showOpenButton)
        {
            _disabledButton.gameObject.SetActive(false);
            _openButton.gameObject.SetActive(true);
        }
        else
        {
            _openButton.gameObject.SetActive(false);
            _disabledButton.gameObject.SetActive(true);
        }

        // Re-lays out the grid after rows may have been added or removed.
        _needMaterialsGrid.Reposition();
    }

    private void MaterialItem_OnBuy(int materialSid, int count, int priceSid, int price)
    {
        var stock = Stock.instance;
        ShopItemsUnlockerService shopItemsUnlockerService = ShopItemsUnlockerService.Instance;
        // Example: 3 missing at a unit price of 10 needs 30 of the price material. With less than
        // that in stock, nothing is bought, and the purchase window for that material is opened
        // instead.
        if (stock.GetMaterialCount(priceSid) < price * count)
        {
            WindowManager.instance.GetWindow(WindowUtility.productionWindow).CloseWindow();
            WindowManager.instance.helper.OpenPurchaseWindow(priceSid, WindowPriority.OverOtherWindows);
            return;
        }
        var stat = new StatData
        {
            StatType = StatisticType.objects,
            Controller = "stock",
            Action = "buy",
            CountStat = count,
            Sid = materialSid.ToString()
        };
        // The price is taken before the goods are added, and the view is redrawn afterwards so the
        // rows and the open button reflect the new stock.
        stock.Take(priceSid, price * count, stat);
        stock.Add(materialSid, count);

        CurrentWindow.UpdateView();
    }

    private void MaterialItem_OnFind(int sid)
    {
        Others.FindManager.Find(sid);
    }

    public void OpenZoneButtonClick()
    {
        // The check and the payment use only entries not flagged IsZone. If the stock check fails,
        // nothing is taken and the window stays open.
        var materials = _territoryNeedMaterialsData.GetMaterialsAsDictionary();
        var canOpen = Stock.instance.CheckMaterial(materials);
        if (!canOpen)
        {
            return;
        }
        Stock.instance.TakeAll(materials);
        Island.CurrentIsland.OpenIslandZone(_territoryNeedMaterialsData.TerritorySid);
        CurrentWindow.CloseWindow();
    }
}
