/*
 * Drives the top status panel: coins, gems, experience, energy, jam energy, the level, localized
 * button captions and the stock and collection badges. Start runs InitRefresh first because it
 * fetches the StockNewItemsService that SetupStartSettings then subscribes to. Refresh runs on
 * every Stock update and compares each count with its cached "Old" value. It animates only the
 * counters that changed, with at most one animation per counter kept in gams_cor. FillPositions
 * records the anchors' world and screen positions after a delay, for use by GetPosition and
 * GetPixelPosition.
 */
using GameDataModel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ApplicationConsts;

/// <summary>
/// Основной скрипт верхней панели.
/// </summary>
public class TopPanel : MonoBehaviour, UserInterfacePanel
{
    /// <summary>
    /// Set lazily by GetInstance from the scene.
    /// </summary>
    private static TopPanel _instance;

    [SerializeField]
    SalesPresenter salesPresenter;

    [SerializeField]
    FriendsPresenterNew friendsPresenter;

    [SerializeField]
    private GameObject coinsAnchor;

    [SerializeField]
    private GameObject gemsAnchor;

    [SerializeField]
    private GameObject expAnchor;

    [SerializeField]
    private GameObject energyAnchor;

    [SerializeField]
    private GameObject stockAnchor;

    [SerializeField]
    private GameObject collectionsAnchor;

    [SerializeField]
    private GameObject retentionAnchor;

    [SerializeField]
    private GameObject friendPanel;

    [SerializeField]
    private GameObject stopWorkButton;

    [SerializeField]
    private PurchaseTip purchaseTip;

    [SerializeField]
    private UISprite expProgressBar;

    [SerializeField]
    private UISprite energyProgressBar;

    [SerializeField]
    private UILabel stopButtonLabel;

    [SerializeField]
    private UILabel friendsLabel;
    
    [SerializeField]
    private UILabel collectionsLabel;
    
    [SerializeField]
    private UILabel mapLabel;
    
    [SerializeField]
    private UILabel stockLabel;
    
    [SerializeField]
    private UILabel shopLabel;

    /// <summary>
    /// Кол-во коллекций.
    /// </summary>
    [SerializeField]
    private UILabel collectionsCounterLabel;

    [SerializeField]
    private UILabel stockCountLabel;

    /// <summary>
    /// Текст с значением опыта.
    /// </summary>
    [SerializeField]
    private UILabel expLabel;

    /// <summary>
    /// Текст с значением энергии.
    /// </summary>
    [SerializeField]
    private UILabel energyLabel;

    [SerializeField]
    private UILabel coinsLabel;

    /// <summary>
    /// Текст с значеним кредитов.
    /// </summary>
    [SerializeField]
    private UILabel gemsLabel;

    /// <summary>
    /// Текст с значеним джема.
    /// </summary>
    [SerializeField]
    private UILabel jamLabel;

    [SerializeField]
    private UIAdvancedButton jamDragButton;

    /// <summary>
    /// Текст с значением уровня игрока.
    /// </summary>
    [SerializeField]
    private UILabel userLevel;
    
    [SerializeField]
    private GameObject[] bottomGroupObjects;
    
    private Vector3 coinsPos;
    
    private Vector3 gemsPos;
    
    private Vector3 expPos;
    
    private Vector3 energyPos;
    
    private Vector3 stockPos;
    
    private Vector3 collectionsPos;
    
    private Vector3 retentionPos;

    private Vector3 coinsPixelPos;
    
    private Vector3 gemsPixelPos;
    
    private Vector3 expPixelPos;
    
    private Vector3 energyPixelPos;
    
    private Vector3 retentionPixelPos;
    
    private Vector3 stockPixelPos;
    
    private Vector3 collectionsPixelPos;
    
    /// <summary>
    /// These fields cache the last values shown, and Refresh uses them to compute deltas and
    /// animation start points.
    /// </summary>
    private int gemsOld;
    
    private int coinsOld;
    
    private int expOld;
    
    private int expLimitOld;
    
    private int energyOld;
    
    private int energyLimitOld;

    private int jamEnergyOld;

    private Tip arrowTip;

    private bool panelOpened;

    private StockNewItemsService _stockNewItemsService;

    /// <summary>
    /// The highest achievement count seen so far, used by CheckIfThisIsNewAchieve.
    /// </summary>
    private int tempAchCount;

    private Camera uiCamera;
    
    public static UserInterfacePanel GetInstance()
    {
        if (_instance == null)
            _instance = FindObjectOfType<TopPanel>();

        return _instance;
    }
    
    /// <summary>
    /// Order matters here. If SetupStartSettings ran before InitRefresh, _stockNewItemsService
    /// would still be unset.
    /// </summary>
    public void Start()
    {
        uiCamera = UICamera.mainCamera;
        
        InitRefresh();
        SetupStartSettings();
        StartCoroutine(FillPositions());

        // This subscribes to a static event, so OnDestroy has to unsubscribe.
        Stock.OnStockUpdate += Refresh;

        jamDragButton.OnTouchOver += OnJamTouchOver;

        WindowManager.instance.AddWindowToQueue(WindowUtility.touchBlockerWindow, WindowPriority.OverOtherWindows, null);
    }

    void OnJamTouchOver()
    {
        StockConstantSid sid = StockConstantSid.JAM_ENERGY;
        if(sid != StockConstantSid.JAM_ENERGY) return;

        HandSimple.instance.CreateHand(HandSimple.HandStates.Feed, (int)sid);
    }
    
    void SetupStartSettings()
    {
	    friendsLabel.text = Lang.localeDictionary["flash:1479833898741"];
        
	    collectionsLabel.text = Lang.localeDictionary["flash:1382952379800"];
        mapLabel.text = Lang.localeDictionary["flash:1396961967928"];
        stopButtonLabel.text = Lang.localeDictionary["flash:1396963190624"];
        stockLabel.text = Lang.localeDictionary["flash:1382952379767"];

        shopLabel.text = Lang.localeDictionary["flash:1382952379765"];

        _stockNewItemsService.StockNewItemsCountUpdate += UpdateNewStockItemsCount;
        _stockNewItemsService.ReadNewStockItems();
    }

    /// <summary>
    /// Returns true only when count grows past the last call. For example, a stored 3 and count 5
    /// gives true, and then 5 again gives false.
    /// </summary>
    bool CheckIfThisIsNewAchieve(int count)
    {
        bool status = tempAchCount < count;
        tempAchCount = count;
        return status;
    }

    /// <summary>
    /// The badge's parent is hidden when there are no new items. The text is still written.
    /// </summary>
    void UpdateNewStockItemsCount(int newItemsCount)
    {
        NGUITools.SetActive(stockCountLabel.gameObject.transform.parent.gameObject, newItemsCount > 0);
        stockCountLabel.text = newItemsCount.ToString();
    }

    /// <summary>
    /// Hides the badge and clears both its text and the service's record of new items.
    /// </summary>
    public void RemoveStockBuildingsCounter()
    {
        NGUITools.SetActive(stockCountLabel.gameObject.transform.parent.gameObject, false);
        stockCountLabel.text = string.Empty;
        _stockNewItemsService.ClearNewStockItems();
    }

    /// <summary>
    /// Задает начальные значения панели.
    /// </summary>
    public void InitRefresh()
    {
	    coinsOld = Stock.instance.GetMaterialCount(UniqueId.Coins);
	    coinsLabel.text = Stock.instance.GetMaterialCount(UniqueId.Coins).ToString();
	    expOld = Stock.instance.GetMaterialCount(UniqueId.Exp);
	    expLabel.text = Stock.instance.GetMaterialCount(UniqueId.Exp) + "/" + UserManager.instance.needExp;
	    energyOld = Stock.instance.GetMaterialCount(UniqueId.Energy);
	    energyLabel.text = Stock.instance.GetMaterialCount(UniqueId.Energy) + "/" + Stock.instance.energyLimit;
	    gemsOld = Stock.instance.GetMaterialCount(UniqueId.Cash);
	    gemsLabel.text = Stock.instance.GetMaterialCount(UniqueId.Cash).ToString();
	    jamEnergyOld = Stock.instance.GetMaterialCount(UniqueId.JamEnergy);
	    jamLabel.text = Stock.instance.GetMaterialCount(UniqueId.JamEnergy).ToString();
	    userLevel.text = UserManager.instance.userLevel.ToString();
	    
	    _stockNewItemsService = StockNewItemsService.Instance;

	    // The bar fills within the current level's range. For example, prevNeedExp 100, needExp
	    // 300 and exp 250 give 150/200 = 0.75.
	    expProgressBar.fillAmount = (float)(Stock.instance.GetMaterialCount(UniqueId.Exp) - UserManager.instance.prevNeedExp) / (UserManager.instance.needExp - UserManager.instance.prevNeedExp);
	    // Energy fills against its limit. For example, 30 of 60 gives 0.5.
	    energyProgressBar.fillAmount = (float)(Stock.instance.GetMaterialCount(UniqueId.Energy)) / Stock.instance.energyLimit;
    }

    /// <summary>
    /// Обновляет значение панели.
    /// Refresh () вызывается по определенному делегату в классе Stock
    /// при изменении кол-ва ресурса.
    /// </summary>
    public void Refresh()
    {
	    // Each counter follows the same steps. Read the new value. If it differs, start an
	    // animation from the old value, registered under a fixed id (exp 1, coins 2, gems 3,
	    // energy 4, jam 5). Then store the new value as old.
	    int num = Stock.instance.GetMaterialCount(UniqueId.Coins);
	    int num2 = num - coinsOld;
	    
		if (num2 != 0)
		{
			IEnumerator temp = RefreshIter(2, num, coinsOld, num2, 0.7f, delegate (int value)
			{
				coinsLabel.text = value.ToString();
			});
			AddGamCoroutine(2, temp);
			StartCoroutine(temp);
		}
		
		coinsOld = num;
		num = Stock.instance.GetMaterialCount(UniqueId.Exp);
		num2 = num - expOld;
		
		if (num2 != 0)
		{
			IEnumerator temp = RefreshIter(1, num, expOld, num2, 0.7f, delegate(int value)
			{
				expLabel.text = value + "/" + UserManager.instance.needExp;
				expProgressBar.fillAmount = (float)(value - UserManager.instance.prevNeedExp) / (UserManager.instance.needExp - UserManager.instance.prevNeedExp);
			});
			AddGamCoroutine(1, temp);
			StartCoroutine(temp);
		}
		
		expOld = num;
		// A change in the level's exp target, for example after a level up, redraws the exp label
		// and bar at once without animation.
		int num3 = UserManager.instance.needExp;
		num2 = num3 - expLimitOld;
		
		if (num2 != 0)
		{
			expLabel.text = expOld + "/" + UserManager.instance.needExp;
			expProgressBar.fillAmount = (float)(expOld - UserManager.instance.prevNeedExp) / (UserManager.instance.needExp - UserManager.instance.prevNeedExp);
		}
		
		expLimitOld = num3;
		num = Stock.instance.GetMaterialCount(UniqueId.Energy);
		num2 = num - energyOld;
		
		if (num2 != 0)
		{
			IEnumerator temp = RefreshIter(4, num, energyOld, num2, 0.7f, delegate(int value)
			{
				energyLabel.text = string.Concat(new object[]
				{
					value,
					"/",
					Stock.instance.energyLimit
				});
				energyProgressBar.fillAmount = (float)value / Stock.instance.energyLimit;
			});
			AddGamCoroutine(4, temp);
			StartCoroutine(temp);
		}
		
		energyOld = num;
		num3 = Stock.instance.energyLimit;
		num2 = num3 - energyLimitOld;
		
		if (num2 != 0)
		{
			energyLabel.text = energyOld + "/" + Stock.instance.energyLimit;
		}
		
		energyLimitOld = num3;
		
		// The energy label turns red at zero and is white otherwise.
		if (Stock.instance.GetMaterialCount(UniqueId.Energy) == 0)
		{
			energyLabel.color = Colors.HexToColor("EA2222FF");
		}
		else
		{
			energyLabel.color = Color.white;
		}
		
		num = Stock.instance.GetMaterialCount(UniqueId.Cash);
		num2 = num - gemsOld;
		
		if (num2 != 0)
		{
			IEnumerator temp = RefreshIter(3, num, gemsOld, num2, 0.7f, delegate(int value)
			{
				gemsLabel.text = value.ToString();
			});
			AddGamCoroutine(3, temp);
			StartCoroutine(temp);
		}
		
		gemsOld = num;
		num = Stock.instance.GetMaterialCount(UniqueId.JamEnergy);
		num2 = num - jamEnergyOld;
		
		if (num2 != 0)
		{
			IEnumerator temp = RefreshIter(5, num, jamEnergyOld, num2, 0.7f, delegate(int value)
			{
				jamLabel.text = value.ToString();
			});
			AddGamCoroutine(5, temp);
			StartCoroutine(temp);
		}
		
		jamEnergyOld = num;
		userLevel.text = UserManager.instance.userLevel.ToString();
    }

	/// <summary>
    /// Эфект свечения кнопки "домой".
    /// </summary>
    /// <param name="on"> Свечется ли кнопка. </param>
    public void HomeButtonLightning(bool on)
    {
    }

    /// <summary>
    /// Открытие/закрытие панели.
    /// </summary>
    /// <param name="isVisible">Открывать или закрывать панель.</param>
    public void Show(bool isVisible = true)
    {
        // Only the panel's alpha changes. The object stays active and keeps receiving stock
        // updates.
        var panel = GetComponent<UIPanel>();
        var val = isVisible ? 1f : 0f;
        panel.alpha = val;
    }

    public void SetActiveStopButton(bool isActive)
    {
        stopWorkButton.SetActive(isActive);
    }

    /// <summary>
    /// Get global position from indicator by sid.
    /// </summary>
    /// <returns>Position if finded.</returns>
    public Vector3 GetPosition(int sid)
    {
        // Returns Vector3.zero for every sid until FillPositions has run. Sids other than the four
        // listed go to the collections anchor if they are collection materials, and to the stock
        // anchor otherwise.
        switch (sid)
        {
            case UniqueId.Coins:
                return coinsPos;

            case UniqueId.Exp:
                return expPos;

            case UniqueId.Cash:
                return gemsPos;

            case UniqueId.Energy:
                return energyPos;

            default:
                return IsCollection(sid) ? collectionsPos : stockPos;
        }
    }

    /// <summary>
    /// Get local position from indicator by sid.
    /// </summary>
    /// <returns>Position if finded.</returns>
    public Vector3 GetPixelPosition(int sid)
    {
        switch (sid)
        {
            case UniqueId.Coins:
                return coinsPixelPos;

            case UniqueId.Exp:
                return expPixelPos;

            case UniqueId.Cash:
                return gemsPixelPos;

            case UniqueId.Energy:
                return energyPixelPos;

            default:
                return IsCollection(sid) ? collectionsPixelPos : stockPixelPos;
        }
    }

    public IEnumerator FillPositions()
    {
        // The two-second wait happens before anchor positions are read. Callers that come earlier
        // get zero vectors.
        yield return new WaitForSeconds(2f);
        
        coinsPos = coinsAnchor.transform.position;
        gemsPos = gemsAnchor.transform.position;
        expPos = expAnchor.transform.position;
        energyPos = energyAnchor.transform.position;
        stockPos = stockAnchor.transform.position;
        collectionsPos = collectionsAnchor.transform.position;
        retentionPos = retentionAnchor.transform.position;

        // Screen positions come from the UI camera taken in Start.
        coinsPixelPos = uiCamera.WorldToScreenPoint(coinsAnchor.transform.position);
        gemsPixelPos = uiCamera.WorldToScreenPoint(gemsAnchor.transform.position);
        expPixelPos = uiCamera.WorldToScreenPoint(expAnchor.transform.position);
        energyPixelPos = uiCamera.WorldToScreenPoint(energyAnchor.transform.position);
        retentionPixelPos = uiCamera.WorldToScreenPoint(retentionAnchor.transform.position);
        stockPixelPos = uiCamera.WorldToScreenPoint(stockAnchor.transform.position);
        collectionsPixelPos = uiCamera.WorldToScreenPoint(collectionsAnchor.transform.position);
    }

    private void StopShine()
    {
	    HomeButtonLightning(false);
    }

    /// <summary>
    /// A sid missing from the materials model counts as not a collection.
    /// </summary>
    private static bool IsCollection(int sid)
    {
	    MaterialsDataModel materialsDataModel = GameData.GetModel<MaterialsDataModel>();
        
	    if (!materialsDataModel.Contains(sid))
            return false;
        
	    var data = materialsDataModel.GetMaterial(sid);
        return data.Collection != 0;
    }

    public void CheckCollectionsCounter(int count)
    {
        // The collections badge is hidden at zero.
        NGUITools.SetActive(collectionsCounterLabel.transform.parent.gameObject, !count.Equals(0));
        collectionsCounterLabel.text = count.ToString();
    }

    public void SetWorkersCount(string text)
    {
    }

    public GameObject[] GetBottomGroupObjectsList()
    {
        return bottomGroupObjects;
    }

    public GameObject GetTopPanelGameObject()
    {
        return gameObject;
    }

    public GameObject GetStopButton()
    {
        return stopWorkButton;
    }

    public SalesPresenter GetSalesPresenter()
    {
        return salesPresenter;
    }

    public FriendsPresenterNew GetFriendsPresenter()
    {
        return friendsPresenter;
    }

    public PurchaseTip GetPurchaseTip()
    {
        return purchaseTip;
    }

    // -------------- Аниматоры иконок -----------------
    
    // Resource - money, energy
    readonly Dictionary<int, System.Collections.IEnumerator> gams_cor = new Dictionary<int, System.Collections.IEnumerator>();

    /// <summary>
    /// Stops any running animation for the same counter before storing the new one, so that two
    /// animations never write the same label.
    /// </summary>
    void AddGamCoroutine(int id, IEnumerator cor)
    {
        if (gams_cor.ContainsKey(id))
        {
            IEnumerator old_cor = gams_cor[id];
            StopCoroutine(old_cor);
            gams_cor.Remove(id);
            gams_cor.Add(id, cor);
        }
        else
        gams_cor.Add(id, cor);
    }
    
    /// <summary>
    /// Animates a label from start_value toward fin_value in steps every 0.05 seconds over the
    /// given time, then sets the exact final value.
    /// </summary>
    IEnumerator RefreshIter(int id, int fin_value, int start_value, int delta, float time, System.Action<int> action)
    {
        // The first frame is skipped, so the caller can register the enumerator in gams_cor before
        // any step runs.
        yield return null;

        int value = start_value;
        int inc = delta;

        // The per-step increment is delta divided by the step count, using integer division. With
        // 14 steps, a delta of 5 gives 0, so the loop is skipped and the label jumps straight to
        // the end. A delta of 145 gives 10 per step.
        int temp = (int)(time / 0.05f);
		
        if(temp > 0)
			inc = inc / temp;

        float t = 0;
		
        if(Mathf.Abs(inc) > 0) 
        {
            while(t < time)
            {
                value += inc;
                action(((int)Mathf.Floor(value)));

                yield return new WaitForSeconds(0.05f);
                t += 0.05f;
            }	
        }
		
        // Because the increment is truncated, the stepped value can miss the target. This last
        // call sets the exact total.
        action(fin_value);
		
        // A finished animation removes its own entry. A replaced one was stopped before it got
        // here.
        if(gams_cor.ContainsKey(id))
            gams_cor.Remove(id);
    }

    /// <summary>
    /// Unsubscribes from the stock, new-items and jam-button events that were added in Start.
    /// </summary>
    private void OnDestroy()
    {
        _stockNewItemsService.StockNewItemsCountUpdate -= UpdateNewStockItemsCount;
        Stock.OnStockUpdate -= Refresh;
        jamDragButton.OnTouchOver -= OnJamTouchOver;
    }
}
