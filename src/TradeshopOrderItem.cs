/*
 * One player's trade order row with up to three item slots. Initialization first resets every
 * slot, then reads the photo link, level, alias and items from the JSON. Each slot shows either an
 * empty label or the item with its cost, an owned/required count and, if unsold, a sell button.
 * RefreshItem is subscribed to Stock.OnStockUpdate so counts and button states follow the stock
 * until OnDisable unsubscribes it. Start downloads the photo in WaitLoad, so photoLink must
 * already be set by Initialization.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class TradeshopOrderItem : MonoBehaviour 
{
	public UITexture photo;
	public UILabel levelLabel;
	public GameObject[] sellButton;
	public GameObject[] itemObject;
	public UI2DSprite[] itemsSprite;
	public UILabel[] countLabel;
	public UILabel[] costLabel;
	public UILabel[] buyedLabel;
	public UILabel[] emptyLabel;
	
	string aka;
	string photoLink;
	string userId;
	int userLevel;
	JsonData orderData;
	
	/// <summary>
	/// Indexed by slot number 0 to 2, in the same order as the UI arrays.
	/// </summary>
	int[] sid = new int[3];
	int[] count = new int[3];
	int[] cost = new int[3];
	
	public void Initialization(string userId, JsonData orderData)
	{
		// Starts every slot with its item, button and empty label hidden and its bought label on.
		// The loop below turns on what each slot needs.
		DisableItem();
		// Subscribes on each Initialization call; OnDisable removes the handler.
		Stock.OnStockUpdate += RefreshItem;
		this.orderData = orderData;
		foreach (var data in buyedLabel)
		{
			data.text = Lang.localeDictionary["flash:1396612413334"];
		}
		foreach (var data in emptyLabel)
		{
			data.text = Lang.localeDictionary["flash:1407829337190"];
		}
		
		this.userId = userId;
		photoLink = orderData["photo"].ToString();
		// An empty link gets the default icon here. WaitLoad still sets the downloading icon and
		// requests the link afterwards.
		if (photoLink == string.Empty)
		{
			UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON, UniversalFriendManager.additionalState.NONE);
		}
		userLevel = int.Parse(orderData["level"].ToString());
		aka = orderData["aka"].ToString();
		if (aka == string.Empty  || aka == string.Empty)
		{
			aka = "Player";
		}
		// The tip is attached to the object three levels up, so the row must sit at that depth in
		// the hierarchy.
		this.photo.GetComponent<ClickTipOnCollider>().InitializationPhoto(gameObject.transform.parent.parent.parent.gameObject, aka);
		this.levelLabel.text = userLevel.ToString();
		
		sid[0] = 99;
		for (int i = 0; i < orderData["items"].Count; i++)
		{
			// A null JSON entry is an empty slot, and this branch only turns on its empty label.
			if (orderData["items"][i] == null)
			{
				NGUITools.SetActive(emptyLabel[i].gameObject, true);
			}
			else
			{
				sid[i] = int.Parse(orderData["items"][i]["sid"].ToString());
				count[i] = int.Parse(orderData["items"][i]["count"].ToString());
				cost[i] = int.Parse(orderData["items"][i]["cost"].ToString());
				// Any nonzero "sold" value counts as sold, and a sold slot keeps the sell button
				// hidden by DisableItem.
				bool sold = int.Parse(orderData["items"][i]["sold"].ToString()) == 0 ? false : true;				
				NGUITools.SetActive(buyedLabel[i].gameObject, false);
				NGUITools.SetActive(itemObject[i], true);
				if (!sold)
				{
					NGUITools.SetActive(sellButton[i], true);
					sellButton[i].GetComponentInChildren<UILabel>().text = Lang.localeDictionary["flash:1382952380277"];
				}
				itemsSprite[i].sprite2D = SpriteManager.instance.GetSprite(sid[i]);
				SpriteManager.MakeSpritePerfect(itemsSprite[i], 80, 80);
				costLabel[i].text = cost[i].ToString();
				int materialCount = Stock.instance.GetMaterialCount(sid[i]);
				// Shows owned over required, for example "3/5". Owning fewer than required, as
				// here, greys the button and disables its collider so it cannot be pressed.
				countLabel[i].text = materialCount.ToString() + "/" + count[i].ToString();
				if (sellButton[i].activeInHierarchy)
				{
					if (materialCount < count[i])
					{
						sellButton[i].GetComponentInChildren<UISprite>().spriteName = "GreyBttnSmal";
						sellButton[i].GetComponent<UIButton>().normalSprite = "GreyBttnSmal";
						sellButton[i].GetComponent<Collider>().enabled = false;
					}
					else
					{
						sellButton[i].GetComponentInChildren<UISprite>().spriteName = "YellowBttnSlicedSm";
						sellButton[i].GetComponent<UIButton>().normalSprite = "YellowBttnSlicedSm";
						sellButton[i].GetComponent<Collider>().enabled = true;
					}
				}
				// These checks use activeInHierarchy, so they only see the button and labels as
				// active while the row and its parents are active.
				if (!sellButton[i].activeInHierarchy && !emptyLabel[i].gameObject.activeInHierarchy)
				{
					NGUITools.SetActive(buyedLabel[i].gameObject, true);
				}
			}
		}
	}
	
	private void CreateErrorWindow()
	{
		string title = Lang.localeDictionary["flash:1382952379744"];
		string message = Lang.localeDictionary["flash:1416840433180"];
		
		GameObject go = RaycastThrow.Instance.pickedUnit.gameObject;
		int sid = 0;
		// Uses the picked unit's sid as the window's sprite, or 0 when the object has no Unit.
		if (go != null && go.GetComponent<Unit>() != null)
		{
			sid = go.GetComponent<Unit>().sid;
		}
		ButtonHoldWindow[] buttons = new ButtonHoldWindow[]
		{
			new ButtonHoldWindow(Lang.localeDictionary["flash:1382952380242"], SimpleArgs.button.OK)
		};
		Hashtable args = new Hashtable();
		args.Add("title", title);
		args.Add("message", message);		
		args.Add("buttons", buttons);
		args.Add("spriteID", sid);
		WindowManager.instance.AddWindowToQueue(WindowUtility.holdWindow, WindowPriority.Normal, args);
	}
	
	private void HoldWindow_CloseSimpleEvent(object sender, SimpleArgs e)
	{
	}
	
	
	
	private void DisableItem()
	{
		for (int i = 0; i < itemObject.Length; i++)
		{
			// The loop runs to itemObject.Length and uses the same index in the other arrays, so
			// each of them must be at least that long.
			NGUITools.SetActive(sellButton[i].gameObject, false);
			NGUITools.SetActive(itemObject[i].gameObject, false);
			NGUITools.SetActive(buyedLabel[i].gameObject, true);
			NGUITools.SetActive(emptyLabel[i].gameObject, false);
		}
	}
	
	public void RefreshItem()
	{
		// Re-reads the same orderData as Initialization, not new order data. Only the owned counts
		// and button states change; the sold flags are not read again.
		for (int i = 0; i < orderData["items"].Count; i++)
		{
			if (orderData["items"][i] == null)
			{
				NGUITools.SetActive(emptyLabel[i].gameObject, true);
			}
			else
			{
				sid[i] = int.Parse(orderData["items"][i]["sid"].ToString());
				count[i] = int.Parse(orderData["items"][i]["count"].ToString());
				cost[i] = int.Parse(orderData["items"][i]["cost"].ToString());
				int materialCount = Stock.instance.GetMaterialCount(sid[i]);
				countLabel[i].text = materialCount.ToString() + "/" + count[i].ToString();
				if (sellButton[i].activeInHierarchy)
				{
					if (materialCount < count[i])
					{
						sellButton[i].GetComponentInChildren<UISprite>().spriteName = "GreyBttnSmal";
						sellButton[i].GetComponent<UIButton>().normalSprite = "GreyBttnSmal";
						sellButton[i].GetComponent<Collider>().enabled = false;
					}
					else
					{
						sellButton[i].GetComponentInChildren<UISprite>().spriteName = "YellowBttnSlicedSm";
						sellButton[i].GetComponent<UIButton>().normalSprite = "YellowBttnSlicedSm";
						sellButton[i].GetComponent<Collider>().enabled = true;
					}
				}
				else if (!emptyLabel[i].gameObject.activeInHierarchy)
				{
					NGUITools.SetActive(buyedLabel[i].gameObject, true);
				}
			}
		}
	}
	
	public void SellItem(GameObject go)
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.waitToLoadWindow, WindowPriority.OverOtherWindows, null);
		SoundManager.Instance.PlaySingle("Click");
		// Button objects are named by slot number starting at 1, so a button named "1" maps to
		// slot 0.
		int number = int.Parse(go.name) - 1;
		
	}
	
	private void Sold(string answerString, int number)
	{
		// The reply's data.slot holds the item sid and count to take from stock. Despite the
		// names, count holds the sid and ssid holds this slot's cost.
		JsonData answer = JsonMapper.ToObject(answerString);
		answer = answer["data"]["slot"];
		int count = int.Parse(answer["sid"].ToString());
		int scount = int.Parse(answer["count"].ToString());
		int ssid = cost[number];
		
		Stock.instance.Take(count, scount);
		Stock.instance.Add(2, ssid);
		NGUITools.SetActive(sellButton[number], false);
		NGUITools.SetActive(buyedLabel[number].gameObject, true);
		WaitToLoadWindow.instance.CloseWindow(false);
	}
	
	void Start()
	{
		StartCoroutine(WaitLoad());
	}
	
	void OnDisable()
	{
		// Re-enabling the row does not subscribe again; only another Initialization call does.
		Stock.OnStockUpdate -= RefreshItem;
	}
	
	IEnumerator WaitLoad()
	{
		// The downloading icon stays until the request ends. On error it is replaced by the
		// default icon; on success the downloaded texture replaces it.
		UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DOWNLOADING, UniversalFriendManager.additionalState.NONE);
		WWW www = new WWW(photoLink);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			photo.mainTexture = www.texture;
		}
		else
		{
			UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON, UniversalFriendManager.additionalState.NONE);
		}
	}
}
