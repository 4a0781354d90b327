/*
 * Shows the plants the picked building can produce, with a recipe tip for a pressed item.
 * OpenWindow first reads the picked unit and outlines it, and only then runs Initialization, which
 * needs that unit's sid. Initialization gathers every visible plant at or below the player's level
 * plus the locked plants nearest to it, sorts them by level and spawns a PlantItem for each under
 * the grid. ShowTip and HideTip set the moveTip flag that keeps the Move coroutine placing the tip
 * each frame. CloseWindow restores the unit's materials and destroys the spawned items.
 */
using System; 
using System.Collections; 
using System.Collections.Generic; 
using System.Linq;
using GameDataModel; 
using UnityEngine; 
using UnityEngine.SceneManagement;


public class ProductFieldWindow : Window, IProductableWindow
{
	public const int ITEMS_PER_CONTAINER = 8;

	[SerializeField] private GameObject mainWindowObject;
	public UIScrollView scrollView;
	private GameObject anchorTransform;
	public GameObject plantItem;
	public GameObject recipeTipElement;
	public float timeToInitialization;
	public UILabel buildingTitle;
	public GameObject recipeTip;
	public UIGrid recipeTipGrid;
	public UISprite recipeTipBack;
	public UILabel recipeTipTitle;
	public UILabel recipeTipTime;
	public UILabel recipeTipNotification;
	public List<PlantItem> plantItems;
	private Transform itemTransform;
	private bool isFirstInit = true;
	private bool moveTip;
	private float windowWorldPosX;

	private Unit pickedUnit;

	/// <summary>
	/// Shared material of the unit's root renderer, read before the outline swap so that
	/// StopJumpAndShine can put it back on every non-Cloud renderer.
	/// </summary>
	private Material ownMat;
	public Material outlineMat;
	private SpriteRenderer[] unitRenders;

	private static GameDataModel.PlantDataModel _plantsData;

	/// <summary>
	/// Fetched on first access and kept in a static field, so every window instance shares one
	/// model.
	/// </summary>
	public static PlantDataModel plantsData
	{
		get
		{
			if (_plantsData == null)
			{
				_plantsData = GameData.GetModel<GameDataModel.PlantDataModel>();
			}

			return _plantsData;
		}
	}


	public SortedList<int, GameObject> sortList;
	public Vector2 delta;

	public class ProductionItem
	{
		public int sid { get; set; }
		public int lvl { get; set; }
	}

	List<ProductionItem> unsortedListSid;
	List<ProductionItem> sortedListSid;


	public UIScrollView ScrollView { get { return scrollView; } }
	public IPressableItem ProdItem(int key)
	{
		return plantItems[key];
	}

	public int ProdItemsCount { get { return plantItems.Count; } }


	public override void OpenWindow(int id, Hashtable contentParams = null)
	{

		base.OpenWindow(id);
		SetPickedUnit();
		Initialization();
		ScaleAnimation(mainWindowObject);
	}

	protected override void Initialization()
	{

		windowWorldPosX = gameObject.transform.position.x;

		StorageData currentStorage = GameData.GetModel<GameDataModel.StorageDataModel>().GetData(
			                             pickedUnit.sid);
		
		// Moves the scroll panel back to its left edge, resetting both its local x and its clip
		// offset so content and clipping stay aligned when the window reopens.
		var panel = grid.GetComponentInParent<UIPanel>();
		var localPos = panel.transform.localPosition;
		localPos.x = 0;
		panel.transform.localPosition = localPos;
		
		var clipOffset = panel.clipOffset;
		clipOffset.x = 0;
		panel.clipOffset = clipOffset;
		
		plantItems = new List<PlantItem>(plantsData.GetCount());
		sortList = new SortedList<int, GameObject>();

		unsortedListSid = new List<ProductionItem>();

		List<ProductionItem> tmpList = new List<ProductionItem>();

		// Smallest positive level gap seen so far, starting high; locked plants outside that gap
		// are dropped. For player level 5 and plants at levels 3, 7, 7 and 9: 3 is kept directly,
		// the first 7 sets the gap to 2, the second 7 joins it, and 9 (gap 4) is skipped.
		int maxLevel = 10000;
		StorageDataModel _storageDataModel = GameData.GetModel<StorageDataModel>();

		foreach (var key in plantsData.GetKeys())
		{

			if (!_storageDataModel.GetData(key).Visible)
				continue;
			int level = GameData.GetModel<PlantDataModel>().GetPlant(key).Level;
			int numLevels = level - UserManager.instance.userLevel;

			if (numLevels > 0)
			{

				if (numLevels == maxLevel)
				{
					tmpList.Add(new ProductionItem() { lvl = (int)level, sid = (int)key });

				}
				else if (maxLevel > numLevels)
				{

					tmpList = new List<ProductionItem>() { new ProductionItem() { lvl = level, sid = key } };
					maxLevel = numLevels;
				}
			}
			else
			{

				unsortedListSid.Add(new ProductionItem() { lvl = (int)level, sid = (int)key });

			}
		}


		// Appended after the reachable plants; OrderBy is stable, so plants of equal level keep
		// the order of GetKeys.
		unsortedListSid.AddRange(tmpList);

		sortedListSid =
			unsortedListSid
				.OrderBy(e => e.lvl)
				.ToList();



		CreatePlantItems();

		CenterItems centerComponent = GetComponent<CenterItems>();
		if (centerComponent != null)
		{
			centerComponent.Center();
		}

		grid.GetComponent<UIGrid>().repositionNow = true;
		grid.GetComponent<UIGrid>().Reposition();




		WindowLoadFullyEvent();
		SetLocales();
	}


	void SetLocales()
	{

		buildingTitle.text = Lang.GetTitle(pickedUnit.sid);
	}

	void CreatePlantItems()
	{
		
		foreach (ProductionItem item in sortedListSid)
		{
			var plItem = NGUITools.AddChild(grid, plantItem);
			plantItems.Add(plItem.GetComponent<PlantItem>());
			plItem.GetComponent<PlantItem>().Initialization(item.sid, item.lvl);

		}
	}

	/// <summary>
	/// Re-runs each existing item's Initialization with its stored sid and unlock level, so the
	/// items refresh without being recreated, and hides the tip at once.
	/// </summary>
	public void UpdateWindow()
	{

		foreach (PlantItem plItem in plantItems)
		{
			plItem.Initialization(plItem.sid, plItem.unlockLevel);
		}

		ResetTip();
		WindowLoadFullyEvent();
	}




	/// <summary>
	/// Waits for the end of the frame, so it reads the sortList created by Initialization, then
	/// fades and punches at most six entries with a 0.1 s stagger: the first starts at 0.1 s, the
	/// sixth at 0.6 s.
	/// </summary>
	IEnumerator PunchItems()
	{
		yield return new WaitForEndOfFrame();
		int i = 0;

		foreach (KeyValuePair<int, GameObject> d in sortList)
		{
			d.Value.GetComponent<UIWidget>().alpha = 0;
			TweenAlpha tween = d.Value.GetComponent<TweenAlpha>();
			tween.delay = 0.1f + 0.1f * i;
			tween.PlayForward();

			iTween.PunchPosition(
				d.Value.gameObject,
				iTween.Hash("y", 0.05f, "time", 1f, "delay", 0.1f + 0.1f * i, "easetype", iTween.EaseType.spring)
			);

			iTween.PunchScale(
				d.Value.gameObject,
				iTween.Hash("y", 0.3f, "time", 1f, "delay", 0.1f + 0.1f * i, "easetype", iTween.EaseType.spring)
			);

			i++;

			if (i > 5)
			{
				break;
			}
		}
	}

	private void Start()
	{
		// delta is set as a fraction of the screen and becomes pixels here, once; 0.1 on a
		// 1920-pixel-wide screen gives 192.
		delta.x *= Screen.width;
		delta.y *= Screen.height;
	}

	/// <summary>
	/// Direction from center to position in degrees, counter-clockwise from +x, between -180 and
	/// 180; a point straight above the center gives 90.
	/// </summary>
	private float GetAngle(Vector2 center, Vector3 position)
	{

		float angle = -Mathf.Atan2(center.y - position.y,
			             position.x - center.x) * Mathf.Rad2Deg;


		return angle;
	}

	public void UpdateTimeInitialization()
	{
		timeToInitialization = 0.25f;
	}

	void SetPickedUnit()
	{
		pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
		unitRenders = pickedUnit.GetComponentsInChildren<SpriteRenderer>();
		// Read before StartJumpAndShine, which also puts outlineMat on the root renderer; read
		// afterwards, it would no longer be the original material.
		ownMat = pickedUnit.GetComponent<SpriteRenderer>().sharedMaterial;
		StartJumpAndShine();

		StartCoroutine(PunchItems());
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		StopJumpAndShine();

		// The spawned items are destroyed so that the next Initialization starts from an empty
		// grid.
		foreach (Transform d in grid.transform)
		{
			Destroy(d.gameObject);
		}

		base.CloseWindow(CascadeClose);

	}


	public void ResetTip()
	{
		TweenAlpha tap = recipeTip.GetComponent<TweenAlpha>();

		if (tap != null)
		{
			tap.value = 0f;
		}
	}

	public void ShowTip(string fId, Transform itemTransform, int unlockLevel)
	{
		moveTip = true;
		// moveTip is set before the coroutine starts because ShowTipCoroutine returns at once when
		// it is false; the anchor is the first UI2DSprite under the item.
		this.itemTransform = itemTransform;
		anchorTransform = itemTransform.gameObject.GetComponentInChildren<UI2DSprite>().gameObject;

		StartCoroutine(ShowTipCoroutine(fId, unlockLevel));
	}

	public void HideTip()
	{
		moveTip = false;


		recipeTip.GetComponent<TweenAlpha>().PlayReverse();
	}

	private void OnDrag(Vector2 delta)
	{
		if (WorldManager.instance.IsMainWorld)
		{
			// The parameter shadows the field, hence this.delta. A total drag on either axis that
			// reaches the pixel threshold closes the window: with a threshold of (192, 108), a
			// 200-pixel horizontal drag gives 8 and closes it.
			Vector2 result = new Vector2(Math.Abs(UICamera.currentTouch.totalDelta.x) - this.delta.x, Math.Abs(UICamera.currentTouch.totalDelta.y) - this.delta.y);
			if (result.x >= 0 || result.y >= 0)
			{
				CloseWindow(false);
			}
		}
	}

	void OnClick()
	{
		if (WorldManager.instance.IsMainWorld)
		{
			StopJumpAndShine();
			CloseWindow(false);
		}
	}

	IEnumerator ShowTipCoroutine(string fId, int unlockLevel)
	{
		if (!moveTip)
		{
			yield break;
		}
		TweenAlpha tap = recipeTip.GetComponent<TweenAlpha>();

		tap.PlayForward();


		List<Transform> list = recipeTipGrid.GetChildList();
		foreach (Transform transform in list)
		{
			Destroy(transform.gameObject);
		}

		// fId must parse as an integer, or int.Parse throws before the tip is filled.
		var recipeTipTemp = GameData.GetModel<PlantDataModel>().GetPlant(int.Parse(fId));
		recipeTipTitle.text = Lang.GetTitle(int.Parse(fId));

		int count = 0;

		// A nonzero unlockLevel shows the unlock notice instead of the time and ingredients, and
		// count stays 0.
		if (unlockLevel != 0)
		{
			NGUITools.SetActive(recipeTipTime.transform.parent.gameObject, false);
			NGUITools.SetActive(recipeTipNotification.gameObject, true);
			recipeTipNotification.text = Lang.localeDictionary["flash:1494577162546"] + unlockLevel + Lang.localeDictionary["flash:1494577189688"];
		}
		else
		{
			NGUITools.SetActive(recipeTipNotification.gameObject, false);
			NGUITools.SetActive(recipeTipTime.transform.parent.gameObject, true);
			recipeTipTime.text = TimeConverter.timeToCuts(recipeTipTemp.LevelTime);

			List<int> materialKeys = new List<int>(recipeTipTemp.Price.Keys);
			count = materialKeys.Count;
			foreach (int key in materialKeys)
			{
				int price = recipeTipTemp.Price[key];
				GameObject recipeTipElementTmp =
					NGUITools.AddChild(recipeTipGrid.gameObject, recipeTipElement);
				UI2DSprite tipSprite = recipeTipElementTmp.GetComponent<UI2DSprite>();

				tipSprite.sprite2D = SpriteManager.instance.GetSprite(key);

				int count1 = Stock.instance.GetMaterialCount(key);


				if (count1 >= price)
				{
					recipeTipElementTmp.GetComponentInChildren<UILabel>().text = "" + price;
				}
				else
				{
					recipeTipElementTmp.GetComponentInChildren<UILabel>().text = "" + price;
				}
			}
		}
		recipeTipGrid.transform.localPosition = new Vector3(-15, -20, 0);
		recipeTipGrid.repositionNow = true;
		recipeTipGrid.Reposition();

		// Elements sit two to a row, rounding up, and the background drops 25 units per row: 3
		// materials give 2 rows and y = -50, while none gives 0.
		int numRows = (count + 1) / 2;
		recipeTipBack.transform.localPosition = new Vector3(0, -25 * (numRows));
		StartCoroutine(Move());
	}

	/// <summary>
	/// Runs every frame while moveTip is true. At exactly 0.75 units from the window neither fade
	/// branch fires. The tip sits 3·y above the anchor: 0.3 by default, 0.84 after overflowing the
	/// bottom and -0.63 after overflowing the top. Any overflow while the tip is visible restarts
	/// its scale from zero to full over 0.3 s.
	/// </summary>
	IEnumerator Move()
	{
		float x = -0.38f;
		float y = 0.1f;
		float tempOffsetY = transform.position.y;
		tempOffsetY += -0.2f;

		while (moveTip)
		{
			if (Math.Abs(anchorTransform.transform.position.x - windowWorldPosX) > 0.75f && anchorTransform.name != "newClone")
			{
				recipeTip.GetComponent<TweenAlpha>().PlayReverse();
			}
			else if (Math.Abs(anchorTransform.transform.position.x - windowWorldPosX) < 0.75f)
			{
				recipeTip.GetComponent<TweenAlpha>().PlayForward();
			}

			UIRect parentRect = transform.root.gameObject.GetComponent<UIRect>();
			UIRect windowRect = recipeTipBack.GetComponent<UIRect>();
			Helper.Corners corner = Helper.IsRectangleOut(parentRect, windowRect);
			float offsetX = anchorTransform.transform.position.x;
			float offsetY = anchorTransform.transform.position.y;
			bool needIncrease = false;
			if (corner == Helper.Corners.Right && corner > 0 && recipeTip.GetComponent<UIPanel>().alpha != 0f)
			{
				needIncrease = true;
				x = -0.38f;
			}
			if (corner == Helper.Corners.Left && corner > 0 && recipeTip.GetComponent<UIPanel>().alpha != 0f)
			{
				needIncrease = true;
				x = 0.38f;
			}
			if (corner == Helper.Corners.Bottom && corner > 0 && recipeTip.GetComponent<UIPanel>().alpha != 0f)
			{
				needIncrease = true;
				y = 0.28f;
			}
			if (corner == Helper.Corners.Top && corner > 0 && recipeTip.GetComponent<UIPanel>().alpha != 0f)
			{
				needIncrease = true;
				y = -0.21f;
			}

			recipeTip.transform.position =
				anchorTransform.transform.position + new Vector3(0, 3 * y, 0);

			if (needIncrease)
			{
				recipeTip.transform.localScale = Vector3.zero;
				Increase();
			}

			yield return null;
		}
	}

	void Increase()
	{
		iTween.ScaleTo(recipeTip, Vector3.one, 0.3f);
	}

	void StartJumpAndShine()
	{
		iTween.PunchScale(
			RaycastThrow.Instance.pickedUnit,
			iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.spring)
		);

		unitRenders = pickedUnit.GetComponentsInChildren<SpriteRenderer>();
		// The root renderer's main texture is set on the outline material of every non-Cloud
		// renderer, so the outlined sprites keep their picture.
		Texture mt = pickedUnit.GetComponent<Renderer>().material.GetTexture("_MainTex");

		foreach (var r in unitRenders)
		{
			if (r.tag != "Cloud")
			{
				r.material = outlineMat;
				r.material.SetTexture("_MainTex", mt);
			}
		}
	}

	public void StopJumpAndShine()
	{
		// Renderers are queried again rather than reusing the cached array; Cloud-tagged ones are
		// left untouched both when outlining and when restoring.
		unitRenders = pickedUnit.GetComponentsInChildren<SpriteRenderer>();
		foreach (var r in unitRenders)
		{
			if (r.tag != "Cloud")
			{
				r.material = ownMat;
			}


		}
	}
}
