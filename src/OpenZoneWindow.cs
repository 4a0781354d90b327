/*
 * Window that opens a locked island zone. OpenWindow parses the zone sid and calls Initialization,
 * which builds the requirement map, spawns one construction item per requirement and hooks
 * UpdateButtons to stock changes. Click pays with materials, opens the zone and starts work on the
 * picked unit. ConfirmedOpenForGems pays the zone price instead and reports a quest action. Both
 * rely on RaycastThrow.Instance.pickedUnit still being the zone's unit. CloseWindow unhooks the
 * stock handler and clears spawned items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using LitJson;
using UnityEngine;

public class OpenZoneWindow : Window
{
	public UIButton openButton;
	public UISprite openButtonSprite;
	public UISprite backSprite;
	public bool enoughToOpen;
	public GameObject constructionItem;

	public UIScrollView scrollView;
	public int priceWhat;
	public int priceCount;

	public UILabel titleLabel;
	public UILabel openButtonLabel;
	
	public string ActiveBtnSpriteName;
	public string InActiveBtnSpriteName;
	
	private int zoneSid;

	private Dictionary<int, int> need;
	private JsonData recipeData;

	public void Initialization(int zoneSid)
	{
		this.zoneSid = zoneSid;
		
		// Each open adds this handler once, and CloseWindow removes it.
		Stock.OnStockUpdate += UpdateButtons;
		var data = GameData.GetModel<ZonesDataModel>().GetZone(zoneSid);
			
		titleLabel.text = data.Title;
		
		// Each entry overwrites the previous one, so with several price entries the last one is
		// kept.
		foreach(var priceItem in data.Price)
		{
			priceWhat = priceItem.Key;
			priceCount = priceItem.Value;
		}

		need = new Dictionary<int, int>();
		scrollView.transform.localPosition = new Vector3(0, -80f);
		scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
		
		// OrderBy on a bool puts false first, so currency requirements come before materials.
		foreach(var requireKey in data.require.Keys.OrderBy(c => !Stock.IsCurrency(c)))
		{
			var sid = requireKey;
			var count = data.require[requireKey];
			var sType = GameData.GetModel<GameDataModel.StorageDataModel>().GetData(sid).Type;
			
			// Zone-type requirements are neither shown nor charged.
			if(sType == "Zones") continue;
			
			need.Add(sid, count);
			var itemObject = NGUITools.AddChild(grid, constructionItem);
				
			var haveMatCount = Stock.instance.GetMaterialCount(sid).ToString();
			var isEnough = Stock.instance.CheckMaterial(sid, count);
				
			var itemScript = itemObject.GetComponent<ConstructionItem>();
			itemScript.Initialization(sid, count, isEnough, 0);
			
			// Tracked so ClearObjects removes the spawned items on close.
			objectsToClear.Add(itemObject);
		}
		
		UpdateButtons();
		TranslateLocales();
		
		ButtonsReposition();
	}

	private void TranslateLocales()
	{
		openButtonLabel.text = Lang.localeDictionary["flash:1382952379890"];
	}

	void ButtonsReposition()
	{
		// Layout depends on the requirement count. Example: 3 items use a 720-wide back with the
		// grid at x -200, and 5 or more use a 960-wide back with x -200.
		switch(need.Count)
		{
			case 1:
				backSprite.SetDimensions(720, 440);
				grid.transform.localPosition = new Vector3(0f, 62f);
				break;
			case 2:
				backSprite.SetDimensions(720, 440);
				grid.transform.localPosition = new Vector3(-100f, 62f);
				break;
			case 3:
				backSprite.SetDimensions(720, 440);
				grid.transform.localPosition = new Vector3(-200f, 62f);
				break;
			case 4:
				backSprite.SetDimensions(920, 440);
				grid.transform.localPosition = new Vector3((-300f), 62f);
				break;
			default:
				backSprite.SetDimensions(960, 440);
				grid.transform.localPosition = new Vector3((-200f), 62f);
				break;
		}
		grid.GetComponent<UIGrid>().Reposition();
		// Scrolling is only enabled when there are more than four requirements.
		if(need.Count <= 4)
		{
			scrollView.enabled = false;
		}
		else
		{
			scrollView.enabled = true;
		}
		
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Runs on every stock update: the button is enabled first, then disabled when the stock no
	/// longer covers every requirement.
	/// </summary>
	void UpdateButtons()
	{
		openButtonSprite.spriteName = ActiveBtnSpriteName;
		openButton.enabled = true;
		enoughToOpen = Stock.instance.CheckMaterial(need);
		if(!enoughToOpen)
		{
			openButtonSprite.spriteName = InActiveBtnSpriteName;
			openButton.enabled = false;
		}
	}

	public override void Click()
	{
		SoundManager.Instance.PlaySingle("Click");
		// Rechecked at click time because stock may have changed since the last update.
		enoughToOpen = Stock.instance.CheckMaterial(need);
		if (enoughToOpen)
		{
			var statData = new StatData { StatType = StatisticType.objects, Controller = "zone", Action = "open", Sid = zoneSid.ToString() };
			Stock.instance.TakeAll(need, statData);
		}
		else return;
		// The zone opens only after the materials are taken; an insufficient stock returns before
		// this point.
		var island = RaycastThrow.Instance.pickedUnit.GetComponent<Replace>().unitIsland;
		island.OpenIslandZone(zoneSid, true);

		var now = UnixTime.instance.GetNowTime();
		var unit = RaycastThrow.Instance.pickedUnit.GetComponentInChildren<Unit>();
		unit.StartWork(now, 0, "0");
		
		CloseWindow(false);
	}
	
	/// <summary>
	/// Charges the price chosen in Initialization and opens the zone without starting work on the
	/// unit.
	/// </summary>
	public void ConfirmedOpenForGems()
	{
		var stat = new StatData { StatType = StatisticType.objects, Controller = "zone", Action = "open", Sid = zoneSid.ToString() };
		Stock.instance.Take(priceWhat, priceCount, stat);

		var island = RaycastThrow.Instance.pickedUnit.GetComponent<Replace>().unitIsland;
		island.OpenIslandZone(zoneSid, true);

		CloseWindow(false);

		QuestManager.instance.CheckAction("world", "zone", zoneSid, 1, .5f);
	}
	
	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
		// A non-string value gives null here, and int.Parse then throws.
		var sid = contentParams["zoneSid"] as string;
		Initialization(int.Parse(sid));
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		if (transform.localScale.x < 1f)
		{
			transform.localScale = Vector3.one;
		}
		
		// Removes any spring motion left on the scroll view so the next open starts from rest.
		if (scrollView.GetComponent<SpringPanel>()) DestroyImmediate(scrollView.GetComponent<SpringPanel>());
		Stock.OnStockUpdate -= UpdateButtons;
		ClearObjects();
	}
}
