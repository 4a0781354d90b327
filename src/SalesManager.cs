/*
 * Decides which paid offers the shop shows. LoadActions reads the bundled offer JSON, waits for
 * the server step, builds typed data, restores saved archives, then calls UpdateOffers.
 * UpdateOffers walks the "actions", "bigsale" and "sales" sections, keeps per-section archives
 * keyed by id, and fills _offers, which feeds the sales scroll. Bank-type actions skip _offers and
 * go through _bankActions, OnBankActionAdd and the bank scroll instead. The _data field holds the
 * section being walked, so the add and remove helpers only work inside UpdatePromo.
 */
using System;
using GameDataModel;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using SaveManagerNamespace;
using TimeExtensions;
using UnityEngine;

public class SalesManager : MonoBehaviour 
{
    private static SalesManager _instance;
    
    /// <summary>
    /// Lazy scene lookup, null when no SalesManager exists.
    /// </summary>
    public static SalesManager Instance
    {
        get
        {
            if(_instance == null){
                _instance = GameObject.FindObjectOfType<SalesManager>();
            }
            return _instance;
        }
    }
    
	/// <summary>
	/// Starts with an empty handler so the raise helpers can invoke it with no subscribers; the two
	/// bank events below start null and are checked before raising.
	/// </summary>
	public static event Action ActionBuyed = () =>
	{
	};

        public static event Action BigsaleBuyed = () =>
        {
        };

	public static event Action GemsBuyed = () =>
	{
	};

	public static event Action CoinsBuyed = () =>
	{
	};
        
        public static event Action<List<ActionBankItem>, int> OnBankActionAdd;
        public static event Action OnBankActionRemove;
        
        /// <summary>
        /// Keyed by id plus "_" plus section, for example "12_actions", so the same id in two
        /// sections stays separate.
        /// </summary>
        public readonly Dictionary<string, SalesItem> _offers = new Dictionary<string, SalesItem>();
        /// <summary>
        /// Active bank action ids; CheckForBankAction admits at most one at a time.
        /// </summary>
        public readonly List<string> _bankActions = new List<string>();
	/// <summary>
	/// Each archive keeps offers added per section with their start time and bought flag; ReadSale
	/// restores them from the save.
	/// </summary>
	public readonly Dictionary<string, SalesItem> _actionsArchive = new Dictionary<string, SalesItem>();
	public readonly Dictionary<string, SalesItem> _bigsaleArchive = new Dictionary<string, SalesItem>();
	public readonly Dictionary<string, SalesItem> _salesArchive = new Dictionary<string, SalesItem>();
        /// <summary>
        /// Only TryAddAction adds to this, and only for the "actions" section.
        /// </summary>
        public readonly Dictionary<string, SalesItem> actionsPromo = new Dictionary<string, SalesItem>();
        public readonly Dictionary<string, SalesItem> actionsUnique = new Dictionary<string, SalesItem>();
	public readonly Dictionary<string, SalesItem> actionsPremium = new Dictionary<string, SalesItem>();
        public List<string> sidsForBuildingActions;
        
        const string actionsJsonpath = "dataJSON/actions_json";
        JsonData _data;
        JsonData _actions;
        JsonData _sales;
        string CurrentSocialNetwork;
        JsonData actionsJsonData;
        static ActionData[] _salesData;
        static BigsaleData[] _bigsaleData;
        static SaleData[] _salesSaleData;

        public void LoadActions(){
                // The network name that HaveSocialPrice matches against price keys and "social"
                // lists.
                CurrentSocialNetwork = "Android";
                ReadJson();
                StartCoroutine(GetActionsFromServer());
        }

        void LoadActionsFromJson() {

            GenerateActionsData();
            GenerateBigsaleData();
            GenerateSalesData();
        }
       
        /// <summary>
        /// Polls once per frame; nothing after the loop runs, UpdateOffers included, until the
        /// server step reports ready.
        /// </summary>
        IEnumerator GetActionsFromServer() {
            ActionsFromServer.TryLoadActions(UpdateNewsManager.instance.MaxTime, UpdateNewsManager.instance.UpdateId);

            while(!ActionsFromServer.IsReady) {
                yield return null;
            }

            // The bundled JSON goes to the server step before it is parsed into typed data.
            ActionsFromServer.GetActualActions(actionsJsonData);

            LoadActionsFromJson();
            LoadPromo();
            UpdateOffers();
        }
	
	private void ReadJson()
	{
                var textAsset = (TextAsset)Resources.Load(actionsJsonpath, typeof(TextAsset));
                actionsJsonData = JsonMapper.ToObject(textAsset.text);
	}

	/// <summary>
	/// Only "actions" entries can override the saved start time. Type "0" keeps the default;
	/// otherwise the app's "time" field wins, so saved 500 and app time "2000" give 2000. Any read
	/// or parse failure returns 0, and other sections return the default unchanged.
	/// </summary>
	int CalculateStartTime(string type, string sid, int defaultStartTime)
	{
            JsonData dataApp = this.actionsJsonData[type];
            
		int startTime = defaultStartTime;
		if (type == "actions") 
		{
			try 
			{
				var typeData = dataApp[sid]["type"].ToString();
				if(typeData == "0") //без ограничения по времени
					return startTime;
			
				var endTimeString = dataApp[sid]["time"].ToString();
				startTime = Int32.Parse(endTimeString);
				
				return startTime;
			}
			catch 
			{
				return 0;
			}
		}   
		return startTime;
	}

	/// <summary>
	/// Rebuilds one archive from saved entries, keeping only ids still defined in the app JSON. The
	/// saved "type" string picks the section for CalculateStartTime and decides whether a
	/// SalesSaleItem with its sid-to-count map is built. A repeated id keeps its first saved entry.
	/// </summary>
	private void ReadSale(JsonData dataSave, JsonData dataApp, IDictionary<string, SalesItem> archive)
	{
		if (dataApp.Count <= 0 || dataSave == null)
			return;

		for (int i = 0; i < dataSave.Count; i++) 
		{
			var saveEl = dataSave[i];
			string key = saveEl["type"].ToString();
			string saleID = saveEl["sid"].ToString();
			if (dataApp.Keys.Contains(saleID)) {

				int time = 0;
				if (saveEl.Keys.Contains("startTime"))
					time = Int32.Parse(saveEl["startTime"].ToString());

				int starttime = time;
				// Premium and Bank entries keep their saved start time. The app entry's "type" is
				// parsed as an integer here for every archive passed in.
				if (StringToActionType(dataApp[saleID]["type"].ToString()) != ActionType.Premium && StringToActionType(dataApp[saleID]["type"].ToString()) != ActionType.Bank)
					starttime = CalculateStartTime(key, saleID, time);
		
				SalesItem newval = null;
				if(key == "sales"){
					var sidsAndCount = new Dictionary<int, int>();
					if(saveEl.Keys.Contains("SidsAndCount") && saveEl["SidsAndCount"] != null) {
						foreach (var sid in saveEl["SidsAndCount"].Keys) {
							sidsAndCount.Add(Int32.Parse(sid), Int32.Parse(saveEl["SidsAndCount"][sid].ToString()));
						}
					}
					newval = new SalesSaleItem(saleID, starttime, bool.Parse(saveEl["buyed"].ToString()), key, sidsAndCount);
				}
				else
					newval = new SalesItem(saleID, starttime, bool.Parse(saveEl["buyed"].ToString()), key);
			
				if (!archive.ContainsKey(saleID)) 
				{
					archive.Add(saleID, newval);
				}
			}
		}
	}

	private void LoadPromo()
	{
		// "actions" and "bigsale" are read directly, while "Sale" is optional; a null save makes
		// ReadSale return early.
		JsonData dataSaveActions = SceneGameDataManager.instance.userJsonFile["actions"];
		JsonData dataSaveBigsales = SceneGameDataManager.instance.userJsonFile["bigsale"];
		JsonData dataSaveSales = SceneGameDataManager.instance.userJsonFile.Keys.Contains("Sale") ? SceneGameDataManager.instance.userJsonFile["Sale"] : null;
		
		// Kept for BuyAction, which reads the "more" flag from _actions.
		_actions = actionsJsonData["actions"];
		_sales = actionsJsonData["sales"];

		ReadSale(dataSaveActions, _actions, _actionsArchive);
		ReadSale(dataSaveBigsales, actionsJsonData["bigsale"], _bigsaleArchive);
		ReadSale(dataSaveSales, _sales, _salesArchive);
	}
        
        /// <summary>
        /// Actions are evaluated before big sales and sales, and the scroll is refreshed once with the
        /// combined result.
        /// </summary>
        public void UpdateOffers() {
        
            // On a friend world the offers and scroll stay as they were.
            if (WorldManager.instance.IsFriendWorld)
                    return;

            UpdatePromo("actions", _actionsArchive);
            UpdatePromo("bigsale", _bigsaleArchive);
            UpdatePromo("sales", _salesArchive);
	
            TopPanelBridge.UIPanel.GetSalesPresenter().UpdateSalesScroll(_offers);
        }

	private void UpdatePromo(string type, IDictionary<string, SalesItem> promoArchive)
	{
		// Sets the section that TryAddAction, RemoveAction, AddToOffers and CheckForBankAction
		// read, so they must run inside this loop.
		_data = actionsJsonData[type];
		if (_data.Count <= 0)
		    return;
                var needUnlockUniqueAction = false;
		
		foreach (string actionId in _data.Keys)
		{
                    var saleData = _data[actionId];
                    var actionOnArchive = promoArchive.ContainsKey(actionId) ? promoArchive[actionId] : null;
                    if (NeedSkipAction(actionOnArchive, saleData, CurrentSocialNetwork, type))
                    	continue;
                    
                    //---UNLOCK---
                    int? questForUnlock = GetUnlockData(saleData, "quest");
                    int? levelForUnlock = GetUnlockData(saleData, "level");

                    var actionType = GetActionType(saleData, type);
                    var actionDuration = GetActionDuration(saleData);

                    var now = UnixTime.instance.GetNowTime();
                    
                    // Non-unique entries in "actions" start now; every other case uses the app's
                    // "time" field.
                    var startTime = type == "actions" && actionType != ActionType.Unique ? now : Int32.Parse(saleData["time"].ToString());
                    var needAddInOffers = false;

                    switch (actionType) {
                        case ActionType.Promo:
                        case ActionType.Premium:
                            // Promo and Premium entries show while their archived run is
                            // unfinished or their unlock rule is met. The rule is met when only a
                            // level is set and reached, when only a quest is set and open, or when
                            // both are met. With level 10 alone and user level 12, the entry
                            // shows; with neither set, it shows only while archived and running.
                            var questIsOpen = questForUnlock.HasValue && QuestManager.instance.IsOpenQuest(questForUnlock.Value);
                            var playerHasMinLvl = levelForUnlock.HasValue && !(UserManager.instance.userLevel < levelForUnlock.Value);
                            var actionOnOfferAndDontFinished = promoArchive.ContainsKey(actionId) && promoArchive[actionId].startTime + actionDuration > now;
                            if (actionOnOfferAndDontFinished || (!questForUnlock.HasValue && playerHasMinLvl) || (!levelForUnlock.HasValue && questIsOpen) || (playerHasMinLvl && questIsOpen) || needUnlockUniqueAction) {
                                needAddInOffers = true;
                            }
                            break;
                        case ActionType.Unique:
                        case ActionType.Bigsale:
                        case ActionType.Sales:
                        case ActionType.Bulks:
                            // Timed sections show strictly between start and start plus duration,
                            // and only when a level unlock is given and reached.
                            if ((startTime < now && (startTime + actionDuration > now ) && (levelForUnlock.HasValue && UserManager.instance.userLevel >= levelForUnlock.GetValueOrDefault())) || needUnlockUniqueAction) {
				needAddInOffers = true;
                            }
                                
                            break;
                        case ActionType.Bank:
                            // Bank durations are hours from "duration", with empty meaning 0. A
                            // nonzero duration reuses the archived start time, or now when none is
                            // archived.
                            if (saleData["duration"] == null || saleData["duration"].ToString() == String.Empty) {
                                actionDuration = 0;
                            }
                            else {
                                actionDuration = int.Parse(saleData["duration"].ToString()).HoursToSeconds();

			    }
			    
			    if(actionDuration != 0){
			    	if(promoArchive.ContainsKey(actionId)){
			    		startTime = promoArchive[actionId].startTime;
			    	}else{
			    		startTime = now;
			    	}
			    }

                            // With duration 7200 and timeEnd 100000 at now 95000, timeEnd minus
                            // duration is already past, so the end is 100000. Starting at now
                            // 90000, the end is 97200. A zero duration always ends at timeEnd.
                            var endTime = actionDuration == 0 || int.Parse(saleData["timeEnd"].ToString()) - actionDuration < UnixTime.instance.GetNowTime() ?
                                    int.Parse(saleData["timeEnd"].ToString()) : startTime + actionDuration;
                        
                            if (levelForUnlock.HasValue && !(UserManager.instance.userLevel < levelForUnlock.GetValueOrDefault()) && startTime <= now && endTime > now || needUnlockUniqueAction) {
                                needAddInOffers = true;
                            }
                            break;
                    }
                    //---UNLOCK---

                    //---Set Added or Removed---
                    if (needAddInOffers) {
                        TryAddAction(promoArchive, actionOnArchive, actionId, startTime, type);
                    } else {
                        RemoveAction(promoArchive, actionId, type);
                    }

                    //---Set Added or Removed---
		}
	}

        /// <summary>
        /// Ids with no archive entry get one at startTime and skip the "enabled" check. Archived
        /// entries other than non-bank actions are dropped when "enabled" is present and not 1.
        /// </summary>
        private void TryAddAction(IDictionary<string, SalesItem> promoArchive, SalesItem salesItem, string actionId, int startTime, string type) {
            JsonData saleData = actionsJsonData[type][actionId];

            int actionDuration = GetActionDuration(saleData);

            if (salesItem == null)
                salesItem = AddToPromoArchive(promoArchive, actionId, startTime, type);
            else if (type == "actions" && GetActionType(_data[actionId], type) != ActionType.Bank) {
                // An archived non-bank action whose run ended before startTime is not re-offered.
                // The long cast stops start plus an Int32.MaxValue duration from overflowing.
                if((long)promoArchive[actionId].startTime + actionDuration < startTime)
                    return;
            }
            else if (saleData.Keys.Contains("enabled") && int.Parse(saleData["enabled"].ToString()) != 1) {
                return;
            }

            if (type == "actions" && !actionsPromo.ContainsKey(actionId)) {
				actionsPromo.Add(actionId, salesItem);
			}

            AddToOffers(salesItem, actionId, type);
        }
 
        private void RemoveAction(IDictionary<string, SalesItem> promoArchive, string actionId, string type) {

            // Bank entries stay archived while hidden, so their start time is kept for the next
            // duration check.
            if (promoArchive.ContainsKey(actionId) && GetActionType(_data[actionId], type) != ActionType.Bank) {
                promoArchive.Remove(actionId);
            }

            if (_offers.ContainsKey(actionId + "_" + type))
                _offers.Remove(actionId + "_" + type);

            // Raises OnBankActionRemove when the id is gone from the section or is still bank
            // type.
            if (_bankActions.Contains(actionId)) {
                _bankActions.Remove(actionId);
                if (!_data.Keys.Contains(actionId) || GetActionType(_data[actionId], type) == ActionType.Bank) {
                    if(OnBankActionRemove != null)
                        OnBankActionRemove();
                }
            }
        }

	/// <summary>
	/// Dictionary Add throws on a duplicate id; TryAddAction calls this only when the id has no
	/// archive entry.
	/// </summary>
	private static SalesItem AddToPromoArchive(IDictionary<string, SalesItem> promoArchive, string actionId, int startTime, string type) {

		SalesItem salesItem = null;
		if(type == "sales"){
			salesItem = new SalesSaleItem(actionId, startTime, false, type, new Dictionary<int, int>());
		}
		else
			salesItem = new SalesItem(actionId, startTime, false, type);

		promoArchive.Add(actionId, salesItem);
                return salesItem;
	}

	/// <summary>
	/// Bank entries never enter _offers. For non-bank entries, the early return means the
	/// aggressive window opens only on first add.
	/// </summary>
	private void AddToOffers(SalesItem salesItem, string actionId, string type) {
		if (_offers.ContainsKey(actionId + "_" + type))
		    return;
	    
		CheckForBankAction(actionId, type);
                if (GetActionType(_data[actionId], type) != ActionType.Bank)
                    _offers.Add(actionId + "_" + type, salesItem);

		CheckAgressiveAction(actionId, type);
	}
        
        /// <summary>
        /// Admits a bank action only if it is bank type, has a "bank" map, and no other bank action
        /// is active. Each map key is a sid with "extra" and "primalCount". The end time follows
        /// the same rule as in UpdatePromo and goes to OnBankActionAdd and the bank scroll.
        /// </summary>
        private bool CheckForBankAction(string actionId, string type) {
            if (!_data.Keys.Contains(actionId) || GetActionType(_data[actionId], type) != ActionType.Bank)
                return false;
            
            var data = _data[actionId];
            if (!data.Keys.Contains("bank") || _bankActions.Contains(actionId) || _bankActions.Count > 0)
            	return false;

            _bankActions.Add(actionId);

            List<ActionBankItem> _itemsList = new List<ActionBankItem>();
            foreach (string sidAsString in data["bank"].Keys) {
                ActionBankItem val = new ActionBankItem();
                val.Sid = int.Parse(sidAsString);
                val.Extra = int.Parse(data["bank"][sidAsString]["extra"].ToString());
                val.PrimalCount = int.Parse(data["bank"][sidAsString]["primalCount"].ToString());
                _itemsList.Add(val);
            }
            
            int duration = 0;
            if (data["duration"] != null && data["duration"].ToString() != string.Empty) {
                duration = int.Parse(data["duration"].ToString()).HoursToSeconds();
            }
            
            if(duration == 0) {
            	// A zero duration restarts the archived start at now. This reads _actionsArchive
            	// directly, which TryAddAction has filled before reaching here.
            	_actionsArchive[actionId].startTime = UnixTime.instance.GetNowTime();
            }
            
            int endTime = duration == 0 || int.Parse(data["timeEnd"].ToString()) - duration < UnixTime.instance.GetNowTime() ? int.Parse(data["timeEnd"].ToString()) : _actionsArchive[actionId].startTime + duration;

            if (OnBankActionAdd != null)
            	OnBankActionAdd(_itemsList, endTime);
            	
            TopPanelBridge.UIPanel.GetSalesPresenter().AddBankScrollItem(endTime);
            	
            return true;
        }

	/// <summary>
	/// Opens the action window only when the entry's "aggressive" is exactly "1" and a window
	/// helper exists.
	/// </summary>
	private void CheckAgressiveAction(string actionId, string openActionType) {
            var sales = actionsJsonData[openActionType];
            if (!sales.Keys.Contains(actionId)) 
	    	return;

            string actionLine = sales[actionId].ToString();
            if (string.IsNullOrEmpty(actionLine)) 
	    	return;

            JsonData promo = sales[actionId];
            if (!promo.Keys.Contains("aggressive")) 
	    	return;

            string aggressiveFlag = promo["aggressive"].ToString();
            if (string.IsNullOrEmpty(aggressiveFlag) || aggressiveFlag != "1") 
	    	return;
            
            if(WindowManager.instance.helper != null && !string.IsNullOrEmpty(actionId))
                WindowManager.instance.helper.OpenActionWindow(actionId);
        }
        
        /// <summary>
        /// Null when there is no "unlock" block or the key is missing or empty; otherwise the
        /// parsed integer.
        /// </summary>
        private static int? GetUnlockData(JsonData saleData, string type) {
            if (!saleData.Keys.Contains("unlock")) {
                return null;
            }

            int? result = null;
            if (saleData["unlock"].Keys.Contains(type) && !string.IsNullOrEmpty(saleData["unlock"][type].ToString())) {
                result = Int32.Parse(saleData["unlock"][type].ToString());
            }

            return result;
        }
        
        /// <summary>
        /// Only "actions" entries carry their kind in a numeric "type"; other sections map to a
        /// fixed kind, and unknown names fall back to Promo.
        /// </summary>
        private ActionType GetActionType(JsonData saleData, string type) {

            ActionType actionType;
            switch (type) {
                case "actions":
                	
                	actionType = StringToActionType(saleData["type"].ToString());
                    break;
                case "bigsale":
                	actionType = ActionType.Bigsale;
                    break;
                case "sales":
                    actionType = ActionType.Sales;
                    break;
                case "bulks":
                    actionType = ActionType.Bulks;
                    break;
                default:
                    actionType = ActionType.Promo;
                    break;
            }

            return actionType;
        }
        
        /// <summary>
        /// "duration" is whole hours parsed as unsigned, so a negative value throws. A value of 0
        /// becomes Int32.MaxValue seconds, which the checks treat as never ending.
        /// </summary>
        private static int GetActionDuration(JsonData saleData) {

        	uint duration = 0;
            if (saleData["duration"] != null && saleData["duration"].ToString() != string.Empty) {
                duration = uint.Parse(saleData["duration"].ToString());
            }
            
            //0 - infinity
            int actionDuration = ((int)duration).HoursToSeconds() > 0 ? ((int)duration).HoursToSeconds() : Int32.MaxValue;
            return actionDuration;
        }
	
	/// <summary>
	/// Casts any integer, including ones with no named ActionType; non-numeric text throws.
	/// </summary>
	public ActionType StringToActionType(string actionType){
		int type = Int32.Parse(actionType);
		return (ActionType) type;
	}

        /// <summary>
        /// Skips "actions" entries that are bought without repeat or that list items missing from
        /// storage. Entries in any section are skipped without a price or social match, before
        /// their "time", or when "pay" is "1" while the vip pref is above 0.
        /// </summary>
        private bool NeedSkipAction(SalesItem salesItem, JsonData saleData, string socialNetwork, string type) {

            if (type == "actions") {
                if (SaleBuyed(salesItem, saleData) || !IsMaterialsExist(saleData))
                    return true;
            }

            if (!HaveSocialPrice(saleData, socialNetwork) || !IsTimeToOpen(saleData) || !OpenForNonPremiumUser(saleData))
                return true;

            return false;
	}

        /// <summary>
        /// Bought only when the archive says so and "more" is absent or "0".
        /// </summary>
        private bool SaleBuyed(SalesItem salesItem, JsonData saleData) {
            if (salesItem == null || salesItem.buyed == false)
                return false;

            return !saleData.Keys.Contains("more") || saleData["more"].ToString() == "0";
	}

        /// <summary>
        /// A price keyed by the network is enough; otherwise the "social" array must list it.
        /// </summary>
        private bool HaveSocialPrice(JsonData saleData, string socialNetwork) {
            if (saleData.Keys.Contains("price") && saleData["price"].Keys.Contains(socialNetwork))
                return true;
            
            if ((saleData.Keys.Contains("social") == false || saleData["social"] == null || saleData["social"].Count == 0))
            	return false;
            	
            for (int i = 0; i < saleData["social"].Count; i++){
                if (socialNetwork == saleData["social"][i].ToString())
            		return true;
            }
            
            return false;
            
	}

        /// <summary>
        /// A missing or empty "time" keeps the entry closed.
        /// </summary>
        private bool IsTimeToOpen(JsonData saleData) {
            if (!saleData.Keys.Contains("time") || string.IsNullOrEmpty(saleData["time"].ToString()))
                return false;

            return UnixTime.instance.GetNowTime() >= Int32.Parse(saleData["time"].ToString());
	}

        private bool OpenForNonPremiumUser(JsonData saleData) {
            if (!saleData.Keys.Contains("pay"))
                return true;
            
            return (int)PrefsManager.GetObj(PrefsTypes.vip) <= 0 || saleData["pay"].ToString() != "1";
	}

        /// <summary>
        /// Bank entries and entries without "items" pass; otherwise every sid key must exist in the
        /// storage data model.
        /// </summary>
        private bool IsMaterialsExist(JsonData saleData) {
            bool exist = true;

            var actionType = GetActionType(saleData, saleData["type"].ToString());
            if (actionType == ActionType.Bank ||  !saleData.Keys.Contains("items"))
                return true;

            foreach (string sid in saleData["items"].Keys) {
            	if(GameData.GetModel<StorageDataModel>().Contains(int.Parse(sid)) == false){
            		exist = false;
            	}
            }
            return exist;
        }

	#region(BonusData)
	
	public bool HaveAdditionalBonus(string promoId){
		return false;
	}
	
	#endregion
        
        #region(Data for Actions)
	/// <summary>
	/// Typed data lands in static arrays shared by all instances and read by GetPromo, GetBigsale
	/// and GetSale.
	/// </summary>
	private void GenerateActionsData() {
                PromoDataJsonParser dataJsonParser = new PromoDataJsonParser(actionsJsonData["actions"]);
                _salesData = dataJsonParser.GetActionsData();
        }

	private void GenerateBigsaleData() {
                BigsaleDataJsonParser dataJsonParser = new BigsaleDataJsonParser(actionsJsonData["bigsale"]);
                _bigsaleData = dataJsonParser.GetBigsaleData();
	}

	private void GenerateSalesData() {
                SaleDataJsonParser dataJsonParser = new SaleDataJsonParser(actionsJsonData["sales"]);
                _salesSaleData = dataJsonParser.GetSalesData();
	}

	/// <summary>
	/// Strips "_actions" from an offer key and searches by ID linearly. When nothing matches, it
	/// logs an error and returns a default SaleData.
	/// </summary>
	public SaleData GetSale(string saleID)
	{
		var tmp = saleID;
		if(saleID.Contains("_actions")) {
                    tmp = saleID.Replace("_actions", string.Empty);
		}
		
		for (int x = 0; x < _salesSaleData.Length; x++) {
			if (tmp == _salesSaleData[x].ID) {
				return _salesSaleData[x];
			}
		}

                Debug.LogError("Empty data with "+ saleID);
		return new SaleData();
	}
		
	/// <summary>
	/// Same lookup as GetSale, run over the actions data.
	/// </summary>
	public ActionData GetPromo(string promoID)
	{
		var tmp = promoID;
		if(promoID.Contains("_actions")) {
                    tmp = promoID.Replace("_actions", string.Empty);
		}

		for (int x = 0; x < _salesData.Length; x++) {
			if(tmp == _salesData[x].ID) {
				return _salesData[x];
			}
		}

                Debug.LogError("Empty data with "+ promoID);
		return new ActionData();
	}

	/// <summary>
	/// Same lookup, stripping "_bigsale" instead.
	/// </summary>
	public BigsaleData GetBigsale(string bigsaleID)
	{
		var tmp = bigsaleID;
		if(bigsaleID.Contains("_bigsale")) {
                    tmp = bigsaleID.Replace("_bigsale", string.Empty);
		}
		
		for (int x = 0; x < _bigsaleData.Length; x++) {
			if(tmp == _bigsaleData[x].ID) {
				return _bigsaleData[x];
			}
		}

                Debug.LogError("Empty data with" + bigsaleID);
		return new BigsaleData();
	}
	#endregion

	public void BuyAction(string saleId){
		// Without "more", or with "more" of "0", the action is marked bought. Any "more" other than "0"
		// leaves the offer listed.
		string val = _actions[saleId].Keys.Contains("more") ? _actions[saleId]["more"].ToString() : "0";
		if (val == "0")
		{
			_actionsArchive[saleId].buyed = true;
			// The offer key is rebuilt from the archived type.
			_offers.Remove(saleId + "_" + _actionsArchive[saleId].type);
		}
		// Re-evaluates every section before ActionBuyed fires.
		UpdateOffers();
		OnActionBuyed();
	}

	private static void OnActionBuyed()
	{
		ActionBuyed();
	}

	public void BuySale(string saleId)
	{
		// Only the archive flag changes; UpdateOffers then re-evaluates every section.
		_salesArchive[saleId].buyed = true;
		UpdateOffers();
	}

	/// <summary>
	/// Refreshes offers, then raises BigsaleBuyed; BuyBulk below only refreshes.
	/// </summary>
	public void BuyBigsale(string saleId)
	{
            UpdateOffers();
            OnBigsaleBuyed();
	}

        private static void OnBigsaleBuyed() {
            BigsaleBuyed();
        }

	public void BuyBulk(string saleId)
	{
		UpdateOffers();
	}

	/// <summary>
	/// Gems and coins purchases only raise their events.
	/// </summary>
	public void BuyGems()
	{
		OnGemsBuyed();
	}

	private static void OnGemsBuyed()
	{
		GemsBuyed();
	}

	public void BuyCoins()
	{
		OnCoinsBuyed();
	}

	private static void OnCoinsBuyed()
	{
		CoinsBuyed();
	}
}

class IAPAttribute : Attribute {
    public bool IsActionWindow = true;
}

/// <summary>
/// One entry of an action's "bank" map, filled by CheckForBankAction.
/// </summary>
public class ActionBankItem{
	public int Sid;
	public int Extra;
	public int PrimalCount;
	
	public ActionBankItem() { }

	public ActionBankItem(int sid, int extra, int primalCount) {
		Sid = sid;
		Extra = extra;
		PrimalCount = primalCount;
	}
}
