/*
 * Static helpers for an isometric scene: world/grid conversion, ISortable comparers for UI grids,
 * a Hashtable builder, iTween punch shortcuts, and help routing for materials and zones.
 * HelperSearch walks a material's productors and tries, in order, an open resource, a unit search,
 * a collection window, the GoToShop check, and on the treasure island world a travel window
 * through HelpManager.TravelHelp. It then raises DoubleHelpEvent with the outcome. IsRectangleOut
 * reports which sides of one UI rect pass outside another.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public static class Helper {
	/// <summary>
	/// Each side is its own bit, so results combine with |; a value of 0 means no side is out.
	/// </summary>
	[Flags]
	public enum Corners {
		Top			= 1 << 0,
		Left		= 1 << 1,
		Bottom	= 1 << 2,
		Right		= 1 << 3
	};

	/// <summary>
	/// Raised at the end of every HelperSearch call with the material sid and whether any route
	/// succeeded.
	/// </summary>
	public static System.Action<int, bool> DoubleHelpEvent;

	/// <summary>
	/// Inverse of Grid2World using the same 0.44175 and 0.24225 steps: world (0.44175, 0.72675)
	/// gives y = 3 + 1 = 4 and x = 3 - 1 = 2. Results are not rounded, so points inside a cell give
	/// fractions.
	/// </summary>
	public static Vector2 World2Grid(Vector3 point){
		return new Vector2 {
			y = (point.y/0.24225f + point.x/0.44175f),
			x = (point.y/0.24225f - point.x/0.44175f),
		};
	}

	/// <summary>
	/// Each grid coordinate is cut to the integer part of its absolute value first: cell (2, 4)
	/// gives x = (4 - 2) * 0.44175 / 2 = 0.44175 and y = 6 * 0.24225 / 2 = 0.72675, and (-2.7, 4)
	/// maps the same way.
	/// </summary>
	public static Vector3 Grid2World(float grid_x, float grid_y){
		return new Vector3 {
			x = ((int)Mathf.Abs(grid_y) - (int)Mathf.Abs(grid_x))*0.44175f / 2.0f,
			y = ((int)Mathf.Abs(grid_y) + (int)Mathf.Abs(grid_x))*0.24225f / 2.0f,
			z = 0f,
		};
	}
	
	/// <summary>
	/// Ascending by SortOrder; equal orders, or an item without an ISortable component, compare as
	/// 0.
	/// </summary>
	public static int SortUIGrid(Transform item1, Transform item2)
	{
		var a = item1.GetComponent<ISortable>();
		var	b = item2.GetComponent<ISortable>();
		
		var result = 0;
		if (a != null && b != null)
		{
			if(a.SortOrder > b.SortOrder)
			{
				result = 1;
			}
			else if(a.SortOrder < b.SortOrder)
			{
				result = -1;
			}
		}

		return result;
	}
	
	/// <summary>
	/// Same checks with the signs swapped, giving descending SortOrder.
	/// </summary>
	public static int SortUIGridReverse(Transform item1, Transform item2)
	{
		var a = item1.GetComponent<ISortable>();
		var	b = item2.GetComponent<ISortable>();
		
		var result = 0;
		if (a != null && b != null)
		{
			if(a.SortOrder < b.SortOrder)
			{
				result = 1;
			}
			else if(a.SortOrder > b.SortOrder)
			{
				result = -1;
			}
		}
		
		return result;
	}

	/// <summary>
	/// Arguments alternate key, value; an odd count logs an error and returns null, no arguments
	/// give an empty table, and a repeated key makes Hashtable.Add throw.
	/// </summary>
	public static Hashtable Hash(params object[] args) 
	{
		Hashtable hashTable = new Hashtable(args.Length/2);
		if (args.Length %2 != 0) {
			Debug.LogError("Helper.Hash: Hash requires an even number of arguments!");
			return null;
		}else{
			for(int i = 0; i < args.Length-1; i+=2){
				hashTable.Add(args[i], args[i+1]);
			}
			return hashTable;
		}//if
	}//Hash

	public static void TweenPunchScale(List<GameObject> objs, float dx = 0.08f)
	{
		foreach(var obj in objs)
		{
			iTween.PunchScale(obj, iTween.Hash("x", dx, "time", 0.8f));
		}
	}

	public static void TweenPunchScale(GameObject obj, Vector2 scaleVector)
	{
		iTween.PunchScale(obj, iTween.Hash("x", scaleVector.x, "y", scaleVector.y, "time", 0.8f));
	}

	/// <summary>
	/// Punches in local space, which the list overload below does not request.
	/// </summary>
	public static void TweenPunchPosition(GameObject obj, Vector2 offset)
	{
		iTween.PunchPosition(obj, iTween.Hash("x", offset.x, "y", offset.y, "time", 0.8f, "space", Space.Self));
	}

	public static void TweenPunchPosition(List<GameObject> objs, float dx)
	{
		foreach(var obj in objs)
		{
			iTween.PunchPosition(obj, iTween.Hash("x", dx, "time", 0.8f));
		}
	}
	
	/// <summary>
	/// Only reports whether searchedSid is sold in the current land's shop: the world name is
	/// parsed as the land id, and a match needs a category listed in the scene's ShopItemTypes and
	/// an item that is energy-typed or bundled, and visible.
	/// </summary>
	public static bool GoToShop(int searchedSid){
		bool succeed = false;
		
		ShopWindowController shop = WindowManager.instance.GetWindow<ShopWindowController>(WindowUtility.shopWindow);
		string worldName = WorldManager.instance.currentWorldName;
		DictInt_DictIntInt sids = GameData.GetModel<GameDataModel.LandsDataModel>().GetLand(Int32.Parse(worldName)).Shop;
		ShopItemType[] shopItemTypes = SceneConfigManager.CurrentSceneConfig.ShopItemTypes;
		
		foreach (var shopItemType in sids.Keys){
			DictInt_Int currentSids = sids[shopItemType];
			// Enum.Parse accepts a numeric string even when no member has that value, so IsDefined
			// is checked next.
			ShopItemType currentshopItemType = (ShopItemType)Enum.Parse(typeof (ShopItemType), shopItemType.ToString ());
			
			bool isCurrentWorldSupportShopItemType = shopItemTypes.Contains(currentshopItemType);
			bool isExistsCategory = Enum.IsDefined(typeof(ShopItemType), currentshopItemType);
			if(!isExistsCategory || !isCurrentWorldSupportShopItemType){
				continue;
			}
			
			List<KeyValuePair<int, int>> item = new List<KeyValuePair<int, int>>();
			foreach(var mSid in currentSids.Keys){
				if(searchedSid != mSid){
					continue;
				}
				try{
					bool isEnergy = GameData.GetModel<GameDataModel.StorageDataModel>().GetStorageType(mSid) == "energy";
					bool isBundle = AssetBundleLoader.instance.ContainsInbundles(mSid);
					if(!isBundle && !isEnergy)
						continue;
					
					bool isVisible = GameData.GetModel<GameDataModel.StorageDataModel>().IsVisible(mSid);
					if(!isVisible)
						continue;
				}catch(Exception exception){
					// A failed storage lookup is logged with sid and category and skips only that
					// sid.
					Debug.LogException(exception);
					Debug.Log (string.Format("Item with sid: {0}, category: {1}_{2} not found in Storage", mSid, (int)currentshopItemType, currentshopItemType));
					continue;
				}
				
				// Any nonzero stored value means premium; a non-premium item with order 12 ends
				// with 5012.
				bool isPremium           = Convert.ToBoolean(Int32.Parse(currentSids[mSid].ToString()));
				int order 			    = GameData.GetModel<GameDataModel.StorageDataModel>().GetOrder(mSid);
				
				if(!isPremium)
					order += 5000;
				
				int key = mSid;
				item.Add(new KeyValuePair<int, int>(key, order));
				succeed = true;
				// A match ends only this category's scan; the outer loop still visits the other
				// categories.
				break;
			}
		}
		
		return succeed;
	}
	
	/// <summary>
	/// Each fallback step runs only while succeed is false; a material with no productor entry just
	/// raises DoubleHelpEvent with false.
	/// </summary>
	public static void HelperSearch(int matSid){
		bool succeed = false;
		
		var storage = GameData.GetModel<GameDataModel.StorageDataModel>();
		var productors = GameData.GetModel<GameDataModel.MaterialProductorsDataModels>();
		//DEBUG
		if(productors.Contains(matSid)){
			var materialProductors = productors.GetMaterialProductors(matSid).Productors;
			var productorsArray = materialProductors.Select(sid => sid).ToList();
			Debug.LogWarning("Sid: " + matSid + " productor: "+Lang.GetTitle(productorsArray[0]));
		}else{
			Debug.LogWarning("Sid: " + matSid + " No productor");
		}
		if(productors.Contains(matSid)){
			WindowManager.instance.ClearQueue();
			var materialProductors = productors.GetMaterialProductors(matSid).Productors;
			var productorsArray = materialProductors.Select(sid => sid).ToList();

			// An already open resource among the productors is preferred and gets UnderAll called;
			// otherwise the unit search runs.
			Unit obj = AppManager.instance.GetOpenResource(productorsArray);
			if(obj != null) {
				Resource resource = obj.GetComponent<Resource>();
				resource.UnderAll();
			} else {
				var result = SearchUnit.SearchUnitModule.Instance.FindUnitFromHelp(productorsArray, false, 
				                                                                   matSid.ToString());
				obj = result.unit;
			}

			// Unity's bool check is false for null and destroyed objects; the unit becomes the
			// picked unit and gets OnHelp with JSON such as {"target" : [7]} for material 7.
			if(obj) {
				RaycastThrow.Instance.pickedUnit = obj.gameObject;
				OnHelpParameter param = new OnHelpParameter() {
					QuestID  = string.Empty,
					jsonData = LitJson.JsonMapper.ToObject("{\"target\" : [" + matSid.ToString() + "]}")
				};
				obj.OnHelp(param);
				succeed = true;
			}
			
			if(!succeed) {
				// Every productor of storage type Collection queues its own collection window; the
				// loop does not stop at the first.
				for(int i = 0; i < materialProductors.Count; ++i){
					if(storage.GetData(materialProductors[i]).Type == "Collection"){
						var tempTable = new Hashtable();
						tempTable.Add("highlight", matSid.ToString());
						Hashtable table = tempTable;
						WindowManager.instance.AddWindowToQueue(WindowUtility.collectionWindow, WindowPriority.Normal, table);
						succeed = true;
					}
				}
			}
			// The shop window is queued before checking, so it stays queued even if GoToShop
			// matches no productor.
			if(!WorldManager.instance.IsTreasureIslandWorld && !succeed && 
			   materialProductors.Count > 0) {
				WindowManager.instance.AddWindowToQueue(WindowUtility.shopWindow, WindowPriority.Normal, null);
				foreach(int sid in materialProductors) {
					succeed = GoToShop(sid);
					if(succeed)
						break;
				}
			}
			// TravelHelp is registered even when the territory is null; the travel window is
			// queued only for a known territory.
			if(WorldManager.instance.IsTreasureIslandWorld && !succeed) {
				int searchedSid = matSid;
				if(productors.Contains(matSid)){
					searchedSid = productors.GetMaterialProductors(matSid).Productors.First();
				}
				string territory_sid = TerritoryManager.Instance.TerritoryOfMat(searchedSid.ToString());
				HelpManager.Instance.TravelHelp(territory_sid, matSid.ToString());
				if((territory_sid != null))
				{
					var tempTable = new Hashtable();
					tempTable.Add("highlight", territory_sid);
					tempTable.Add("title", territory_sid);
					Hashtable table = tempTable;
					WindowManager.instance.AddWindowToQueue(WindowUtility.travelWindow, WindowPriority.Normal, table);
					succeed = true;
				}
			}
		}
		if(DoubleHelpEvent!=null){
			DoubleHelpEvent(matSid, succeed);
		}
	}

	/// <summary>
	/// Passes the zone id and its land to OnHelp on every island unit.
	/// </summary>
	public static void ZoneHelp(int zone_id)
	{
		var models = GameData.GetModel<GameDataModel.ZonesDataModel>();
		var currentZoneData = models.GetZone(zone_id);
		int current_land = currentZoneData.land;
		foreach(var unit in UserControllerManager.instance.Islands)
		{
			unit.OnHelp(zone_id, current_land);
		}
	}

	/// <summary>
	/// Same travel table HelperSearch builds for treasure island help: the sid is both highlight
	/// and title.
	/// </summary>
	public static void TerritoryHelp(string sid)
	{
		var tempTable = new Hashtable();
		tempTable.Add("highlight", sid);
		tempTable.Add("title", sid);
		Hashtable table = tempTable;
		WindowManager.instance.AddWindowToQueue(WindowUtility.travelWindow, WindowPriority.Normal, table);	
	}

	/// <summary>
	/// Corner 1 gives the left and top edges, corner 3 the right and bottom; a target sticking out
	/// left and top returns Left | Top, value 3.
	/// </summary>
	public static Corners IsRectangleOut(UIRect baseRect, UIRect targetRect)
	{
		Corners outCorners = 0;
		if(targetRect.worldCorners[1].x < baseRect.worldCorners[1].x) {
			outCorners |= Corners.Left;
		}
		if(targetRect.worldCorners[1].y > baseRect.worldCorners[1].y) {
			outCorners |= Corners.Top;
		}
		if(targetRect.worldCorners[3].x > baseRect.worldCorners[3].x) {
			outCorners |= Corners.Right;
		}
		if(targetRect.worldCorners[3].y < baseRect.worldCorners[3].y) {
			outCorners |= Corners.Bottom;
		}

		return outCorners;
	}
}
