/*
 * Runs one hut's bear window: OpenWindow reads the hut and a BearWindowData from the Hashtable,
 * indexes each bear's status by BearId, fills the view and starts listening for bear death and
 * status changes. User actions arrive as window-observer events keyed by order in hut. Unlocks and
 * feeding are first checked against stock of material 3 or 5 and open a purchase window when
 * short; otherwise they are re-raised as this controller's events, mostly keyed by BearId.
 * Material grid requests are paged from the hut's material-to-time map, three pages per answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bears;
using Others;
using UnityEngine;

public class BearWindowController : Window
{
    /// <summary>
    /// Slot events carry (bearId, slotId), and SlotFilled adds material sid and count. BearHungry,
    /// HighlightSlot and TurnOffSlotHighlight carry (orderInHut, slotId) instead.
    /// </summary>
    public event Action<int, int> SlotUnlocked;
    public event Action<int, int> SlotCollected;
    public event Action<int, int> SlotCancelled;
    public event Action<int> BearFeed;
    public event Action<int, int, int, int> SlotFilled;
    public event Action WindowClose;
    public event Action WindowOpen;
    public event Action<int, int> BearHungry;
    public event Action<int, int> HighlightSlot;
    public event Action<int, int> TurnOffSlotHighlight;
    public event Action<int, int, int> HiglightMaterialItem;
    
    [SerializeField] private GameObject mainWindowObject;

    [SerializeField] private int searchSid;
    [SerializeField] private BearWindowView view;
    [SerializeField] private BearWindowObserver _windowObserver;
    private BearMechanicsObserver _mechanicsObserver;
    private const int FeedCostInJam = 1;
    private BearWindowData _data;
    private Hut _hut;
    /// <summary>
    /// Keyed by BearId and rebuilt on every OpenWindow. Status changes overwrite or add entries and
    /// a bear's death removes its entry, so order-in-hut lookups below only find living bears with
    /// a status.
    /// </summary>
    private Dictionary<int, BearStatusData> _bearReplaceIdAndStatusData;
    
    void Awake()
    {
        // Awake runs before OnEnable, so the observer instance is ready when OnEnable subscribes
        // to it.
        _mechanicsObserver = BearMechanicsObserver.Instance;
    }
    
    #region Lifecycle

    void OnEnable()
    {
        // Mechanics death and status events are not added here but in OpenWindow; OnDisable
        // removes both sets.
        _mechanicsObserver.SubscribeBearWindow(this);
        _windowObserver.SubscribeController(this);
        
        _windowObserver.SlotCancelled += OnSlotCancelled;
        _windowObserver.SlotCollected += OnSlotCollected;
        _windowObserver.SlotUnlocked += OnSlotUnlocked;
        
        _windowObserver.BearUnlocked += OnBearUnlocked;
        _windowObserver.BearFeed += OnBearFeed;
        
        _windowObserver.MaterialsRequired += OnMaterialsRequired;
        _windowObserver.SlotFilled += OnSlotFilled;
        _windowObserver.TotalPagesRequired += OnMaterialGridTotalPagesRequired;
        _windowObserver.PageWithMaterialRequired += OnPageWithMaterialRequired;
    }
    
    void OnDisable()
    {
        // Removing a handler that was never added is a no-op in C#, so this is harmless if the
        // window was enabled but never opened.
        _mechanicsObserver.BearStatusDataChanged -= OnBearStatusChange;
        _mechanicsObserver.BearDie -= OnBearDie;
        _mechanicsObserver.UnsubscribeBearWindow(this);
        _windowObserver.UnsubscribeController(this);
        
        _windowObserver.SlotCancelled -= OnSlotCancelled;
        _windowObserver.SlotCollected -= OnSlotCollected;
        _windowObserver.SlotUnlocked -= OnSlotUnlocked;
        
        _windowObserver.BearUnlocked -= OnBearUnlocked;
        _windowObserver.BearFeed -= OnBearFeed;
        
        _windowObserver.MaterialsRequired -= OnMaterialsRequired;
        _windowObserver.SlotFilled -= OnSlotFilled;
        _windowObserver.TotalPagesRequired -= OnMaterialGridTotalPagesRequired;
        _windowObserver.PageWithMaterialRequired -= OnPageWithMaterialRequired;
    }

    #endregion

    /// <summary>
    /// contentParams must hold a Hut under "hut" and a BearWindowData under "windowData"; both are
    /// cast without checks.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        _hut = (Hut)contentParams["hut"];
        _data = (BearWindowData)contentParams["windowData"];

        _bearReplaceIdAndStatusData = new Dictionary<int, BearStatusData>();
       
        try
        {
            // Dictionary.Add throws on a repeated BearId; the catch logs every id in the list
            // before rethrowing, so the duplicate can be spotted.
            _data.BearsStatusData.ForEach(sd => _bearReplaceIdAndStatusData.Add(sd.BearId, sd));
        }
        catch(Exception e)
        {
            var sb = new StringBuilder();
            _data.BearsStatusData.ForEach(sd => sb.Append(sd.BearId+" "));
            CustomLogger.DebugLogger.Log(null, "Error with dictionary. Keys are "+sb, CustomLogger.LogColor.red);
            throw e;
        }
        
        // The view's jam count is the stock of material 5, the same material OnBearFeed checks.
        view.JamCount = Stock.instance.GetMaterialCount(5);
        view.HutName = Lang.localeDictionary[
            GameData.GetModel<GameDataModel.StorageDataModel>().GetTitle(_hut.sid)];
        view.Initialize(_data);
        if (WindowOpen != null)
            WindowOpen();

        searchSid = _data.SearchedMaterialSid;
        // A sid of 0 means nothing is searched; otherwise the search runs from a coroutine after
        // the end of the current frame, following view.Initialize.
        if(_data.SearchedMaterialSid != 0)
            StartCoroutine(SearchCoro());
        
        // Added on each open and removed in OnDisable, which pairs one open with one disable.
        _mechanicsObserver.BearDie += OnBearDie;
        _mechanicsObserver.BearStatusDataChanged += OnBearStatusChange;
        
        ScaleAnimation(mainWindowObject);
    }
    
    private IEnumerator SearchCoro()
    {
        yield return new WaitForEndOfFrame();
        
        Search();
    }
    
    private void Search()
    {
        // Searching material 5 only lights every bear's button glow and highlights no slot.
        if (_data.SearchedMaterialSid == 5)
        {
            view.IsAllBtnGlowsEnable = true;
            return;
        }
        
        // First pass: the first bear, in dictionary enumeration order, with a slot already holding
        // the material gets that slot highlighted. The method stops there.
        foreach (var bearReplaceIdStatusPair in _bearReplaceIdAndStatusData)
        {
            BearMiningSlot inQueueSlot = bearReplaceIdStatusPair.Value.MiningSlots.FirstOrDefault(s => s.MaterialSid == _data.SearchedMaterialSid);
            if (inQueueSlot == null)
                continue;
            
            HighlightSlot?.Invoke(bearReplaceIdStatusPair.Value.OrderInHut, inQueueSlot.Id);
            return;
        }
        
        // Second pass runs only when no slot holds the material: the first bear with a Free slot
        // gets that slot highlighted for the searched material. With neither, nothing is
        // highlighted.
        foreach (var bearReplaceIdStatusPair in _bearReplaceIdAndStatusData)
        {
            BearMiningSlot freeSlot = bearReplaceIdStatusPair.Value.MiningSlots
                .FirstOrDefault(s => s.SlotType == BearMiningSlotType.Free);
            if (freeSlot == null)
                continue;

            HiglightMaterialItem?.Invoke(bearReplaceIdStatusPair.Value.OrderInHut,
                                          freeSlot.Id,
                                         _data.SearchedMaterialSid);
            return;
        }
    }

    public void FindJamButtonClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        FindManager.Find(5);
    }

    public void OpenHelpWindow()
    {
        WindowManager.instance.AddWindowToQueue(WindowUtility.bearWindowHelpWindow, WindowPriority.OverOtherWindows);
    }
    
    public override void CloseWindow(bool CascadeClose = false)
    {
        // WindowClose is raised before the base class closes the window, while the window is still
        // open.
        if (WindowClose != null)
            WindowClose();
        
        base.CloseWindow(CascadeClose);
    }
    
    /// <summary>
    /// Pages are zero-based in the map's enumeration order. With 10 materials and 4 per page there
    /// are CeilToInt(2.5) = 3 pages; page 2 is Skip(8).Take(4), giving 2 items, and pages -1 or 3
    /// give an empty list.
    /// </summary>
    private List<BearWindowMaterialData> GetMaterial(int pageNum, int itemsPerpage)
    {
        DictInt_Int materialMap = _data.HutData.MiningMaterialAndTime;
        
        int actualLastPage = Mathf.CeilToInt(materialMap.Count / (float)itemsPerpage);
        bool hasNoMaterialInPage = pageNum < 0 || 
                                    pageNum >= actualLastPage;
        if (hasNoMaterialInPage)
            return new List<BearWindowMaterialData>();

        var dataContainer = materialMap.Skip(pageNum * itemsPerpage)
                                        .Take(itemsPerpage)
                                        .ToList();

        var result = new List<BearWindowMaterialData>();
        foreach (var pair in dataContainer)
        {
            var data = new BearWindowMaterialData
            {
                MaterialSid = pair.Key,
                CraftTimePerItem = pair.Value
            };
            result.Add(data);
        }
        return result;
    }

    /// <summary>
    /// Neighbouring pages are returned with the current one as [prev, curr, next]. An out-of-range
    /// neighbour is an empty list rather than null, so for page 0, data[0] is empty.
    /// </summary>
    private void OnMaterialsRequired(int pageNum, int itemsPerPage,
                                     Action<List<BearWindowMaterialData>[]> callback)
    {
        List<BearWindowMaterialData> prev   = GetMaterial(pageNum - 1, itemsPerPage);
        List<BearWindowMaterialData> curr   = GetMaterial(pageNum,     itemsPerPage);
        List<BearWindowMaterialData> next   = GetMaterial(pageNum + 1, itemsPerPage);

        var data = new List<BearWindowMaterialData>[3];
        data[0] = prev;
        data[1] = curr;
        data[2] = next;

        callback(data);
    }

    private void OnMaterialGridTotalPagesRequired(int itemsPerPage, Action<int> callback)
    {
        // Same page count as GetMaterial, so an empty material map reports 0 pages.
        int actualLastPage = Mathf.CeilToInt(_data.HutData.MiningMaterialAndTime.Count / (float)itemsPerPage);
        callback(actualLastPage);
    }

    private void OnPageWithMaterialRequired(int materialSid, int itemsPerContainer, Action<List<BearWindowMaterialData>[]> callback)
    {
        // IndexOf returns -1 when the sid is not in the map.
        int index = _data.HutData.MiningMaterialAndTime.Keys.ToList().IndexOf(materialSid);
        
        // This works out to floor(index / n). With n = 4: index 5 gives 1.25, ceil 2, minus 1 = 1.
        // Index 8 gives exactly 2.0, so 2 - 1 is bumped back to 2. Index -1 gives -0.25, ceil 0,
        // minus 1 = -1, and the clamp below turns that into page 0.
        int showingPage = Mathf.CeilToInt(index / (float)itemsPerContainer) - 1;
        if (index / (float)itemsPerContainer == Math.Truncate(index / (float)itemsPerContainer))
            showingPage++;
        
        if (showingPage < 0)
            showingPage = 0;
        
        OnMaterialsRequired(showingPage, itemsPerContainer, callback);
    }
    
    #region Bears

    private void OnBearStatusChange(BearStatusData bearStatus)
    {
        // Statuses for bears outside this hut are ignored.
        if (!_hut.BearsIds.Contains(bearStatus.BearId))
            return;
        
        // The indexer adds the entry if it is missing, so a newly unlocked bear becomes findable
        // here.
        _bearReplaceIdAndStatusData[bearStatus.BearId] = bearStatus;
        GameDataModel.BearData bearData = _data.HutData.Bears[bearStatus.OrderInHut];
        view.UpdateBearItem(bearStatus, bearData);
        // The stock is re-read on every status change of a bear in this hut.
        view.JamCount = Stock.instance.GetMaterialCount(5);
    }

    private void OnBearDie(int bearReplaceId)
    {
        // Deaths of bears not in this window are ignored.
        if (!_bearReplaceIdAndStatusData.ContainsKey(bearReplaceId))
            return;
        
        var orderInHut = _bearReplaceIdAndStatusData[bearReplaceId].OrderInHut;
        _bearReplaceIdAndStatusData.Remove(bearReplaceId);
        var bearData = _data.HutData.Bears[orderInHut];
        // Only the bear's static data is passed after removal, so the item is redrawn without a
        // status.
        view.UpdateBearItem(bearData, orderInHut);
    }

    #endregion
    
    #region UserControl

    private void OnSlotUnlocked(int slotId, int orderInHut)
    {
        var slotData = _data.HutData.Bears[orderInHut].ActionSlots[slotId];
        // When short of material 3, the purchase window opens and nothing is charged or raised.
        if (slotData.UnlockPrice > Stock.instance.GetMaterialCount(3))
        {
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.OverOtherWindows);
            return;
        }
        
        Stock.instance.Take(3, slotData.UnlockPrice);
        // First throws if no stored status has this order in hut, e.g. after the bear died.
        int bearReplaceId = _bearReplaceIdAndStatusData.Values.First(sd => sd.OrderInHut == orderInHut).BearId;
        SlotUnlocked?.Invoke(bearReplaceId, slotId);
    }

    private void OnSlotCollected(int slotId, int orderInHut)
    {
        BearStatusData bearStatus = _bearReplaceIdAndStatusData.Values.First(sd => sd.OrderInHut == orderInHut);
        BearMiningSlot slot = bearStatus.MiningSlots.First(s => s.Id == slotId);
        // The slot's material goes into stock here, before SlotCollected is raised; the same count
        // is reported to the leaderboard.
        Stock.instance.Add(slot.MaterialSid, slot.MaterialCount);
        GameServicesManager.instance.ReportLeaderboardScore(LeaderboardType.HutMaterial, slot.MaterialCount);
        TurnOffSlotHighlight?.Invoke(orderInHut, slotId);
        SlotCollected?.Invoke(bearStatus.BearId, slot.Id);
    }

    private void OnSlotCancelled(int slotId, int orderInHut)
    {
        BearStatusData bearStatus = _bearReplaceIdAndStatusData.Values.First(sd => sd.OrderInHut == orderInHut);
        // Cancelling only translates order in hut into BearId; no stock changes here.
        SlotCancelled?.Invoke(bearStatus.BearId, slotId);
    }

    private void OnBearUnlocked(int orderInHut)
    {
        // Bear unlocks cost material 3, like slot unlocks.
        int slotPrice = _data.HutData.Bears[orderInHut].UnlockPrice;
        if (slotPrice > Stock.instance.GetMaterialCount(3))
        {
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.OverOtherWindows);
            return;
        }
        
        Stock.instance.Take(3, slotPrice);
        // No controller event is raised; the hut adds the bear itself.
        _hut.AddBear(orderInHut);
    }
    
    private void OnBearFeed(int orderInHut)
    {
        // Feeding needs at least FeedCostInJam of material 5. When short, the materials panel
        // closes before the purchase window opens.
        if (FeedCostInJam > Stock.instance.GetMaterialCount(5))
        {
            view.CloseMaterialPanel();
            WindowManager.instance.helper.OpenPurchaseWindow(5, WindowPriority.OverOtherWindows);
            return;
        }
        
        var bearReplaceId = _bearReplaceIdAndStatusData.Values.First(sd => sd.OrderInHut == orderInHut).BearId;
        view.PlayFeedEffect(orderInHut);
        view.IsAllBtnGlowsEnable = false;
        // Stock is not taken here; the cost is only passed on as achievement progress after
        // BearFeed.
        BearFeed?.Invoke(bearReplaceId);
        GameServicesManager.instance.ReportAchievementProgress(AchievementType.HutFood, FeedCostInJam);
    }
    
    private void OnSlotFilled(int slotId, int orderInHut, int materialSid, int materialCount)
    {
        BearStatusData bearStatus = _bearReplaceIdAndStatusData.Values.First(sd => sd.OrderInHut == orderInHut);
        BearMiningSlot slot = bearStatus.MiningSlots.First(s => s.Id == slotId);
        // Only a bear with DieTime 0 (a simple bear, the only kind that eats) is reported hungry
        // when a slot costs more than its current food; a donate bear always fills the slot.
        if (slot.UsePrice > bearStatus.CurrentFood && bearStatus.DieTime == 0)
        {
            CustomLogger.DebugLogger.Log(null, "Not enouht jam in this bear", CustomLogger.LogColor.red);
            BearHungry?.Invoke(orderInHut, slotId);
        }
        else
            SlotFilled?.Invoke(bearStatus.BearId, slot.Id, materialSid, materialCount);
        
        // The panel closes whether the slot was filled or the bear was reported hungry.
        view.CloseMaterialPanel();
    }

#endregion
}

/// <summary>
/// Carried in contentParams["windowData"]. BearsStatusData needs unique BearIds, and
/// SearchedMaterialSid 0 means no search.
/// </summary>
public class BearWindowData
{
    public GameDataModel.HutData HutData { get; set; }
    public List<BearStatusData> BearsStatusData { get; set; }
    public int SearchedMaterialSid { get; set; }
}
