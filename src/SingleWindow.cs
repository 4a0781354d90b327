/*
 * Upgrade window for the building picked by the raycast. It reads the upgrade time for the current
 * level and the material needs for the next level from JSON, lists each need as a grid item, and
 * colors the upgrade button by whether stock covers those needs. While open it re-checks the
 * colors on every stock update. Clicking the active button takes the materials, starts the
 * building's timed work and clears the window queue. When stock falls short it opens a purchase
 * window or a simple window instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SingleWindow : Window 
{
	/// <summary>
	/// Maps material sid to the amount required for the next level; filled in Initialization and
	/// read by CheckButtonColor and Click.
	/// </summary>
	private Dictionary<int, int> need;
    public UIFont normFont;
    public UIFont greyFont;
    public GameObject upgradeButton;
	public GameObject constructionItem;
    public UILabel levelLabel;
    public UILabel constructUnitName;
    public int upgradeTime;
    public UILabel upgradeTimeLabel;

	private JsonData recipeData;

	private bool enoughToProduct;
	private UIScrollView scrollView;
	private int counter;
	private bool upgradeBttnActive;

    public static event Action  InactiveButtonClick;

	private void Initialization(JsonData data)
	{
		Unit pickedBuilding = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
		enoughToProduct = true;
		int currentLevel = pickedBuilding.unitLevel;
        levelLabel.text = Lang.localeDictionary["flash:1449051588959"];
        try {
			// Reads the time from req[currentLevel].t; any failure in the lookup or conversion
			// sets the time to 0.
			upgradeTime = System.Convert.ToInt32(data["req"][currentLevel]["t"].ToJson());
		}catch {
            upgradeTime = 0;
		}
		
        upgradeTimeLabel.text = TimeConverter.timeToCuts(upgradeTime);
		// From here data is the next level's material map. For example, key "4" with value "20"
		// becomes need[4] = 20, so keys and values must parse as integers.
		data = data["obj"][(currentLevel+1).ToString()];
		need = new Dictionary<int, int>();
        upgradeBttnActive = true;
        counter = 0;

		scrollView = grid.GetComponentInParent<UIScrollView>();
	    scrollView.transform.localPosition = new Vector3(0, -12, 0);
		scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0,0);
		grid.GetComponent<UIGrid>().Reposition();

		foreach (string key in data.Keys)
		{
			int key_int = int.Parse(key.ToString());
			int value_int = int.Parse(data[key].ToString());
			need.Add(key_int, value_int);

			bool tempCheck = Stock.instance.CheckMaterial(key_int, value_int);
			GameObject construction = NGUITools.AddChild(grid, constructionItem);

			construction.GetComponent<ConstructionItem>().Initialization(key_int, value_int, tempCheck,0);
			// Tracked in objectsToClear so ClearObjects removes the items on a successful click or
			// on close.
			objectsToClear.Add(construction);
            counter++;
        } 

		StartCoroutine("GridReposition");
        CheckButtonColor();
        // Unsubscribed in CloseWindow.
        Stock.OnStockUpdate += CheckButtonColor;
	}

	// don`t remove! Override method, two scrollViews needs this method
	public override IEnumerator GridReposition()
	{
        grid.GetComponent<UIGrid>().Reposition();
        grid.transform.localPosition = new Vector3(-17, 17, 0);
	    yield return new WaitForEndOfFrame();
		// Runs after a frame so the grid has repositioned. Scrolling is turned off with four or
		// fewer items and on with five or more.
		if (counter <= 4)
		{
			scrollView.enabled = false;
		}
		else 
		{
			scrollView.enabled = true;
		}
	}

    public void CheckButtonColor()
    {
        // Reflects the stock at each call. Enough gives full-color sprites and the normal font;
        // too little gives grey sprites, icons at alpha 80 and the time label at alpha 160.
        // upgradeBttnActive, set here, decides which branch Click takes.
        enoughToProduct = Stock.instance.CheckMaterial(need); 
        if (enoughToProduct)
        {
            upgradeButton.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = "YellowBttnSliced";
            upgradeButton.GetComponent<UIButton>().normalSprite = "YellowBttnSliced";
            upgradeBttnActive = true;
            upgradeButton.transform.GetChild(1).gameObject.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
            upgradeButton.transform.GetChild(3).gameObject.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
            upgradeTimeLabel.color = new Color32(255,255,255,255);
            upgradeTimeLabel.bitmapFont = normFont;

        }
        else
        {
            upgradeButton.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = "GreyBttnSliced";
            upgradeButton.GetComponent<UIButton>().normalSprite = "GreyBttnSliced";
            upgradeBttnActive = false;
            upgradeButton.transform.GetChild(1).gameObject.GetComponent<UISprite>().color = new Color32(255, 255, 255, 80);
            upgradeButton.transform.GetChild(3).gameObject.GetComponent<UISprite>().color = new Color32(255, 255, 255, 80);
            upgradeTimeLabel.color = new Color32(255, 255, 255, 160);
            upgradeTimeLabel.bitmapFont = greyFont;
        }
    }

    public override void Click()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (upgradeBttnActive)
        {
            // Checks stock again because it may have changed since the last color update.
            enoughToProduct = Stock.instance.CheckMaterial(need);
            if (enoughToProduct)
            {
                Unit pickedBuilding = RaycastThrow.Instance.pickedUnit.GetComponentInChildren<Unit>();
                Stock.instance.TakeAll(need, null);
                ClearObjects();
                // Adds upgradeTime to the current time in UnixTime's units; for example, now 1000
                // with upgradeTime 300 gives an end time of 1300.
                int now = UnixTime.instance.GetNowTime();
                int endTime = now + upgradeTime;
                QuestManager.instance.CheckAction(pickedBuilding.type, "reward", pickedBuilding.sid, 1, (0.5f));
                pickedBuilding.StartWork(endTime, 0, "0");
                AppManager.instance.EnableDisableCamera(false);
                WindowManager.instance.ClearQueue();
            }
            else
            {
                // If material 4 is among the needs and CheckMaterial(4) passes, its purchase
                // window opens; otherwise a default simple window opens.
                if (need.ContainsKey(4) &&
                   Stock.instance.CheckMaterial(4))
                {
                    WindowManager.instance.helper.
                        OpenPurchaseWindow(4, WindowPriority.Normal, null);
                }
                else
                {
                    WindowManager.instance.helper.
                        OpenSimpleWindow(0, WindowPriority.Normal, null, SimpleWindowType.Default);
                }

            }
        }
        else
        {
            // Reached when the button was greyed at the last stock check.
            InactiveButtonClick.Invoke();
        }

    }
	
	
    #region Override Methods

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
		// contentParams must hold a JsonData under "data", and Initialization also needs a picked
		// unit from the raycast.
		Initialization(contentParams["data"] as JsonData);
		gameObject.transform.localScale = Vector3.one;
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", .5f));
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
        Stock.OnStockUpdate -= CheckButtonColor;
        // Removes any running spring animation from the scroll view before the grid items are
        // cleared.
        if (scrollView.GetComponent<SpringPanel>())
        {
            DestroyImmediate(scrollView.GetComponent<SpringPanel>());
        }

		
		ClearObjects();
	}
    #endregion
}
