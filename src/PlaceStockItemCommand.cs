/*
 * Places a stock item into the world. Execute closes the stock window, resolves which unit to
 * spawn and asks PrefabsManager to load it. CreateUnit runs as the load callback: it spawns a
 * duplicate at the grid position under the pointer and hands it to the replace flow. The two
 * fields carry the sids into that callback, so they must be set before TryLoadUnit.
 */
using System;
using UnityEngine;

public class PlaceStockItemCommand
{
	private int _itemSid;
	private int _priceWhat;

	public void Execute(int itemSid)
	{
		WindowManager.instance.GetWindow(WindowUtility.stockWindow).CloseWindow(false);

		// For example, a material with sid 42 whose ConvertOnSetUp is 500 spawns unit 500, while
		// _priceWhat keeps 42.
		var convertedSid = ConverItemOnSetUp(itemSid);
		_itemSid = convertedSid == 0 ? itemSid : convertedSid;

		_priceWhat = itemSid;

		PrefabsManager.instance.TryLoadUnit(_itemSid, CreateUnit);
	}

	private int ConverItemOnSetUp(int sid)
	{
		var _materialsData = GameData.GetModel<GameDataModel.MaterialsDataModel>();
		if(_materialsData.Contains(sid))
		{
			var material = _materialsData.GetMaterial(sid);
			if(material.ConvertOnSetUp != 0)
			{
				return material.ConvertOnSetUp;
			}
		}

		return sid;
	}

	private void CreateUnit()
	{
		var positionInGrid = RaycastSingle.GetPositionInGrid(true);

		const int count = 1; // item count
		const int packs = 1; // packs count
		GameObject dublicate = DuplicateManager.instance.DuplicateUnit(positionInGrid, true, _itemSid, _priceWhat, count, packs);
		var replace = dublicate.GetComponentInChildren<Replace>();

		replace.fromShopOrStock = true;

		replace.isStart = true;
		MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(dublicate, false);

		RaycastThrow.Instance.activeUnitForReplace = replace.gameObject;
	}
}
