/*
 * ScriptableObject holding a scene's name, id, shop item types and a show-all-shop-items flag.
 */
using UnityEngine;

public class SceneConfigDataModel: ScriptableObject {

	public string SceneName;
	public string SceneID;
	public ShopItemType[] ShopItemTypes;
	public bool ShowAllShopItems;
}
