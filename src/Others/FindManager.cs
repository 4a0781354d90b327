/*
 * Turns a find request for an item sid into an action the player sees: opening the shop, stock or
 * collection window, moving to a zone, showing a notice, or locating a world unit and calling its
 * OnHelp. Find takes the caller's search parameters, or the item's own from StorageDataModel, and
 * tries them in order through checkParameter until one succeeds. If none does, it falls back to a
 * zone search on the sid itself. checkParameter dispatches on the parameter's condition code to
 * the private finders, most of which clear the window queue before acting. Two more entry points
 * open the login notice or rate window, or a no-internet window when offline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using LitJson;
using SearchUnit;
using UnityEngine;


namespace Others
{
	public class FindManager : MonoBehaviour
	{
		private static FindManager _instance;

		private static Hashtable args;

		public static FindManager instance
		{
			get
			{
				if (_instance == null)
					_instance = FindObjectOfType<FindManager>();
				return _instance;
			}
		}


        /// <summary>
        /// Returns false when the sid is not in storage data; a null or empty list means the item's
        /// own parameters are used.
        /// </summary>
        public static bool Find(int sid, List<SearchParameter> SearchParameters = null)
        {
			
            if (!GameData.GetModel<StorageDataModel>().Contains(sid))
                return false;
            var result = false;

            StorageData data = GameData.GetModel<StorageDataModel>().GetData(sid);

			
            if (SearchParameters == null || SearchParameters.Count == 0)
            {
				SearchParameters = data.SearchParameters;
            }

            // Stops at the first parameter whose handler reports success, so list order sets
            // priority.
            foreach (var parameter in SearchParameters)
            {
                if (checkParameter(parameter, data.sID))
                {
                    result = true;
                    break;
                }
            }

            if (!result)
            {
				// The fallback is condition 5 with an empty additional value, which searches for a
				// zone whose sid equals the item sid.
				if (checkParameter(new SearchParameter(-1, -1, String.Empty) { condition = 5, target=sid }, data.sID))
					result = true;
            }

			return result;
        }

        /// <summary>
        /// Appends one condition-1 parameter per TargetsInWorld entry to the quest's own List
        /// before searching, so the passed object is changed and each call appends again.
        /// </summary>
        public static bool Find(int sid, QuestSearchParameter QuestSearchParameters)
        {
            bool result = false;
            List<SearchParameter> temp = new List<SearchParameter>();
            if (!result)
            {
                foreach(FTargetInWorld tiw in QuestSearchParameters.TargetsInWorld)
                    temp.Add( new SearchParameter(1, tiw.Target, String.Empty));
            }
            QuestSearchParameters.List.AddRange(temp);
            result = Find(sid, QuestSearchParameters.List);
            return result;
        }

        /// <summary>
        /// Condition codes: 0 notice window, 1 world unit or plant field, 2 shop, 3 stock, 4
        /// collection, 5 zone; any other code returns false.
        /// </summary>
        private static bool checkParameter(SearchParameter searchParameter, int materialID, bool isHard = false)
        {
            bool result = false;
            StorageData data = GameData.GetModel<StorageDataModel>().GetData(searchParameter.target);
            switch (searchParameter.condition)
            {
                case 0:
                    if (!result)
                    {
                        result = showNotificationWindow(searchParameter.additional);
                    }
                    break;
                case 1:
                    if (!result)
                    {
                        // Targets whose Type is plant, compared case-insensitively, go to field
                        // handling with additional as the activity; other targets search the world
                        // for units of that sid.
                        result = data.Type.ToLower() == "plant" ? findMaterialOnIland(searchParameter.target, materialID, searchParameter.additional) : findOnIlands(searchParameter.target, materialID, isHard);
                    }
                    break;
                case 2:
                    if (!result)
                    {
                        result = findInShop(searchParameter.target);
                    }
                    break;
                case 3:
                    if (!result)
                    {
                        result = findInStock(searchParameter.target);
                    }
                    break;
                case 4:
                    if (!result)
                    {
                        result = findInCollections(searchParameter.target, materialID);
                    }
                    break;
                case 5:
                    if (!result)
                    {
                        int sid = 0;
                        // Example: an additional value of 12 moves to zone 12; an empty or
                        // non-numeric value uses the target sid instead.
                        bool isStaticSid = Int32.TryParse(searchParameter.additional, out sid);
                        if(!isStaticSid)
                            sid = searchParameter.target;
                        result = findZone(sid);
                    }
                    break;
            }
            
            return result;
        }

        private static bool showNotificationWindow(string localeKey)
        {
            // An empty key shows nothing and counts as failure, so Find tries the next parameter.
            if (String.IsNullOrEmpty(localeKey))
                return false;

            WindowManager.instance.ClearQueue();

            args = new Hashtable { { "title", Lang.localeDictionary["flash:1478015738627"] }, { "message", Lang.localeDictionary[localeKey] } };

            // The coroutine reads the static args when it fires 0.5 seconds later, so a newer call
            // within that time replaces what is shown.
            instance.StartCoroutine(instance.delayedNotification());
            return true;
        }

        private IEnumerator delayedNotification()
        {
            yield return new WaitForSeconds(0.5f);
            WindowManager.instance.AddWindowToQueue(WindowUtility.simpleWindow, WindowPriority.Normal, args);
        }
        

        /// <summary>
        /// Prefers the nearest unit of the target sid on an open grid. The unit from
        /// SearchUnitModule is used only when no such unit exists, and it is refused if its grid is
        /// closed.
        /// </summary>
        private static bool findOnIlands(int target, int matsid, bool isHard = false)
        {
            bool result = false;

            WindowManager.instance.ClearQueue();

            var ids = new List<int> { target };

            var sids = ids.Select(sid => sid).ToList();
            // The help lookup runs before the nearest-unit search, and its result serves only as
            // the fallback.
            var help = SearchUnitModule.Instance.FindUnitFromHelp(sids, false, matsid.ToString(), string.Empty, null);

            var unit = FindClosestUnit(target);
            if (unit == null)
            {
                unit = help.unit;
                if (unit != null && !unit.IsThisGridIsOpen())
                    return false;
            }
	
            if (unit != null)
            {
                OnHelpParameter param = new OnHelpParameter();
                param.QuestID = string.Empty;

                // Builds JSON holding target as a one-element array with matsid and isHard as a
                // string; bool.ToString yields True or False with a capital letter.
                param.jsonData = JsonMapper.ToObject("{\"target\" : [" + matsid.ToString() + "], \"isHard\":\"" + isHard.ToString() + "\"}");
                param.Unit = unit;
				// The unit is marked as picked before OnHelp, and OnHelp's return value becomes
				// the result.
				RaycastThrow.Instance.pickedUnit = unit.gameObject;
				result = unit.OnHelp(param);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the units manager gives null for the sid or when no unit of that sid
        /// stands on an open grid.
        /// </summary>
        private static Unit FindClosestUnit(int sid)
        {
            Unit closestTarget = null;
            float distance = 1000000000;
            float curDistance;

            var units = UnitsManager.instance.FindAllBySid(sid);

            if (units == null)
                return null;

            var filterUnits = new List<Unit>();

            foreach(var item in units)
            {
                if(item.IsThisGridIsOpen())
                {
                    filterUnits.Add(item);
                }
            }

            foreach (var unit in filterUnits)
            {
                // Distance is measured in 2D from the camera position, ignoring depth.
                curDistance = Vector2.Distance(unit.transform.position, Camera.main.transform.position);
                if (curDistance < distance)
                {
                    distance = curDistance;
                    closestTarget = unit;
                }
            }

            // With a non-empty list this is reached only if every unit is at least 1e9 away; the
            // last open unit is then taken.
            if (closestTarget == null)
            {
                foreach (var unit in filterUnits)
                {
                    closestTarget = unit;
                }
            }
            
            return closestTarget;
        }


        private static bool findInShop(int target)
		{
			bool result = false;
			// The queue is cleared even when the shop is not opened.
			WindowManager.instance.ClearQueue();
			// Unavailable in the treasure island world and for non-positive targets.
			if (!WorldManager.instance.IsTreasureIslandWorld && target > 0)
			{
				var args = new Hashtable { { "highlisgtItemSid", target } };
				WindowManager.instance.AddWindowToQueue(WindowUtility.shopWindow, WindowPriority.Normal, args);
				
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Last item sent to the stock window for highlighting; the value is kept between calls.
		/// </summary>
		private static int itemToFindID = 0;
		private static bool findInStock(int target)
		{
			bool result = false;
			if (!WorldManager.instance.IsTreasureIslandWorld)
			{
				int mass_id = target;
				// Only items the player holds at least one of open the stock window; otherwise
				// Find moves on.
				if (Stock.instance.GetMaterialCount(mass_id) > 0)
				{
					WindowManager.instance.ClearQueue();
					itemToFindID = mass_id;

					result = true;
                    
                    var args = new Hashtable { { "highlisgtItemSid", itemToFindID } };
                    WindowManager.instance.AddWindowToQueue(WindowUtility.stockWindow, WindowPriority.Normal, args);
				}
			}
			return result;

		}

		private static bool findInCollections(int target, int matsid)
		{
			bool result = false;
			if (!WorldManager.instance.IsTreasureIslandWorld)
			{
                var storageDataModel = GameData.GetModel<StorageDataModel>();
                if (!result)
				{
                    // Only targets whose storage Type is exactly collection, compared
                    // case-sensitively, open the collection window, which highlights matsid rather
                    // than the target.
                    if(storageDataModel.GetData(target).Type == "collection")
                    {
                        WindowManager.instance.ClearQueue();
                        
                        var args = new Hashtable { { "highlight", matsid.ToString() } };
                        WindowManager.instance.AddWindowToQueue(WindowUtility.collectionWindow, WindowPriority.Normal, args);

                        result = true;
                    }					
				}
				
			}
			return result;
		}

        private static bool findZone(int zoneSid)
        {
            bool result = false;
            if (Island.CurrentIsland.zoneManager.ContainsZoneSid(zoneSid))
            {
                // A zone that is not open yet is passed to MoveToZone as extended.
                bool isExtended = !Island.CurrentIsland.IsOpenZoneSid(zoneSid);
                WindowManager.instance.ClearQueue();
				Island.CurrentIsland.zoneManager.MoveToZone(zoneSid, isExtended);
                result = true;
            }
            return result;
        }

        public static void OpenFacebookChecked()
        {
            WindowManager.instance.ClearQueue();
            // Both entry points clear the queue first and queue their window at high priority;
            // when offline they show the no-internet window with no args.
            if (NetworkManager.checkInternetQuick())
            {
                var args = new Hashtable { { "needParticles", true }, { "needCheckBox", false } };
                WindowManager.instance.AddWindowToQueue(WindowUtility.loginNoticeWindow, WindowPriority.High, args);
            }
            else
            {
                WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.High, null);
            }
        }

        public static void OpenRateChecked()
        {
            WindowManager.instance.ClearQueue();
            if (NetworkManager.checkInternetQuick())
            {
                var args = new Hashtable { { "needParticles", true }, { "needCheckBox", false } };
                WindowManager.instance.AddWindowToQueue(WindowUtility.rateWindow, WindowPriority.High, args);
            }
            else
            {
                WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.High, null);
            }
        }
        
        /// <summary>
        /// Picks the plant's first non-currency output, in Outs enumeration order, then dispatches
        /// on the activity, compared case-insensitively: boost, plant or harvest; any other
        /// activity returns false. If every output is a currency, the output sid stays 0.
        /// </summary>
        private static bool findMaterialOnIland(int target, int matsid, string activity)
        {
				PlantData plantInfo = GameData.GetModel<PlantDataModel>().GetPlant(target);
				int plantOut = 0;
					
					
				foreach (var item in plantInfo.Outs)
				{
					if (plantOut == 0)
						if (!Stock.IsCurrency(item.Key))
							plantOut = item.Key;
				}

			if (activity.ToLower() == "boost")
				return findMaterialToBoost(plantOut);
			if (activity.ToLower() == "plant")
				return findMaterialToPlant(plantOut, matsid);
            if (activity.ToLower() == "harvest")
                return findMaterialToCollect(plantOut);
            return false;
        }

        /// <summary>
        /// Calls OnHelp(null) on the first tile in Product state that grows the target; the tile's
        /// grid is not checked here.
        /// </summary>
        private static bool findMaterialToBoost(int target)
        {
            bool result = false;

            WindowManager.instance.ClearQueue();

            // The foreach casts every unit of sid 8 to FieldTile, so a unit of another type throws
            // InvalidCastException.
            var fieldTiles = UnitsManager.instance.FindAllBySid(8);

            foreach (FieldTile unit in fieldTiles)
            {
                if (unit.unitState != Unit.UnitState.Product)
                    continue;
                if (unit != null && unit.outSid == target)
                {
                    unit.OnHelp(null); //анбустить
                    result = true;
                    break;
                }
            }
            return result;
        }

        private static bool findMaterialToCollect(int target)
        {
            bool result = false;

            WindowManager.instance.ClearQueue();

            var fieldTiles = UnitsManager.instance.FindAllBySid(8);

            List<Unit> filterFields = new List<Unit>();

            // Only tiles on open grids are considered.
            foreach(var item in fieldTiles)
            {
                if (item.IsThisGridIsOpen())
                {
                    filterFields.Add(item);
                }
            }

             Unit closestTarget = null;
                float distance = 1000000000;
                float curDistance;
                // The nearest ready-to-collect field that grows the target is chosen.
                foreach (FieldTile unit in filterFields)
                {
                    if (unit.unitState != Unit.UnitState.NeedCollect || unit.outSid != target)
                        continue;
                    
                    curDistance = Vector2.Distance(unit.transform.position, Camera.main.transform.position);
                    if (curDistance < distance)
                    {
                        distance = curDistance;
                        closestTarget = unit;
                    }

                }

                if (closestTarget != null)
                {
                    FieldTile fieldTile = (FieldTile)closestTarget;
                    if (fieldTile.outSid == target)
                    {
                        // Success is reported once OnHelp is called, whatever it returns.
                        fieldTile.OnHelp(null); //собрать
                        result = true;
                    }
                }
            
            return result;
            
        }

        /// <summary>
        /// First picks the first open-grid tile that is neither growing nor ready, giving OnHelp
        /// the seed matsid. If there is none, it calls OnHelp(null) on the first open tile ready to
        /// collect, whatever that tile grows.
        /// </summary>
        private static bool findMaterialToPlant(int target, int matsid)
        {
            bool result = false;

            WindowManager.instance.ClearQueue();

            var fieldTiles = UnitsManager.instance.FindAllBySid(8);

            foreach (FieldTile unit in fieldTiles)
            {
                if(unit.unitState == Unit.UnitState.Product || unit.unitState == Unit.UnitState.NeedCollect || !unit.IsThisGridIsOpen())
                    continue;
                if (unit != null)
                {
                    OnHelpParameter param = new OnHelpParameter();
                    param.QuestID = string.Empty;

                    // Same JSON shape as in findOnIlands, with isHard set to False.
                    param.jsonData = JsonMapper.ToObject("{\"target\" : [" + matsid.ToString() + "], \"isHard\":\"" + false + "\"}");
                    unit.OnHelp(param);
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                foreach (FieldTile unit in fieldTiles)
                {
                    if (unit.unitState != Unit.UnitState.NeedCollect || !unit.IsThisGridIsOpen())
                        continue;
                    if (unit != null)
                    {
                        unit.OnHelp(null); //собрать
                        result = true;
                        break;
                    }
                }
            }
            // True means a tile was handed to OnHelp; the outcome of OnHelp is not checked.
            return result;
        }

       
    }


}
