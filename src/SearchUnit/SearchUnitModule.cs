/*
 * Works out which unit, window or shop should answer a quest help request and sends the player
 * there. HelpSwitcher routes a mission item by its find code to territory, zone, shop, ship or
 * collection help. Unit help first tries an open resource, then searches units by sid through
 * FindUnitFromHelp and calls OnHelp on the unit found. If no unit is found it falls back to the
 * shop. ChooseUnitBySids tries a list of state filters over a list of sids and stops at the first
 * match. shopItemSid carries the shop item from OpenShopWindow to the close event that calls
 * GoToShop.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using SaveManagerNamespace;
using System.Collections;
using System;
using LitJson;
namespace SearchUnit
{
    public class SearchUnitModule
    {
        /// <summary>
        /// One filter step for ChooseUnitBySids: argEnum must pass first, then every addArg, and
        /// del is called with the sid of the unit found.
        /// </summary>
        public class findUnitArg
        {
            public findUnitEnum argEnum;
            public findUnitEnum[] addArg;
            public argDelegate del;

            public findUnitArg()
            {
            }

            /// <summary>
            /// Text includes argEnum and whether del is set; addArg is left out.
            /// </summary>
            public override string ToString()
            {
                string res = "argEnum:" + argEnum.ToString();
                if (del != null)
                {
                    res += " del:" + ((Delegate)del).ToString();
                }
                else
                {
                    res += " del:null";
                }

                return res;
            }
        }

        /// <summary>
        /// State filters tested by CheckUnit; NULL and UNFINISHED have no case there, so they never
        /// match.
        /// </summary>
        public enum findUnitEnum
        {
            NULL,
            FREE,
            COLLECTED,
            BUSY,
            BLOCKED,
            UNFINISHED,
            UNIT_LVL_NOT_ZERO,
            UNIT_LVL_ZERO
        }

        /// <summary>
        /// Receives the sid of the unit that passed the filter.
        /// </summary>
        public delegate void argDelegate(int sid = 0);

        /// <summary>
        /// Created once by the static constructor, on first use of the type.
        /// </summary>
        private static readonly SearchUnitModule instance;
        static SearchUnitModule()
        {
            instance = new SearchUnitModule();
        }

        private SearchUnitModule()
        {

        }
        
        public static SearchUnitModule Instance
        {
            get { return instance; }
        }
        

        /// <summary>
        /// Units still initializing fail every filter.
        /// </summary>
        private bool CheckForErrors(Unit unit)
        {
            if (unit.unitState == Unit.UnitState.Initializing)
                return false;
            return true;
        }

        /// <summary>
        /// Tests one filter against one unit. COLLECTED and BUSY also require the Replace not to be
        /// blocked. UNIT_LVL_NOT_ZERO passes once unitLevel reaches openProductLevel, so a level 0
        /// unit passes when openProductLevel is 0.
        /// </summary>
        private bool CheckUnit(Unit unit, Replace rep, findUnitEnum sid, string targetSid = "")
        {
            if(!CheckForErrors(unit))
                return false;

            switch (sid)
            {
                case findUnitEnum.FREE:
                    return CheckForFree(unit);
                case findUnitEnum.COLLECTED:
                    return (unit.unitState == Unit.UnitState.NeedCollect && !rep.isBlocked);
                case findUnitEnum.BUSY:
                    return (unit.unitState == Unit.UnitState.Product && !rep.isBlocked);
                case findUnitEnum.BLOCKED:
                    return rep.isBlocked;
                case findUnitEnum.UNIT_LVL_NOT_ZERO:
                    return (unit.unitLevel >= unit.openProductLevel);
                case findUnitEnum.UNIT_LVL_ZERO:
                    return (unit.unitLevel == 0);
            }
            return false;
        }

        /// <summary>
        /// Free means state None and not blocked, read from unit.replace rather than from the
        /// Replace passed to CheckUnit.
        /// </summary>
        private static bool CheckForFree(Unit unit)
        {
            bool res = (unit.unitState == Unit.UnitState.None) && !unit.replace.isBlocked;
            return res;
        }

        /// <summary>
        /// Returns the first unit of the sid, in UnitsManager's order, that has a Replace and
        /// passes arg and every addArg. It returns null when none passes or the list is null. E.g.
        /// arg FREE with addArg {UNIT_LVL_ZERO} returns the first idle, unblocked unit still at
        /// level 0.
        /// </summary>
        private Unit UniversalFindUnit(
            int sid, findUnitEnum arg, findUnitEnum[] addArg, string targetSid = "")
        {
            
            List<Unit> units = UnitsManager.instance.FindAllBySid(sid);
            if (units != null)
            {
                for (int i = 0; i < units.Count; i++)
                {
                    Unit unit = units[i];
                    Replace rep = unit.GetComponent<Replace>();
                    if (rep)
                    {
                        bool flag = CheckUnit(unit, rep, arg, targetSid);
                        if (addArg != null && addArg.Length > 0)
                        {
                            if (flag)
                            {
                                for (int j = 0; j < addArg.Length; j++)
                                {
                                    // Stops at the first extra filter that fails, so the unit is
                                    // returned only when all of them pass.
                                    flag = CheckUnit(unit, rep, addArg[j], targetSid);
                                    if (!flag)
                                        break;
                                }
                                if (flag)
                                    return unit;
                            }
                        }
                        else
                        {
                            if (flag)
                                return unit;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tries the sids in list order; a match for an earlier sid wins over any later sid.
        /// </summary>
        private Unit StartCycle(List<int> sids, findUnitEnum arg, findUnitEnum[] addArg, string targetSid = "")
        {
            foreach (int sid in sids)
            {
                Unit res = UniversalFindUnit(sid, arg,addArg,targetSid);
                if (res)
                {
                    return res;
                }
            }

            return null;
        }

        /// <summary>
        /// Each filter is tried over all sids before the next filter, so the order of args sets the
        /// priority. If nothing matches, the first unit with sids[0] is returned whatever its
        /// state, so sids must not be empty; delegateCalled is then false.
        /// </summary>
        public UnitSearchResult ChooseUnitBySids(List<int> sids, findUnitArg[] args, string targetSid = "")
        {
            UnitSearchResult res = new UnitSearchResult();
            Unit ret = null;
            for (int i = 0; i < args.Length; i++)
            {
                ret = StartCycle(sids, args[i].argEnum, args[i].addArg, targetSid);
                // The delegate runs before returning; delegateCalled tells callers the action was
                // already taken.
                if (ret && args[i].del != null)
                {
                    int sid = ret.sid;
                    args[i].del(sid);
                    res.delegateCalled = true;
                }

                if (ret)
                {
                    res.unit = ret;
                    return res;
                }
            }
            ret = UnitsManager.instance.FindBySid(sids[0]);
            res.unit = ret;
            return res;
        }
        /// <summary>
        /// Walks the sids in order and acts on the first sid that has any unit. Field tiles are
        /// chosen by output: first a tile whose outSid equals matSid, then an empty one with outSid
        /// 0. If neither exists, the search moves on to the next sid. Any other unit runs the
        /// search through its own FindUnit, and that result is returned as it is. An empty result
        /// comes back when no sid has a unit.
        /// </summary>
        public UnitSearchResult FindUnitFromHelp(
            List<int> sids, bool needCollect = false, string matSid = "", string targetSid = "",
            OnHelpParameterNew helpParam = null)
        {
            foreach (int sid in sids)
            {
                Unit firstUnit = UnitsManager.instance.FindBySid(sid);

                if (firstUnit != null)
                {
                    UnitSearchResult res = null;
                    // The as cast is null for units that are not field tiles, so only field tiles
                    // take this branch.
                    if (firstUnit as FieldTile)
                    {
                        List<Unit> fieldTiles = UnitsManager.instance.FindAllBySid(firstUnit.sid);
                        foreach (var fieldTile in fieldTiles)
                        {
                            // An empty matSid skips this pass; int.Parse throws when matSid is not a number.
                            if (!string.IsNullOrEmpty(matSid) && ((FieldTile)fieldTile).outSid == int.Parse(matSid))
                            {
                                res = new UnitSearchResult();
                                res.unit = fieldTile;
                                return res;
                            }
                        }

                        if(res == null)
                        {
                            foreach (var fieldTile in fieldTiles)
                            {
                                if (((FieldTile)fieldTile).outSid == 0)
                                {
                                    res = new UnitSearchResult();
                                    res.unit = fieldTile;
                                    return res;
                                }
                            }
                        }
                        else
                        {
                            return new UnitSearchResult()
                            {
                                delegateCalled = false,
                                unit = null
                            };
                        }
                    }
                    else
                    {
                        // The whole sid list goes to the first unit found, not only the current
                        // sid.
                        res = firstUnit.FindUnit(sids, needCollect, targetSid);
                        return res;
                    }
                }
            }
            
            return new UnitSearchResult()
            {
                delegateCalled = false,
                unit = null
            };
        }

        /// <summary>
        /// Kept from OpenShopWindow until the window-close event uses it.
        /// </summary>
        int shopItemSid;
        /// <summary>
        /// Opens the simple shop window for sid. For a nonzero sid whose storage item is visible,
        /// closing that window later opens the shop at the item through GoToShopEvent.
        /// </summary>
        public void OpenShopWindow(int sid = 0)
        {
            this.shopItemSid = sid;
            WindowManager.instance.helper.OpenSimpleWindow(sid, WindowPriority.Normal, null, 
                SimpleWindowType.Shop);

            if (shopItemSid != 0)
            {
                bool isVisibleItem = GameData.GetModel<GameDataModel.StorageDataModel>().GetData(shopItemSid).Visible;
                if (isVisibleItem)
                    SimpleWindow.CloseSimpleEvent += GoToShopEvent;
            }
        }

        public void GoToShopEvent()
        {
            GoToShop(shopItemSid);
        }

        /// <summary>
        /// Closes an open quest window, queues the shop window and points it at sid. It also
        /// removes one GoToShopEvent subscription, so the close hook added by OpenShopWindow does
        /// not fire on later closes.
        /// </summary>
        public void GoToShop(int sid = 0)
        {
            if (WindowManager.instance.IsWindowOpen(WindowUtility.questWindow))
            {
                WindowManager.instance.GetWindow(WindowUtility.questWindow).CloseWindow();
            }

            WindowManager.instance.AddWindowToQueue(WindowUtility.shopWindow, WindowPriority.Normal);
            Helper.GoToShop(sid);
            SimpleWindow.CloseSimpleEvent -= GoToShopEvent;
        }

        /// <summary>
        /// load and unload go to ship help with the matching flag; any other event string gets
        /// stock help.
        /// </summary>
        void checkShipHelp(MissionItem item, string eventStr)
        {
            if (eventStr == "load" || eventStr == "unload")
            {
                bool isLoad = eventStr == "load" ? true : false;
                item.helpShip(isLoad);
            }
            else
            {
                item.helpStock();
            }
        }

        /// <summary>
        /// Zone events for quests 369, 760 and 771 queue the territory help window instead of zone
        /// help; non-zone events become unit help with the controller passed along.
        /// </summary>
        void checkZoneEvent(MissionItem item, string eventStr, int zeroTween, string controller)
        {
            int questId = item.questId;

            if (eventStr == "zone")
            {
                if (questId == 369 ||
                    questId == 760 ||
                    questId == 771)
                {
                    WindowManager.instance.AddWindowToQueue(WindowUtility.territoryHelpWindow,
                        WindowPriority.Normal);
                    return;
                }
                ZoneHelp(zeroTween);
            }
            else
                UnitHelp(item, eventStr, zeroTween, string.Empty, controller);
        }

        /// <summary>
        /// First tween unit sid of the item, or 0 when the item is null or has none.
        /// </summary>
        int GetZeroTweenSid(MissionItem item)
        {
            int zeroTween = 0;
            if (item != null && item.tweenUnitSid.Count >= 1)
            {
                zeroTween = item.tweenUnitSid[0];
            }

            return zeroTween;
        }

        void openHelpWindow(string window)
        {
            WindowManager.instance.AddWindowToQueue(window, WindowPriority.Normal);
        }

        /// <summary>
        /// find selects the help: 0 territory, 1 zone or unit, 2 shop at the first tween sid, 3
        /// ship or stock, 4 the collection window. 5 and unknown values do nothing. Cases 0, 1 and
        /// 3 read item directly, so they need a non-null item.
        /// </summary>
        public void HelpSwitcher(MissionItem item, string eventStr, 
            int find, string controller)
        {
            int zeroTween = GetZeroTweenSid(item);
            switch (find)
            {
                case 0:
                    findTerritory(eventStr, zeroTween, item.questId);
                    break;
                case 1:
                    checkZoneEvent(item, eventStr, zeroTween, controller);
                    break;
                case 2:
                    GoToShop(zeroTween);
                    break;
                case 3:
                    checkShipHelp(item, eventStr);
                    break;
                case 4:
                    openHelpWindow(WindowUtility.collectionWindow);
                    break;
                case 5:
                    break;
            }
        }

        void BirdsHelp()
        {
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.Normal, null,
                SimpleWindowType.BirdsHelp);
            return;
        }

        /// <summary>
        /// Clears the window queue first so the chosen window is the only one waiting. It queues
        /// the login notice when the quick internet check passes, otherwise the no-internet window.
        /// </summary>
        void OpenFacebookChecked()
        {
            WindowManager.instance.ClearQueue();
            if (NetworkManager.checkInternetQuick())
            {
                Hashtable ht = new Hashtable();
                ht.Add("needParticles", true);
                ht.Add("needCheckBox", false);

                WindowManager.instance.AddWindowToQueue(WindowUtility.loginNoticeWindow, WindowPriority.High, ht);
            }
            else
            {
                WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.High);
            }
        }

        /// <summary>
        /// Same flow as OpenFacebookChecked, but it queues the rate window.
        /// </summary>
        void OpenRateChecked()
        {
            WindowManager.instance.ClearQueue();
            if (NetworkManager.checkInternetQuick())
            {
                Hashtable ht = new Hashtable();
                ht.Add("needParticles", true);
                ht.Add("needCheckBox", false);

                WindowManager.instance.AddWindowToQueue(WindowUtility.rateWindow, WindowPriority.High, ht);
            }
            else
            {
                WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.High);
            }
        }

        /// <summary>
        /// Quest 1175 only lights the home button. Otherwise the event strings light, guestkick or
        /// visit, and state select birds, keeper or territory help; any other string does nothing.
        /// </summary>
        public void findTerritory(string eventStr, int sidZero, int questId)
        {
            if (questId == 1175)
                TopPanelBridge.UIPanel.HomeButtonLightning(true);
            else
            {
                switch (eventStr)
                {
                    case "light":
                        BirdsHelp();
                        break;
                    case "guestkick":
                    case "visit":
                        KeeperHelp();
                        break;
                    case "state":
                        TerritoryHelp(sidZero);
                        break;
                }
            }
        }

        void KeeperHelp()
        {
            FriendsPresenterNew presenter = TopPanelBridge.UIPanel.GetFriendsPresenter();
            if (presenter)
            {
                presenter.OnHelp(null);
            }
        }

        /// <summary>
        /// The sid goes as text to both the highlight and the title of the travel window.
        /// </summary>
        void HighLightTravel(int sid)
        {
            Hashtable ht = new Hashtable();
            ht.Add("highlight", sid.ToString());
            ht.Add("title", sid.ToString());
            WindowManager.instance.AddWindowToQueue(WindowUtility.travelWindow, WindowPriority.Normal, ht);
        }

        /// <summary>
        /// Sid 143 opens nothing.
        /// </summary>
        void TerritoryHelp(int sid)
        {
            if (sid == 143)
                return;

            HighLightTravel(sid);
        }

        /// <summary>
        /// Looks up the zone's land and passes both the zone id and that land to every island's
        /// OnHelp.
        /// </summary>
        void ZoneHelp(int zone_id)
        {
            GameDataModel.ZoneData zoneData = GameData.GetModel<GameDataModel.ZonesDataModel>().GetZone(zone_id);
            int islandLand = zoneData.land;
            foreach (Island island in UserControllerManager.instance.Islands)
            {
                island.OnHelp(zone_id, islandLand);
            }
        }

        /// <summary>
        /// Checks the sids in order for an open resource. The first one found gets UnderAll,
        /// becomes the picked unit and receives OnHelp. A true result stops UnitHelp from trying
        /// anything else.
        /// </summary>
        bool GetResource(List<int> sids)
        {
            bool res = false;
            Unit ret = null;
            foreach (int sid in sids)
            {
                ret = AppManager.instance.GetOpenResource(sid);
                if (ret != null)
                {
                    Resource res1 = ret.GetComponent<Resource>();
                    res1.UnderAll();
                    res = true;
                    RaycastThrow.Instance.pickedUnit = ret.gameObject;
                    ret.OnHelp(new OnHelpParameter { Unit = ret });
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Comparison for sorting that puts the unit nearest the player's grid position first, by
        /// straight-line grid distance. A unit without a Replace compares equal to anything. E.g.
        /// with the player at (0,0), units at (3,4) and (1,1) are 5 and about 1.41 away, so the
        /// second sorts first.
        /// </summary>
        public static int CompareResourceHelp(Unit first, Unit second)
        {
            Vector2Int playerPos = RaycastSingle.GetPositionInGrid(true);
            Replace firstRep = first.replace;
            if (firstRep == null)
                return 0;
            Replace secondRep = second.replace;
            if (secondRep == null)
                return 0;

            Vector2 firstPos = firstRep.positionInGrid;
            Vector2 secondPos = secondRep.positionInGrid;

            float tempX = playerPos.x - firstPos.x;
            float tempY = playerPos.y - firstPos.y;
            float firstPositionInGrid = Mathf.Sqrt(tempX * tempX + tempY * tempY);

            tempX = playerPos.x - secondPos.x;
            tempY = playerPos.y - secondPos.y;
            float secondPositionInGrid = Mathf.Sqrt(tempX * tempX + tempY * tempY);

            if (firstPositionInGrid < secondPositionInGrid)
                return -1;
            else if (firstPositionInGrid > secondPositionInGrid)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// With an item, returns its tween unit sids. Without one, it returns the producers of
        /// material sid from the game data, or null when sid isn't listed. int.Parse throws when
        /// item is null and sid is not a number.
        /// </summary>
        List<int> getMaterialsSids(MissionItem item, string sid = "")
        {
            if (item != null)
            {
                return item.tweenUnitSid;
            }
            else if (GameData.GetModel<GameDataModel.MaterialProductorsDataModels>().Contains(int.Parse(sid)))
            {
                var producersList = GameData.GetModel<GameDataModel.MaterialProductorsDataModels>().GetMaterialProductors(int.Parse(sid)).Productors;
                List<int> converted = new List<int>();
                foreach (var el in producersList)
                {
                    converted.Add(el);
                }

                return converted;
            }

            return null;
        }

        /// <summary>
        /// Help escalates in order: an open resource, then a collection material, then a unit from
        /// FindUnitFromHelp, and finally the shop for zeroTween. A harvest event asks for a unit
        /// that is ready to collect.
        /// </summary>
        public void UnitHelp(MissionItem item, string eventStr = "", 
            int zeroTween = 0, string sid = "", string _controller = "")
        {
            List<int> sids = getMaterialsSids(item, sid);
            // Called with a material sid and no tween sid, the first producer becomes the shop
            // fallback; this reads sids[0], so the list must not be empty.
            if (zeroTween == 0 && sid != string.Empty)
            {
                zeroTween = sids[0];
            }

            bool res = this.GetResource(sids);
            if (res)
                return;

            bool collectionMaterial = this.FindCollectionMaterial();
            if (collectionMaterial)
                return;

            OnHelpParameterNew helpParam = HelperFactory.GetHelpParameter(_controller, eventStr);
            bool needCollect = false;
            if (eventStr == "harvest")
                needCollect = true;

            Unit firstTry = null;

            UnitSearchResult result = FindUnitFromHelp(sids, needCollect, string.Empty, string.Empty, helpParam);
            firstTry = result.unit;

            if(result.delegateCalled)
                return;

            if (firstTry != null)
            {
                string mItemSid = item != null ? item.missionId.ToString() : string.Empty;
                // A blocked unit ends the help with nothing shown.
                if (firstTry.replace.isBlocked)
                    return;

                RaycastThrow.Instance.pickedUnit = firstTry.gameObject;

                firstTry.OnHelp(new OnHelpParameter
                {
                    QuestID = mItemSid,
                    Unit = firstTry, Collect = needCollect
                });
            }
            else
            {
                // Visible storage items open the shop directly. Others open the simple shop
                // window, which adds no close hook because the item isn't visible.
                bool isVisibleItem = GameData.GetModel<GameDataModel.StorageDataModel>().GetData(zeroTween).Visible;
                if (isVisibleItem)
                {
                    GoToShop(zeroTween);
                }
                else
                    OpenShopWindow(zeroTween);
            }
        }

        bool FindCollectionMaterial()
        {
            bool res = false;
            return res;
        }

        /// <summary>
        /// Search outcome: unit is null when nothing matched. delegateCalled means a filter's
        /// delegate already acted on the unit, and UnitHelp then stops.
        /// </summary>
        public class UnitSearchResult
        {
            public Unit unit;
            public bool delegateCalled;

            public UnitSearchResult()
            {
                unit = null;
                delegateCalled = false;
            }
        }


    }
}
