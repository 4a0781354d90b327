/*
 * Builds the current promo offers in SalesManager from the promo data model. UpdateOffers filters
 * each sale by purchase state, platform price, start time, payer status and whether all its item
 * ids exist in the storage model. It then applies per-type rules that add an archive entry and an
 * offer keyed by ID plus "_" plus type, or remove both. Newly added offers flagged agressive open
 * the action window through the window manager's helper, and Buy and GetData read the same model
 * by sale ID.
 */
using System;

/// <summary>
/// Класс, представляющий акции (Sales/Offer'ы в игре)
/// </summary>
public class Promo : AbstractOffer {
	private GameDataModel.PromoDataModel offersInfo;

	/// <summary>
	/// Устанавливает архив с данными об акциях
	/// </summary>
	/// <param name="data">Архив с данными о хранении акций</param>
	public Promo(GameDataModel.PromoDataModel data) {
		offersInfo = data;
		InitializeUserInfo();
	}

    /// <summary>
    /// Обновляет список акций
    /// </summary>
    public override void UpdateOffers() {
		base.UpdateOffers();

		if (offersInfo.GetCount() <= 0) {
			return;
		}

		int currentTime = UnixTime.instance.GetNowTime();

		foreach (var action in offersInfo._salesData) {
			string sid = action.ID.ToString();
			// A bought single-purchase sale is skipped before any other check, so its entries are
			// neither added nor removed.
			if(SalesManager.Instance._actionsArchive.ContainsKey(sid) && SalesManager.Instance._actionsArchive[sid].buyed == true 
			   && action.multipleBuy == false)
				continue;

			if(!action.socialPlatformPrice.ContainsKey(CurrentSocialNetwork))
				continue;

			if (currentTime < action.startTime) {
				continue;
			}

			// Sales marked forPayers are skipped when the saved vip flag is nonzero.
			if(vipStatus && action.forPayers) {
				continue;
			}
			var materials = GameData.GetModel<GameDataModel.StorageDataModel>();
			bool exitFlag = false;
			// One item id missing from the storage model excludes the whole sale.
			foreach (var item in action.items) {
				int id = item.Key;

				if (!materials.Contains(id)) {
					exitFlag = true;
					break;
				}
			}

			if (exitFlag) {
				continue;
			}

			int questSid = action.unlockQuest;
			int levelsid = action.unlockLevel;
			ActionType type = action.type;
			SalesItem item1 = null;

			bool isUnitTest = false;
			switch (type) {
                case ActionType.Promo:
		            // A quest or level id of 0 means that condition is unused, and each flag is
		            // false when its id is 0. With both ids 0, only isStillAvailable can keep the
		            // sale.
		            var accomplishedQuest = (questSid != 0) && QuestManager.instance.IsOpenQuest(questSid);
		            var isLevelUp = (levelsid != 0) && UserManager.instance.userLevel >= levelsid;
					var isStillAvailable = SalesManager.Instance._actionsArchive.ContainsKey(sid) && 
					                       (SalesManager.Instance._actionsArchive[sid].startTime + action.duration * 3600 > currentTime);
			        // Example: unlockQuest 0, unlockLevel 5 and user level 6 make isLevelUp true,
			        // so the sale is shown.
			        if (isStillAvailable || (questSid == 0 && isLevelUp) || (levelsid == 0 && accomplishedQuest) || (isLevelUp && accomplishedQuest) || isUnitTest) {
						bool isNew = true;
						if (!SalesManager.Instance._actionsArchive.ContainsKey(sid)) {
							// Promo timing starts when the sale is first recorded, not at the
							// configured startTime: with duration 2, a sale recorded at 5000
							// expires after 12200.
							item1 = new SalesItem(sid, currentTime, false, type.ToString());
							SalesManager.Instance._actionsArchive.Add(sid, item1);
						} else {
							item1 = SalesManager.Instance._actionsArchive[sid];
							if (SalesManager.Instance._actionsArchive[sid].startTime +
							    (int)(action.duration * 3600) < currentTime) {
								// Past expiry the archive entry is kept with its start time, but
								// no new offer is added; an offer already in _offers stays.
								isNew = false;
							}
						}
						if (isNew && !SalesManager.Instance._offers.ContainsKey(sid + "_" + type.ToString())) {
							SalesManager.Instance._offers.Add(sid + "_" + type.ToString(), item1);

							// Called only when the offer is newly added, so an agressive sale
							// opens its window once per addition.
							CheckAgressiveAction(sid);
						}
					} else {
						// Removing the archive entry resets the start time for the next time the
						// conditions hold.
						if (SalesManager.Instance._actionsArchive.ContainsKey(sid)) {
							SalesManager.Instance._actionsArchive.Remove(sid);
						}
						if (SalesManager.Instance._offers.ContainsKey(sid + "_" + type.ToString())) {
							SalesManager.Instance._offers.Remove(sid + "_" + type.ToString());
						}
					}
					break;
				case ActionType.Unique:
					// Unique and Premium use the configured window, open at startTime and closed
					// at its end, plus the level requirement; && binds before ||.
					if (currentTime >= action.startTime && 
					    currentTime < action.startTime + action.duration * 3600 && 
					    UserManager.instance.userLevel >= levelsid || isUnitTest) {
						if (!SalesManager.Instance._actionsArchive.ContainsKey(sid)) {
							item1 = new SalesItem(sid, action.startTime, false, type.ToString());
							SalesManager.Instance._actionsArchive.Add(sid, item1);
						} else {
							item1 = SalesManager.Instance._actionsArchive[sid];
						}
						
						if (!SalesManager.Instance._offers.ContainsKey(sid + "_" + type.ToString())) {
							SalesManager.Instance._offers.Add(sid + "_" + type.ToString(), item1);

							CheckAgressiveAction(sid);
						}
					} else {
						if (SalesManager.Instance._actionsArchive.ContainsKey(sid)) {
							SalesManager.Instance._actionsArchive.Remove(sid);
						}
						if (SalesManager.Instance._offers.ContainsKey(sid + "_" + type.ToString())) {
							SalesManager.Instance._offers.Remove(sid + "_" + type.ToString());
						}
					}
					break;
				case ActionType.Premium:
					if (currentTime >= action.startTime && 
					    currentTime < action.startTime + action.duration * 3600 &&
					    UserManager.instance.userLevel >= levelsid || isUnitTest) {
						if (!SalesManager.Instance._actionsArchive.ContainsKey(sid)) {
							item1 = new SalesItem(sid, action.startTime, false, type.ToString());
							SalesManager.Instance._actionsArchive.Add(sid, item1);
						} else {
							item1 = SalesManager.Instance._actionsArchive[sid];
						}
						
						if (!SalesManager.Instance._offers.ContainsKey(sid + "_" + type.ToString())) {
							SalesManager.Instance._offers.Add(sid + "_" + type.ToString(), item1);

							CheckAgressiveAction(sid);
						}
					} else {
						if (SalesManager.Instance._actionsArchive.ContainsKey(sid)) {
							SalesManager.Instance._actionsArchive.Remove(sid);
						}
						if (SalesManager.Instance._offers.ContainsKey(sid + "_" + type.ToString())) {
							SalesManager.Instance._offers.Remove(sid + "_" + type.ToString());
						}	
					}
					break;
			}
		}
	}

    private void CheckAgressiveAction(String actionId)
    {
        if (offersInfo.GetSaleData(actionId).agressive)
        {
            // Nothing opens when the window manager has no helper.
            if(WindowManager.instance.helper != null)
                WindowManager.instance.helper.OpenActionWindow(actionId);
        }
    }

    /// <summary>
    /// Реализация интерфейса покупки для групповых скидок.
    /// Уникальная (не многократная) акция не покупается повторно
    /// </summary>
    /// <param name="saleId">ID продаваемого предмета (акции)</param>
    public override void Buy(String saleId) {
		// Returns without marking anything when multipleBuy is false; otherwise the base call sets
		// the bought flag and the offer is removed under its ID plus type key.
		if (offersInfo.GetSaleData(saleId).multipleBuy == false) {
			return;
		}
		base.Buy(saleId);
		SalesManager.Instance._offers.Remove(saleId + "_" + offersInfo.GetSaleData(saleId).type.ToString());
	}
	
	/// <summary>
	/// Метод для получения данных акции
	/// </summary>
	/// <param name="actionID">ID акции</param>
	/// <returns>Данные акции по её ID</returns>
	public GameDataModel.ActionData GetData(String actionID) {
		return offersInfo.GetSaleData(actionID);
	}
}
