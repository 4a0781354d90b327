/*
 * Keeps the treasure-island header counters for coins, exp, energy and gems in step with the
 * stock, counting each change up or down instead of jumping. Start first runs InitRefresh, which
 * draws the labels and seeds the cached old values. It then subscribes Refresh to
 * Stock.OnStockUpdate, so every later stock change is diffed against those caches. Each changed
 * counter gets a RefreshIter coroutine, registered per resource sid through addGamCoroutine so
 * only one runs at a time. FillPositions separately records the anchor positions used as fly-to
 * targets, and OnDestroy unsubscribes Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// Header panel for the treasure island: the same counters as the friend panel, with the island
/// stock as the fly-to target for other resources.
/// </summary>
public class TopPanelTreasure : MonoBehaviour, UserInterfacePanel
{
	private static TopPanelTreasure _instance;
	[SerializeField] private SalesPresenter salesPresenter;
	[SerializeField] private GameObject coinsAnchor;
	[SerializeField] private GameObject gemsAnchor;
	[SerializeField] private GameObject expAnchor;
	[SerializeField] private GameObject energyAnchor;
	[SerializeField] private GameObject islandStock;
	[SerializeField] private GameObject stopWorkButton;
	[SerializeField] private GameObject homeButton;
	[SerializeField] private UILabel homeButtonLabel;
	[SerializeField] private UILabel backPackLabel;
	[SerializeField] private UILabel stopButtonLabel;
	[SerializeField] private UILabel expLabel;
	[SerializeField] private UILabel energyLabel;
	[SerializeField] private UILabel coinsLabel;
	[SerializeField] private UILabel gemsLabel;
	[SerializeField] private UILabel userLevel;
	[SerializeField] private PurchaseTip purchaseTip;
	[SerializeField] private UISprite expProgressBar;
	[SerializeField] private UISprite energyProgressBar;
	[SerializeField] private GameObject[] bottomGroupObjects;

	private Vector3 coinsPos;
	private Vector3 gemsPos;
	private Vector3 expPos;
	private Vector3 energyPos;
	
	private Vector3 coinsPixelPos;
	private Vector3 gemsPixelPos;
	private Vector3 expPixelPos;
	private Vector3 energyPixelPos;
	private Vector3 islandStockPixelPos;

	/// <summary>
	/// Each cached value is the last target a counter was given, not what its label shows
	/// mid-animation. InitRefresh does not set the two limit caches, so they start at 0 and the
	/// first Refresh redraws the exp and energy labels with the current limits.
	/// </summary>
	private int gemsOld;
	private int coinsOld;
	private int expOld;
	private int expLimitOld;
	private int energyOld;
	private int energyLimitOld;

	private Tip arrowTip;
	private Camera uiCamera;

	/// <summary>
	/// Maps a resource sid to its running counter coroutine, so a newer change can stop the older
	/// one.
	/// </summary>
	private readonly Dictionary<int, IEnumerator> gams_cor = new Dictionary<int, IEnumerator>();

	/// <summary>
	/// The instance is looked up on first call and cached; it stays null if no TopPanelTreasure
	/// exists in the scene.
	/// </summary>
	public static UserInterfacePanel GetInstance()
	{
		if (_instance == null)
			_instance = FindObjectOfType<TopPanelTreasure>();
		return _instance;
	}

	protected IEnumerator Start()
	{
		// FillPositions needs this camera when it wakes after its delay.
		uiCamera = UICamera.mainCamera;
		InitRefresh();
		SetLocales();
		StartCoroutine(FillPositions());
		// This subscription comes after InitRefresh, so the first Refresh diffs against real
		// values rather than zeros.
		Stock.OnStockUpdate += Refresh;
		yield return null;
		WindowManager.instance.AddWindowToQueue(WindowUtility.touchBlockerWindow, WindowPriority.OverOtherWindows);
	}

	private void SetLocales() {

		homeButtonLabel.text = Lang.localeDictionary["flash:1382952379764"];
		stopButtonLabel.text = Lang.localeDictionary["flash:1396963190624"];
		backPackLabel.text = Lang.localeDictionary["storage:218:title"];
	}

	//выставляем статичные значения ресурсов
	public void InitRefresh() {

		coinsOld = Stock.instance.GetMaterialCount(Stock.COINS_SID);
		coinsLabel.text = Stock.instance.GetMaterialCount(Stock.COINS_SID).ToString();
		expOld = Stock.instance.GetMaterialCount(Stock.EXP_SID);
		expLabel.text = Stock.instance.GetMaterialCount(Stock.EXP_SID) + "/" + UserManager.instance.needExp;
		energyOld = Stock.instance.GetMaterialCount(Stock.ENERGY_SID);
		energyLabel.text = Stock.instance.GetMaterialCount(Stock.ENERGY_SID) + "/" + Stock.instance.energyLimit;
		gemsOld = Stock.instance.GetMaterialCount(Stock.FANTASY_SID);
		gemsLabel.text = Stock.instance.GetMaterialCount(Stock.FANTASY_SID).ToString();
		userLevel.text = UserManager.instance.userLevel.ToString();
		// Example: exp 260, prevNeedExp 200, needExp 400 gives 60 / 200 = 0.3.
		expProgressBar.fillAmount = (float) (Stock.instance.GetMaterialCount(Stock.EXP_SID) - UserManager.instance.prevNeedExp)/(UserManager.instance.needExp - UserManager.instance.prevNeedExp);
		// The float cast makes this a real division, so energy 30 of limit 60 gives 0.5 rather
		// than 0.
		energyProgressBar.fillAmount = (float) Stock.instance.GetMaterialCount(Stock.ENERGY_SID)/Stock.instance.energyLimit;
	}

	/// <summary>
	/// Example: coins counting from 0 to 100 are stopped halfway by a change to 150. The new run
	/// starts from the cached 100, so the label jumps from about 50 to 100 and then counts on.
	/// </summary>
	private void addGamCoroutine(int id, IEnumerator coroutine)
	{
		if (gams_cor.ContainsKey(id))
		{
			IEnumerator corTemp = gams_cor[id];
			StopCoroutine(corTemp);
			gams_cor.Remove(id);
			gams_cor.Add(id, coroutine);
		}
		else
		{
			gams_cor.Add(id, coroutine);
		}
	}

	/// <summary>
	/// Same stepping as the friend panel: 0.05 s steps over time seconds, and a step that rounds to
	/// 0 makes it jump straight to fin_value.
	/// </summary>
	private IEnumerator RefreshIter(int id, int fin_value, int start_value, int delta, float time, Action<int> action)
	{
		yield return null;
		int value = start_value;
		int inc = delta;
		// Example: time 2 gives 40 steps, and delta 100 gives inc 2 by integer division. The loop
		// reaches start + 80, and the last invoke supplies the remaining 20. A negative delta
		// keeps its sign and counts down.
		int temp = (int)(time / 0.05f);
		if (temp > 0) inc /= temp;
		float t = 0;
		if (Mathf.Abs(inc) > 0) {
			while (t < time)
			{
				value += inc;
				action.Invoke((int)Mathf.Floor(value));
				yield return new WaitForSeconds(0.05f);
				t += 0.05f;
			}
		}
		// This final call fixes any remainder left by the truncated step.
		action.Invoke(fin_value);
		// A run stopped by addGamCoroutine never gets here, so the entry removed is always this
		// run's own.
		if (gams_cor.ContainsKey(id))
		{
		 gams_cor.Remove(id);   
		}
	}
	
	//Получение координат
	public IEnumerator FillPositions()
	{
		// The positions stay zero vectors for the first 2 seconds.
		yield return new WaitForSeconds(2);
		// These are read once; anchors that move later are not tracked.
		coinsPos = coinsAnchor.transform.position;
		gemsPos = gemsAnchor.transform.position;
		expPos = expAnchor.transform.position;
		energyPos = energyAnchor.transform.position;
		
		coinsPixelPos = uiCamera.WorldToScreenPoint(coinsAnchor.transform.position);
		gemsPixelPos = uiCamera.WorldToScreenPoint(gemsAnchor.transform.position);
		expPixelPos = uiCamera.WorldToScreenPoint(expAnchor.transform.position);
		energyPixelPos = uiCamera.WorldToScreenPoint(energyAnchor.transform.position);
		// Only the screen position of the island stock is cached; GetPosition reads its world
		// position live.
		islandStockPixelPos = uiCamera.WorldToScreenPoint(islandStock.transform.position);
	}

	private void StopShine()
	{
		HomeButtonLightning(false);
	}

	public GameObject[] GetBottomGroupObjectsList()
	{
		return this.bottomGroupObjects;
	}

	/// <summary>
	/// Each counter animates from its cached old value and the cache is updated at once, so
	/// overlapping updates start the next animation from the newest value.
	/// </summary>
	public void Refresh()
	{
		int res = Stock.instance.GetMaterialCount(Stock.COINS_SID);
		int value = res - coinsOld;
        
		if (value != 0)
		{
			// Every counter animates over 2 seconds, however large the change.
			var cor1 = RefreshIter(Stock.COINS_SID, res, coinsOld, value, 2, delegate(int current) { coinsLabel.text = current.ToString (); });
			addGamCoroutine(Stock.COINS_SID, cor1);
			StartCoroutine(cor1);
		}
		// The cache moves to the new value whether or not an animation was started.
		coinsOld = res;

		res = Stock.instance.GetMaterialCount(Stock.EXP_SID);
		value = res - expOld;
		
		if (value != 0) {

			// The closure reads needExp at every step, so a level-up during the animation changes
			// the label and bar from that step on.
			IEnumerator operation = RefreshIter(Stock.EXP_SID, res, expOld, value, 2, delegate(int current) {
				expLabel.text = current + "/" + UserManager.instance.needExp;
				expProgressBar.fillAmount = (float) (current - UserManager.instance.prevNeedExp)/(UserManager.instance.needExp - UserManager.instance.prevNeedExp);
			});
			addGamCoroutine(Stock.EXP_SID, operation);
			StartCoroutine(operation);
		}
		expOld = res;
		
		// needExp changing on level-up redraws the exp label and bar directly.
		value = UserManager.instance.needExp - expLimitOld;
		if (value != 0) {

			expLabel.text = expOld + "/" + UserManager.instance.needExp;
			expProgressBar.fillAmount = (float) (expOld - UserManager.instance.prevNeedExp)/(UserManager.instance.needExp- UserManager.instance.prevNeedExp);
		}
		expLimitOld = UserManager.instance.needExp;

		res = Stock.instance.GetMaterialCount(Stock.ENERGY_SID);
		value = res - energyOld;
        
		if (value != 0)
		{
			var cor4 = RefreshIter(Stock.ENERGY_SID, res, energyOld, value, 2, delegate(int current) {
				energyLabel.text = current + "/" + Stock.instance.energyLimit;
				energyProgressBar.fillAmount = (float) current/Stock.instance.energyLimit;
			});
			addGamCoroutine(Stock.ENERGY_SID, cor4);
			StartCoroutine(cor4);
		}
		energyOld = res;
		
		value = Stock.instance.energyLimit - energyLimitOld;
		if (value != 0) {

			// energyOld is already the new target here, so this text may briefly skip ahead of a
			// running count until its next step redraws it.
			energyLabel.text = energyOld + "/" + Stock.instance.energyLimit;
		}
		energyLimitOld = Stock.instance.energyLimit;

		res = Stock.instance.GetMaterialCount(Stock.FANTASY_SID);
		value = res - gemsOld;

		if (value != 0) {
			var cor3 = RefreshIter(Stock.FANTASY_SID, res, gemsOld, value, 2, delegate(int current) {
				gemsLabel.text = current.ToString();
			});
			addGamCoroutine(Stock.FANTASY_SID, cor3);
			StartCoroutine(cor3);
		}
		gemsOld = res;

		// The level label is redrawn on every stock update, changed or not.
		userLevel.text = UserManager.instance.userLevel.ToString();
	}

	//Подсветка кнопки домой
	public void HomeButtonLightning(bool isLightOn)
	{
		if (isLightOn) {

			// Each call schedules its own StopShine, so two calls a second apart remove the arrow
			// after 4 seconds and then call StopShine again.
			Invoke("StopShine", 4);
			if (homeButton.GetComponentInChildren<ArrowUITip>() != null) Destroy(homeButton.GetComponentInChildren<ArrowUITip>().gameObject);
			arrowTip = Tip.PutTipUI(homeButton, QuestTipsControllerManager.instance.ArrowUIPrefab,
				"parSize", new Vector2(200, 100), "dir", ArrowUITip.Direction.Top);
		}
		else {
			// Destroys the tip from the most recent call that turned the light on.
			if (arrowTip.gameObject != null) Destroy(arrowTip.gameObject);
		}
	}

	//Скрытие панели
	public void Show(bool isVisible = true)
    {
        var uiPanel = GetComponent<UIPanel>();
        // Alpha only hides the panel; the object stays active, so Refresh and its coroutines keep
        // running while hidden.
        uiPanel.alpha = isVisible ? 1 : 0;
	}

	public void SetActiveStopButton(bool isActive)
    {
        stopWorkButton.SetActive(isActive);
	}

	/// <summary>
	/// For other sids this returns the island stock world position, like the world
	/// positions returned for the four counters.
	/// </summary>
	public Vector3 GetPosition(int sid)
    {
        switch (sid)
        {
            case Stock.COINS_SID:
                return coinsPos;
            case Stock.EXP_SID:
                return expPos;
            case Stock.FANTASY_SID:
                return gemsPos;
            case Stock.ENERGY_SID:
                return energyPos;
            default:
                return islandStock.transform.position;
        }
	}
		
	public Vector3 GetPixelPosition(int sid)
    {
        switch (sid)
        {
            case Stock.COINS_SID:
                return coinsPixelPos;
            case Stock.EXP_SID:
                return expPixelPos;
            case Stock.FANTASY_SID:
                return gemsPixelPos;
            case Stock.ENERGY_SID:
                return energyPixelPos;
            default:
                return islandStockPixelPos;
        }
	}

	/// <summary>
	/// These interface members do nothing on this panel.
	/// </summary>
	public void RemoveStockBuildingsCounter()
	{ }

	public void CheckAchLabel(int count)
	{ }

	public void CheckCollectionsCounter(int count)
	{ }

	public void SetWorkersCount(string text)
	{ }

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
		// This panel has no friends presenter.
		return null;
	}

	public PurchaseTip GetPurchaseTip()
	{
		return purchaseTip;
	}

	private void OnDestroy()
	{
		Stock.OnStockUpdate -= Refresh;
	}
}
