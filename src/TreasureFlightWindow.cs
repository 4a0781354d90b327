/*
 * Shows the materials needed to reach a territory and, once the stock covers them, spends them and
 * travels there. Initialization reads the storage entry and builds need plus one grid item per
 * material. It also sizes the background and subscribes CheckButtonState to stock updates.
 * CloseWindow unsubscribes, clears the items and re-enables the particles that Initialization hid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TreasureFlightWindow : Window
{
	
	public GameObject constructionItem;
	
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	
	public GameObject[] travelWindowParticles;
	
	public GameObject flyButton;
	public UILabel flyButtonLabel;
	public UISprite flyButtonSprite;
	public UISprite backSprite;
	
	
	public UIScrollView scroll;
	
	private Dictionary<int, int> stock;
	private Dictionary<int, int> need;
	
	private int itemsCount;

	private JsonData data;
	private int sid;
	private bool enoughToOpen = false;
	private bool upgradeBttnActive=false;

	public static event System.Action InactiveButtonClick;
	
	public void Initialization(int sid)
	{
		foreach (GameObject gb in travelWindowParticles)
		{
			NGUITools.SetActive (gb, false);
		}
		
		flyButtonLabel.text = Lang.localeDictionary ["flash:1382952380219"];
		this.sid = sid;
		data = GameData.instance.jsonData["storage"][sid.ToString()];
		enoughToOpen = true;
		
		var sessionData = MiniJSON.Json.Deserialize(data.ToJson()) as Dictionary<string, object>;
		
		titleLabel.text = (string)sessionData["title"];
		descriptionLabel.text = (string)sessionData["description"];
	    
		stock = Stock.instance.GetStock(false);

		need = new Dictionary<int, int>();
		
		// Requirements come from "require" when present and from "charge" otherwise. data is
		// replaced by that sub-object, so title and description are the only fields read from the
		// full entry.
		if (data.Keys.Contains("require")){
			data = data["require"];
		}else{
			data = data["charge"];
		}
		
		var keys = data.Keys;
		itemsCount = 0;
		
		foreach (var key in keys)
		{

			var materialType = int.Parse(key.ToString());
			// The count is read by position, relying on data.Keys keeping the same order as index
			// access. For {"5":3,"9":1}, key "5" reads data[0]=3 and key "9" reads data[1]=1.
			var materialCount = int.Parse(data[itemsCount].ToString());
			
			//нехватает материалов
			bool isSufficient = false;
			
			// This per-item flag uses the stock snapshot taken above, while the button state is
			// checked separately against live stock.
			if (stock.ContainsKey(materialType) && stock[materialType]>=materialCount){
				isSufficient = true;
			}
			
			need.Add(materialType, materialCount);
			
			GameObject obj = constructionItem;
			obj = NGUITools.AddChild(grid, obj);		
			obj.GetComponent<ConstructionItem>().Initialization(materialType, materialCount, isSufficient);
			// Tracking the child in objectsToClear lets ClearObjects remove it on close.
			objectsToClear.Add(obj);
			
			itemsCount ++;		
		}
		

		// Width follows the item count: 1 or 2 items give 534, 3 give 700, more than 3 give 875,
		// and 0 leaves the size unchanged. Height stays 366.
		switch (itemsCount){
			case 1: backSprite.SetDimensions(534, 366); break;
			case 2: backSprite.SetDimensions(534, 366); break;
			case 3: backSprite.SetDimensions(700, 366); break;
		}
		
		if (itemsCount > 3){
			backSprite.SetDimensions(875, 366); 
		}
		StartCoroutine(GridRepos());
		CheckButtonState();
		Stock.OnStockUpdate += CheckButtonState;
	}
	
	public void CheckButtonState()
	{
		enoughToOpen = Stock.instance.CheckMaterial(need);
		
		if (enoughToOpen){
			flyButtonSprite.spriteName = "YellowButton";
			flyButton.GetComponent<UIButton>().normalSprite = "YellowButton";
			upgradeBttnActive = true;
		}
		else{
			flyButtonSprite.spriteName = "GreyButtonSoft";
			flyButton.GetComponent<UIButton>().normalSprite = "GreyButtonSoft";

			upgradeBttnActive = false;
		}
	}

	public override void Click()
	{
		
		if (upgradeBttnActive)
		{
		SoundManager.Instance.PlaySingle("Click");
		// Stock is checked again right before TakeAll, so materials are spent only if the full
		// need is present at click time.
		enoughToOpen = Stock.instance.CheckMaterial(need);
		
		if (enoughToOpen)
		{
			Stock.instance.TakeAll(need);
			CloseWindow();
			
			WindowManager.instance.GetWindow(WindowUtility.travelWindow).CloseWindow();

            // Besides closing the travel window, its queued entry is removed by WindowId before
            // the territory loads.
            WindowManager.instance.RemoveWindowFromQueue(WindowManager.instance.windowsInstances[WindowUtility.travelWindow].WindowId);

            TravelManager.instance.LoadTerritoryWithTravelWindow(sid.ToString(), TravelType.ToOwnIsland);
		}else{
			Debug.LogWarning(" Нет материалов ");
		}
		
		}else{
			InactiveButtonClick();
		}
	}
	
	private IEnumerator GridRepos()
	{
		// Each end-of-frame wait separates layout steps. First the grid is repositioned. Then the
		// panel's x position and clip offset are zeroed so the list starts at its left edge. Last,
		// scrolling is enabled only for more than 3 items.
		yield return new WaitForEndOfFrame();
		scroll.ResetPosition();
		grid.GetComponent<UIGrid>().Reposition();
		grid.GetComponent<UIGrid>().repositionNow = true;
		yield return new WaitForEndOfFrame();
		 UIPanel scrollViewPanel = grid.GetComponentInParent<UIPanel>();
		 var temp = scrollViewPanel.transform.localPosition;
		 temp.x = 0;
		 scrollViewPanel.transform.localPosition = temp;
		 Vector2 tempOffset = scrollViewPanel.clipOffset;
		 tempOffset.x = 0;
		 scrollViewPanel.clipOffset = tempOffset;
		yield return new WaitForEndOfFrame();
		 if (itemsCount > 3){
			scroll.enabled = true;
		 }else{
			scroll.enabled = false;
		}	
	}
	
	public override void OpenWindow (int id,Hashtable contentParams)
	{
		base.OpenWindow(id,null);
		
		// contentParams must hold a boxed int under "sid".
		var materialSid = (int)contentParams["sid"];
		Initialization(materialSid);
		iTween.ScaleFrom(this.gameObject,iTween.Hash("scale",Vector3.zero,"time",0.5f));
	}

	public override void CloseWindow (bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		Stock.OnStockUpdate -= CheckButtonState;
		ClearObjects();
		
		if (transform.localScale.x < 1){
			transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		foreach (GameObject gb in travelWindowParticles)
		{
			NGUITools.SetActive (gb, true);
		}
	}
}
