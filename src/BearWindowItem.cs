/*
 * Shows one bear's card: Awake creates four slot controllers under the grid, and Initialize stores
 * the bear's static data and optional status, then sets visuals in a fixed order. Later steps
 * overwrite earlier ones for the feed button. A null status means a locked bear: the locked panel
 * shows and slots and food labels are skipped. The Feed and Unlock buttons raise events with
 * OrderInHut. A hungry report from the observer shakes the feed button and tints the cloud, but
 * only on the card with the matching order in hut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bears;
using UnityEngine;
using Random = UnityEngine.Random;

public class BearWindowItem : MonoBehaviour
{
    public event Action<int> BearFeed;
    public event Action<int> BearUnlock;

    [SerializeField]
    private BearWindowObserver _bearWindowObserver;

    [SerializeField] 
    private GameObject flyingFood;

    [Header("Icons")] 
    [SerializeField]
    private GameObject simpleBearIco;
    [SerializeField]
    private GameObject donateBearIco;

    [Header("Backgrounds")]
    [SerializeField] 
    private GameObject simpleBackgound;
    [SerializeField] 
    private GameObject donateBackground;
    [SerializeField] 
    private GameObject paws;
    
    [Header("Cloud")]
    [SerializeField]
    private UILabel leftTime;
    [SerializeField] 
    private UILabel foodCount;
    [SerializeField] 
    private GameObject spoonAndFoodCount;
    [SerializeField] 
    private GameObject cloud;

    [Header("Feed btn")]
    [SerializeField]
    private GameObject feedBtn;
    [SerializeField]
    private UILabel feedBtnLabel;
    [SerializeField]
    private GameObject feedBtnGlow;

    [Header("Locked state")]
    [SerializeField]
    private GameObject lockedState;
    [SerializeField]
    private UILabel requiredToUnlockLvl;
    [SerializeField]
    private UILabel openLabel;
    [SerializeField]
    private UILabel unlockPrice;
    [SerializeField] 
    private UILabel callDonateBearLabel;

    [Header("Slots")]
    [SerializeField]
    private GameObject _bearSlotItemPrefab;
    /// <summary>
    /// Filled in Awake with the created slot controllers.
    /// </summary>
    [SerializeField, ReadOnlyInInspector]
    private List<BearWindowSlotStatesController> slots;
    [SerializeField]
    private UIGrid slotsGrid;

    [SerializeField] private MaterialsPanelPositionComponent _materialPanelPositionComponent;

    private GameDataModel.BearData _bearData;
    private BearStatusData _bearStatus;
    /// <summary>
    /// Number of slot controllers Awake creates. InitializeSlots needs at least slots.Count sorted
    /// mining slots.
    /// </summary>
    private const int bearSlotItemsCount = 4;
    private BearWindowMaterialsPanel _materialsPanel;
    public int OrderInHut { get; private set; }

    void Awake()
    {
        for(int i = 0; i < bearSlotItemsCount; i++)
        {
            // NGUITools.AddChild parents a prefab instance under the grid; Reposition then lays
            // the new children out.
            GameObject go = NGUITools.AddChild(slotsGrid.gameObject, _bearSlotItemPrefab);
            BearWindowSlotStatesController controller = go.GetComponent(typeof(BearWindowSlotStatesController)) as BearWindowSlotStatesController;
            slots.Add(controller);
        }
        slotsGrid.Reposition();
    }

    #region Lifecycle

    void OnEnable()
    {
        _bearWindowObserver.SubscribeBearItem(this);
        _bearWindowObserver.BearHunrgy += OnBearHungry;
    }

    void OnDisable()
    {
        // Glow is turned off on disable, so a card re-enabled later starts without it.
        IsFeedBtnGlowEnable = false;
        _bearWindowObserver.UnsubscribeBearItem(this);
        _bearWindowObserver.BearHunrgy -= OnBearHungry;
    }

    #endregion
    
    /// <summary>
    /// Order matters: SimpleOrDonate shows the feed button for non-donate bears, CheckLockedState
    /// then shows it only with a status, and SetDataIfHasBearStatus finally shows it only when
    /// CurrentFood &lt; MaxFood. So for a bear with a status, the food check decides.
    /// </summary>
    public void Initialize(GameDataModel.BearData bearData, BearStatusData bearStatus, int orderInHut, BearWindowMaterialsPanel materialsPanel)
    {
        _materialsPanel = materialsPanel;
        
        _bearData = bearData;
        _bearStatus = bearStatus;
        OrderInHut = orderInHut;
        
        feedBtnLabel.text = Lang.localeDictionary["flash:1517407309679"];
        callDonateBearLabel.text = Lang.localeDictionary["flash:1517407446597"];

        if (_materialPanelPositionComponent == null)
        {
            CustomLogger.DebugLogger.Log(this, "MaterialPanelPositionComponent is null!", CustomLogger.LogColor.gray);
        }
        SimpleOrDonate();
        CheckLockedState();
        InitializeSlots();
        SetDataIfHasBearStatus();
    }

    public void UpdateInProgressSlots()
    {
        // A locked bear never had its slots initialized, so there is nothing to update.
        if (_bearStatus == null)
            return;

        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].UpdateItem();
        }
    }

    public void PlayFeedEffect(Vector3 effectStartPosition)
    {
        StartCoroutine(FeedEffectCoro(effectStartPosition));
    }

    private IEnumerator FeedEffectCoro(Vector3 effectStartPosition)
    {
        // Spawns five food objects 0.05 seconds apart, each flying along three points to the
        // simple bear icon.
        for (var i = 0; i < 5; i++)
        {
            GameObject go = Instantiate(flyingFood, effectStartPosition, Quaternion.identity);
            MiracleMove moveComponent = go.GetComponent<MiracleMove>();
            int side = 1;
            // The integer Random.Range(0, 2) returns 0 or 1, so the arc bends up or down with
            // equal odds.
            if (Random.Range(0, 2) % 2 == 0)
            {
                side *= -1;
            }
            moveComponent.path = new []
            { 
                effectStartPosition,
                (Vector3.Lerp(effectStartPosition, simpleBearIco.transform.position, Random.Range(0.4f,0.6f))  + new Vector3(0, Random.Range(0f,0.6f)*side,0)),
                simpleBearIco.transform.position
            };
            moveComponent.StartMove();
            
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Write-only: it only toggles the glow object.
    /// </summary>
    public bool IsFeedBtnGlowEnable
    {
        set { NGUITools.SetActive(feedBtnGlow, value); }
    }

    #region Set items data

    private void SetDataIfHasBearStatus()
    {
        if (_bearStatus == null)
            return;

        // Shows current/max food, e.g. "3/5".
        foodCount.text = string.Format("{0}/{1}", _bearStatus.CurrentFood,
                                                  _bearStatus.MaxFood);
        NGUITools.SetActive(feedBtn, _bearStatus.CurrentFood < _bearStatus.MaxFood);
        
        // DieTime minus the current time. For a simple bear the DieTime is 0, but its leftTime
        // label is hidden by SimpleOrDonate.
        int lifeTime = _bearStatus.DieTime - UnixTime.instance.GetNowTime();
        leftTime.text = TimeConverter.timeToDaysWithHours(lifeTime);
    }

    private void SimpleOrDonate()
    {
        // Each visual pair is switched on the IsDonate flag: simple visuals when false, donate
        // visuals when true.
        NGUITools.SetActive(simpleBearIco, !_bearData.IsDonate);
        NGUITools.SetActive(donateBearIco, _bearData.IsDonate);
        
        NGUITools.SetActive(simpleBackgound, !_bearData.IsDonate);
        NGUITools.SetActive(donateBackground, _bearData.IsDonate);
        
        NGUITools.SetActive(feedBtn, !_bearData.IsDonate);
        
        NGUITools.SetActive(requiredToUnlockLvl.gameObject, !_bearData.IsDonate);
        NGUITools.SetActive(callDonateBearLabel.gameObject, _bearData.IsDonate);
        
        NGUITools.SetActive(leftTime.gameObject, _bearData.IsDonate);
        NGUITools.SetActive(spoonAndFoodCount, !_bearData.IsDonate);
    }

    private void CheckLockedState()
    {
        // The localized text's "%d" is replaced by the bear's required level.
        string reqStatus = Lang.localeDictionary["flash:1382952380085"].Replace("%d", _bearData.RequiredLevel.ToString());
        requiredToUnlockLvl.text = reqStatus;
        openLabel.text = Lang.localeDictionary["flash:1382952379890"];
        unlockPrice.text = _bearData.UnlockPrice.ToString();

        // Having a status is what marks the bear as unlocked on this card.
        bool hasStatus = _bearStatus != null;
        
        NGUITools.SetActive(slotsGrid.gameObject, hasStatus);
        NGUITools.SetActive(paws, !hasStatus);
        NGUITools.SetActive(lockedState, !hasStatus);
        NGUITools.SetActive(cloud, hasStatus);
        NGUITools.SetActive(feedBtn, hasStatus);
        
    }

    private void InitializeSlots()
    {
        // Locked bears have no mining slots to show.
        if (_bearStatus == null)
        {
            return;
        }
        
        // Slots are laid out as Product, then InQueue and Harvest by AppointmentTime, then Free,
        // then Locked by cheapest unlock. Slots of any other type are left out of the sorted list.
        var unlockedSlots  = _bearStatus.MiningSlots.Where(s => s.SlotType == BearMiningSlotType.Product);
        var inQueueSlots   = _bearStatus.MiningSlots.Where(s => s.SlotType == BearMiningSlotType.InQueue)
                                                    .OrderBy(s => s.AppointmentTime); 
        var inProgressSlots = _bearStatus.MiningSlots.Where(s => s.SlotType == BearMiningSlotType.Harvest)
                                                    .OrderBy(s => s.AppointmentTime);
        var freeSlots      = _bearStatus.MiningSlots.Where(s => s.SlotType == BearMiningSlotType.Free);
        var lockedSlots    = _bearStatus.MiningSlots.Where(s => s.SlotType == BearMiningSlotType.Locked)
                                                    .OrderBy(s => s.UnlockPrice);
        
        var sortedSlots = new List<BearMiningSlot>();
        sortedSlots.AddRange(unlockedSlots);
        sortedSlots.AddRange(inQueueSlots);
        sortedSlots.AddRange(inProgressSlots);
        sortedSlots.AddRange(freeSlots);
        sortedSlots.AddRange(lockedSlots);
        
        // Controller i gets sorted slot i, so sortedSlots must have at least slots.Count entries
        // or the index throws.
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].Initialize(new BearMaterialsPanelInfo(_materialsPanel, _materialPanelPositionComponent),
                sortedSlots[i], _bearStatus.OrderInHut);
        }
    }

    #endregion

    private void OnBearHungry(int orderInHut, int slotId)
    {
        // The observer reports hunger for any bear, so each card checks the order in hut; locked
        // cards with no status never react.
        bool isBelongToThisBear = _bearStatus != null && _bearStatus.OrderInHut == orderInHut; 
        if (isBelongToThisBear)
        {
            iTween.PunchScale(feedBtn, iTween.Hash("y", -0.2f,
                                                   "time", 1f,
                                                   "easetype", iTween.EaseType.easeOutElastic));
            TweenColor colorTweener = cloud.GetComponent<TweenColor>();
            colorTweener.enabled = true;
            // The finish handler clears this list before playing in reverse. Without that,
            // finishing the reverse would call it again and the colour would keep bouncing.
            colorTweener.onFinished.Add(new EventDelegate(OnTweenColorFinished));
            colorTweener.PlayForward();
        }
    }

    private void OnTweenColorFinished()
    {
        TweenColor colorTweener = cloud.GetComponent<TweenColor>();
        colorTweener.onFinished.Clear();
        colorTweener.PlayReverse();
    }

    #region UI

    public void Unlock()
    {
        // Without a subscriber the locked panel stays visible and nothing happens.
        if (BearUnlock != null)
        {
            NGUITools.SetActive(lockedState, false);
            BearUnlock(OrderInHut);
        }
    }

    public void Feed()
    {
        // Raises BearFeed with this card's order in hut; does nothing when no handler is attached.
        if(BearFeed != null)
            BearFeed(OrderInHut);
    }
    #endregion
}
