/*
 * Runs a top panel that shows a friend's name, level and photo along with the player's coins,
 * gems, experience, energy and level. Start fills the labels from Stock and UserManager, starts
 * the friend info load and a delayed capture of anchor positions, and subscribes Refresh to
 * Stock.OnStockUpdate; OnDestroy removes that subscription. Each Refresh compares current stock
 * values with the last ones seen. For each change it starts a RefreshIter coroutine that counts
 * the label toward the new value, and gams_cor keeps at most one running counter per resource sid.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

using Random = UnityEngine.Random;

public class TopPanelFriends : MonoBehaviour, UserInterfacePanel
{
	/// <summary>
	/// Cached by GetInstance, which finds it with FindObjectOfType on the first call or after the
	/// cached panel is destroyed.
	/// </summary>
	private static TopPanelFriends _instance;
	[SerializeField] private SalesPresenter salesPresenter;
	[SerializeField] private FriendsPresenterNew friendsPresenter;
	[SerializeField] private GameObject coinsAnchor;
	[SerializeField] private GameObject gemsAnchor;
	[SerializeField] private GameObject expAnchor;
	[SerializeField] private GameObject energyAnchor;
	[SerializeField] private GameObject homeAnchor;
	[SerializeField] private GameObject friendPanel;
	[SerializeField] private GameObject stopWorkButton;
	[SerializeField] private GameObject freeGuestsActions;
	[SerializeField] private GameObject homeButton;
	[SerializeField] private UILabel friendsLabel;
	[SerializeField] private UILabel homeButtonLabel;
	[SerializeField] private UILabel stopButtonLabel;
	[SerializeField] private UILabel expLabel;
	[SerializeField] private UILabel energyLabel;
	[SerializeField] private UILabel coinsLabel;
	[SerializeField] private UILabel gemsLabel;
	[SerializeField] private UILabel userLevel;
	[SerializeField] private UILabel guestActionsLabel;
	[SerializeField] private UILabel friendLevelLabel;
	[SerializeField] private UILabel friendNameLabel;
	[SerializeField] private UITexture friendPhoto;
	[SerializeField] private UISprite expProgressBar;
	[SerializeField] private UISprite energyProgressBar;
	[SerializeField] private PurchaseTip purchaseTip;
	[SerializeField] private ClickTipOnCollider guestActionTip;
	[SerializeField] private ClickTipOnCollider freeGuestActionTip;
	[SerializeField] private GameObject[] bottomGroupObjects;

	/// <summary>
	/// World positions of the resource anchors, set by FillPositions and returned by GetPosition;
	/// they stay zero vectors until it runs.
	/// </summary>
	private Vector3 coinsPos;
	private Vector3 gemsPos;
	private Vector3 expPos;
	private Vector3 energyPos;
	private Vector3 homePos;
	
	/// <summary>
	/// Screen pixel positions of the same anchors, computed through uiCamera and returned by
	/// GetPixelPosition.
	/// </summary>
	private Vector3 coinsPixelPos;
	private Vector3 gemsPixelPos;
	private Vector3 expPixelPos;
	private Vector3 energyPixelPos;
	private Vector3 homePixelPos;

	/// <summary>
	/// Last values seen by Refresh; each counter animation starts from these, and they are
	/// overwritten right after it starts.
	/// </summary>
	private int gemsOld;
	private int coinsOld;
	private int expOld;
	/// <summary>
	/// InitRefresh does not set expLimitOld or energyLimitOld, so both start at 0 and the first
	/// Refresh redraws those labels whenever the limits are nonzero.
	/// </summary>
	private int expLimitOld;
	private int energyOld;
	private int energyLimitOld;
	private Camera uiCamera;

	private Tip arrowTip;

	/// <summary>
	/// Running counter coroutine per stock sid, so a newer change to a resource stops its older
	/// animation.
	/// </summary>
	private readonly Dictionary<int, IEnumerator> gams_cor = new Dictionary<int, IEnumerator>();

	public static UserInterfacePanel GetInstance()
	{
		if (_instance == null)
			_instance = FindObjectOfType<TopPanelFriends>();
		return _instance;
	}

	/// <summary>
	/// Setup runs on the first frame; the touch blocker window is queued one frame later, after the
	/// yield.
	/// </summary>
	protected IEnumerator Start()
	{
		uiCamera = UICamera.mainCamera;
		InitRefresh();
		StartSettings();
		StartCoroutine(FillPositions());
		Stock.OnStockUpdate += Refresh;
		
		if (WorldManager.instance.IsFriendWorld)
		{
			guestActionTip.Initialization(gameObject, 180);
			freeGuestActionTip.Initialization(gameObject, 180);
		}
		yield return null;
		WindowManager.instance.AddWindowToQueue(WindowUtility.touchBlockerWindow, WindowPriority.OverOtherWindows);
	}

	private void StartSettings() {

		homeButtonLabel.text = Lang.localeDictionary["flash:1382952379764"];
		stopButtonLabel.text = Lang.localeDictionary["flash:1396963190624"];
		friendsLabel.text = Lang.localeDictionary["flash:1479833898741"];

		StartCoroutine(UpdateFriendInfo());
	}

	private IEnumerator UpdateFriendInfo()
	{
		JsonData user = FriendData.instance.GetFriendData();
		var friendData = user["data"]["json"]["user"];
		string friendDataName;
		// Uses aka when it is present and non-null; otherwise the name falls back to Player.
		if (friendData.Keys.Contains("aka") && friendData["aka"] != null)
		{
			friendDataName = friendData["aka"].ToString();
		}
		else
		{
			friendDataName = "Player";
		}
		friendNameLabel.text = Locale.Concat("flash:1396867993836", friendDataName);
		
		friendLevelLabel.text = friendData["level"].ToString();
		// A friend whose uID is 1 gets the offline friend sprite and a fixed title as name, and no
		// photo is downloaded.
		if (friendData["uID"].ToString() == "1")
		{
			friendPhoto.mainTexture = UniversalFriendManager.instance.offlineFriendSprite;
			friendNameLabel.text =  Locale.Concat("flash:1396867993836", Lang.GetTitle(192));
			yield break;
		}
		string photoLink = null;
		photoLink = FriendData.instance.photoLink;
		// The photo comes from a WWW download; on error the texture is left unchanged and the
		// error is logged.
		var www = new WWW(photoLink);
		
		yield return www;
		
		if (string.IsNullOrEmpty(www.error)) {

			friendPhoto.mainTexture = www.texture;
		}
		else
		{
			CustomLogger.DebugLogger.Log(this, www.error, CustomLogger.LogColor.RED, CustomLogger.LogPriority.IMPORTANT);
		}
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
		// Fill is progress within the current level: with prevNeedExp 100, needExp 200 and 150
		// experience, fill is (150-100)/(200-100) = 0.5.
		expProgressBar.fillAmount = (float) (Stock.instance.GetMaterialCount(Stock.EXP_SID) - UserManager.instance.prevNeedExp)/(UserManager.instance.needExp - UserManager.instance.prevNeedExp);
		// Energy fill is count over limit, so 30 of 60 gives 0.5.
		energyProgressBar.fillAmount = (float) Stock.instance.GetMaterialCount(Stock.ENERGY_SID)/Stock.instance.energyLimit;
	}

	private void addGamCoroutine(int id, IEnumerator cor)
	{
		// Stops any running coroutine for the same sid before storing the new one, so two counters
		// never write the same label.
		if (gams_cor.ContainsKey(id))
		{
			IEnumerator corTemp = gams_cor[id];
			StopCoroutine(corTemp);
			gams_cor.Remove(id);
			gams_cor.Add(id, cor);
		}
		else
		{
			gams_cor.Add(id, cor);
		}
	}

	private IEnumerator RefreshIter(int id, int fin_value, int start_value, int delta, float time, Action<int> action)
	{
		yield return null;
		int value = start_value;
		int inc = delta;
		// The step count is time divided by the 0.05 second tick, and inc is delta divided by it
		// with integer division. For a delta of 100 over 2 seconds that is about 40 steps of 2.
		// When |delta| is smaller than the step count, inc becomes 0, the loop is skipped and the
		// label jumps straight to fin_value.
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
		// Truncated steps can leave value short of the target, so the exact final value is written
		// at the end before the sid's entry is removed.
		action.Invoke(fin_value);
		if (gams_cor.ContainsKey(id))
		{
		 gams_cor.Remove(id);   
		}
	}
	
	//Получение координат
	public IEnumerator FillPositions()
	{
		// Waits 2 seconds before reading the anchors, so earlier position lookups get zero
		// vectors.
		yield return new WaitForSeconds(2);
		coinsPos = coinsAnchor.transform.position;
		gemsPos = gemsAnchor.transform.position;
		expPos = expAnchor.transform.position;
		energyPos = energyAnchor.transform.position;
		homePos = homeAnchor.transform.position;
		
		coinsPixelPos = uiCamera.WorldToScreenPoint(coinsAnchor.transform.position);
		gemsPixelPos = uiCamera.WorldToScreenPoint(gemsAnchor.transform.position);
		expPixelPos = uiCamera.WorldToScreenPoint(expAnchor.transform.position);
		energyPixelPos = uiCamera.WorldToScreenPoint(energyAnchor.transform.position);
		homePixelPos = uiCamera.WorldToScreenPoint(homeAnchor.transform.position);
	}

	private void StopShine()
	{
		HomeButtonLightning(false);
	}

	public GameObject[] GetBottomGroupObjectsList()
	{
		return this.bottomGroupObjects;
	}

	public void Refresh()
	{
		// Each resource follows one pattern: compare with the last value seen, animate the
		// difference over 2 seconds if it is nonzero, then store the new value.
		int res = Stock.instance.GetMaterialCount(Stock.COINS_SID);
		int value = res - coinsOld;
        
		if (value != 0)
		{
			// The counter starts from coinsOld, the last value seen, not from whatever the label
			// shows at that moment.
			var cor1 = RefreshIter(Stock.COINS_SID, res, coinsOld, value, 2, delegate(int current) { coinsLabel.text = current.ToString (); });
			addGamCoroutine(Stock.COINS_SID, cor1);
			StartCoroutine(cor1);
		}
		coinsOld = res;

		res = Stock.instance.GetMaterialCount(Stock.EXP_SID);
		value = res - expOld;
		
		if (value != 0) {

			IEnumerator operation = RefreshIter(Stock.EXP_SID, res, expOld, value, 2, delegate(int current) {
				expLabel.text = current + "/" + UserManager.instance.needExp;
				expProgressBar.fillAmount = (float) (current - UserManager.instance.prevNeedExp)/(UserManager.instance.needExp - UserManager.instance.prevNeedExp);
			});
			addGamCoroutine(Stock.EXP_SID, operation);
			StartCoroutine(operation);
		}
		expOld = res;
		
		// A changed experience limit redraws the label and bar at once from expOld, which already
		// holds the new experience.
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
		
		// A changed energy limit only rewrites the label text; the energy bar is redrawn only by
		// the energy counter.
		value = Stock.instance.energyLimit - energyLimitOld;
		if (value != 0) {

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

		// Guest action counts are written directly, without animation.
		guestActionsLabel.text = "x" + Stock.instance.GetMaterialCount(Stock.GUEST_ACTION_RESOURCE_SID);

		freeGuestsActions.GetComponentInChildren<UILabel>(true).text = "x" + Stock.instance.freeGuestAction;

		// freeGuestsActions is hidden once no free guest actions are left; Refresh never shows it
		// again.
		if (Stock.instance.freeGuestAction <= 0)
		{
			NGUITools.SetActive(freeGuestsActions, false);
		}

		userLevel.text = UserManager.instance.userLevel.ToString();
	}

	//Подсветка кнопки домой
	public void HomeButtonLightning(bool on)
	{
		if (on) {

			// Schedules StopShine after 4 seconds, and StopShine calls this method with false to
			// remove the arrow.
			Invoke("StopShine", 4);
			// Destroys any arrow already under the home button first, so only one is shown.
			if (homeButton.GetComponentInChildren<ArrowUITip>() != null) Destroy(homeButton.GetComponentInChildren<ArrowUITip>().gameObject);
			arrowTip = Tip.PutTipUI(homeButton, QuestTipsControllerManager.instance.ArrowUIPrefab,
				"parSize", new Vector2(200, 100), "dir", ArrowUITip.Direction.Top);
		}
		else {
			if (arrowTip.gameObject != null) Destroy(arrowTip.gameObject);
		}
	}

	//Скрытие панели
	public void Show(bool isVisible = true)
    {
        var uiPanel = GetComponent<UIPanel>();
        // Hides the panel by setting its alpha to 0 while the object stays active.
        uiPanel.alpha = isVisible ? 1 : 0;
	}

	public void SetActiveStopButton(bool isActive)
    {
        stopWorkButton.SetActive(isActive);
	}

	public Vector3 GetPosition(int sid)
    {
        // Any sid other than coins, experience, gems or energy maps to the home anchor.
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
                return homePos;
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
                return homePixelPos;
        }
	}

	/// <summary>
	/// These interface members are empty here, so calling them has no effect on this panel.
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
		return friendsPresenter;
	}

	public PurchaseTip GetPurchaseTip()
	{
		return purchaseTip;
	}

	/// <summary>
	/// Unsubscribes Refresh so Stock updates no longer reach a destroyed panel.
	/// </summary>
	private void OnDestroy()
	{
		Stock.OnStockUpdate -= Refresh;
	}
}
