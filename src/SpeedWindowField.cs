/*
 * Window for a field tile that is growing a crop. It shows the crop, the remaining time, the
 * progress and the fertilizer in stock, and sells a pack of fertilizer for material 3.
 * Initialization takes the FieldTile from RaycastThrow, fills the labels and starts UpdateState,
 * which polls workTime every second and, once it reaches zero, clicks the tile and closes.
 * OpenWindow subscribes to Stock.OnStockUpdate so the shown count follows the stock, and
 * CloseWindow removes that handler. A click, or a drag past a threshold set relative to the
 * screen, also closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpeedWindowField : Window
{
   #region Form Fields
   [SerializeField]
   private GameObject mainWindowObject;

   public GameObject buyButton;
   public UILabel craftName;
   public UILabel leftTimeLabel;
   public UILabel buyPriceLabel;
   public UILabel buyLabel;
   public UILabel storageLabel;
   public UILabel fertilizeOnStockCount;
   public UILabel fertilizeLabel;
   public UISprite fertilizeBackground;
   public BoxCollider fertilizeButtonCollider;
   public UIButton fertilizeButton;
   public UISprite progressBar;
   public UI2DSprite plantIcon;
   /// <summary>
   /// The inspector sets delta as fractions of the screen size, and Start converts it to pixels
   /// once.
   /// </summary>
   public Vector2 delta;
   private int startTime;
   private int finishTime;
   private int leftTime;
   private float allTime;

   /// <summary>
   /// A purchase costs buyFertilizePrice of material 3 and adds inOnePackCount units of
   /// fertilizeSid.
   /// </summary>
   private const int fertilizeSid = 109;
   private int buyFertilizePrice = 5;
   private int inOnePackCount = 10;
   private FieldTile pickedUnit;
   private int pickedUnitSid;
   private SpriteRenderer spriteRenderer;
   public bool IsClickedBuy { get; set; }
   #endregion

   private void Initialization(int startTime, int finishTime)
   {
      // The as cast gives null for units that are not FieldTile, and the next line then throws.
      pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>() as FieldTile;
      pickedUnitSid = pickedUnit.sid;
      this.startTime = startTime;
      this.finishTime = finishTime;

      // The crop name is set only while work time remains; otherwise the label keeps its earlier
      // text.
      if (pickedUnit.workTime > 0)
         craftName.text = Lang.GetTitle(pickedUnit.outSid);

      RefreshFertilizeButton();
      SetPlantIcon();
      RefreshFertilizeCount();
      SetLocales();
      StartCoroutine(UpdateState());
   }

   public override void OpenWindow(int id, Hashtable contentParams)
   {
      base.OpenWindow(id);
      Initialization((int)contentParams["startTime"], (int)contentParams["finishTime"]);
      ScaleAnimation(mainWindowObject);
      Stock.OnStockUpdate += RefreshFertilizeCount;
   }

   public override void CloseWindow(bool CascadeClose = false)
   {
      base.CloseWindow(CascadeClose);

      if (transform.localScale.x < 1)
         transform.localScale = new Vector3(1, 1, 1);


      Stock.OnStockUpdate -= RefreshFertilizeCount;
   }

   public void Search()
   {
      SoundManager.Instance.PlaySingle("Click");
      Others.FindManager.Find(fertilizeSid);
   }

   public void CreateHand()
   {
      pickedUnit.CreateHand(pickedUnit, fertilizeSid, Hand.HandStates.Feed);
   }

   public IEnumerator UpdateState()
   {
      // allTime is a float so that the division below is not integer division. Example: a range of
      // 120 with workTime 30 gives a fill of 1 - 0.25 = 0.75.
      allTime = (finishTime - startTime);

      do
      {
         leftTime = pickedUnit.workTime;
         progressBar.fillAmount = 1 - (leftTime / allTime);
         leftTimeLabel.text = TimeConverter.timeToString(leftTime);
         // The loop waits only while time is left, so a workTime of zero exits at once.
         if (leftTime > 0)
            yield return new WaitForSeconds(1);
      } while (leftTime > 0);

      pickedUnit.Clicked();
      CloseWindow();
   }

   private void RefreshFertilizeButton()
   {
      // The button uses the yellow sprite when CheckMaterial reports fertilizer, and the gray
      // sprite otherwise.
      if (Stock.instance.CheckMaterial(fertilizeSid))
      {
         fertilizeBackground.spriteName = YellowButtonSpriteName;
         fertilizeButton.normalSprite = YellowButtonSpriteName;
      }
      else
      {
         fertilizeBackground.spriteName = GrayButtonSpriteName;
         fertilizeButton.normalSprite = GrayButtonSpriteName;
      }
   }

   private void RefreshFertilizeCount()
   {
      if (Stock.instance.CheckMaterial(fertilizeSid))
      {
         fertilizeOnStockCount.color = Color.white;
         fertilizeOnStockCount.text = Stock.instance.GetMaterialCount(fertilizeSid).ToString();
      }
      else
      {
         fertilizeOnStockCount.color = Color.red;
         fertilizeOnStockCount.text = "0";
      }
   }

   private void SetPlantIcon()
   {
      // ExtraInfo is parsed as a plant id, and int.Parse throws on non-numeric text. The icon
      // comes from the plant's first output key.
      GameDataModel.PlantData pData = GameData.GetModel<GameDataModel.PlantDataModel>().GetPlant(int.Parse(pickedUnit.ExtraInfo));
      plantIcon.sprite2D = SpriteManager.instance.GetSprite(pData.Outs.Keys.First());
   }

   private void SetLocales()
   {
      buyLabel.text = Lang.localeDictionary["flash:1382952379751"] + " " + inOnePackCount;
      buyPriceLabel.text = buyFertilizePrice.ToString();
      fertilizeLabel.text = Lang.localeDictionary["flash:1480444982650"];
		leftTimeLabel.text = TimeConverter.timeToString(leftTime);
      storageLabel.text = Lang.localeDictionary["flash:1507732533541"];
	}

   void Start()
   {
      // Example: an inspector x of 0.05 on a screen 1920 wide becomes 96 pixels.
      delta.x *= Screen.width;
      delta.y *= Screen.height;
   }

   private void OnDrag(Vector2 delta)
   {
      Vector2 tempDelta = new Vector2(
         System.Math.Abs(UICamera.currentTouch.totalDelta.x) - this.delta.x,
         System.Math.Abs(UICamera.currentTouch.totalDelta.y) - this.delta.y
      );
      // A drag closes the window once either axis of the total drag reaches its threshold.
      if (tempDelta.x >= 0 || tempDelta.y >= 0)
         CloseWindow();
   }

   private void OnClick()
   {
      CloseWindow();
   }

   public void PunchButton()
   {
      iTween.PunchScale(buyButton, iTween.Hash("y", 0.2f, "x", 0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
   }

   public void ClickBuy()
   {
      // Without enough of material 3, the window closes and the purchase window opens for that
      // material.
      if (Stock.instance.GetMaterialCount(3) < buyFertilizePrice)
      {
         CloseWindow();
         WindowManager.instance.helper.OpenPurchaseWindow(3);
      }
      else
      {
         IsClickedBuy = true;

         // A confirm dialog appears only for prices above 1000; at a price of 5 the purchase goes
         // straight to ConfirmedBuy.
         if (buyFertilizePrice > 1000)
            WindowManager.instance.helper.OpenConfirmWindow(3, buyFertilizePrice, ConfirmedBuy);
         else ConfirmedBuy();
      }

      // The button sprite is refreshed on both branches, so it reflects any fertilizer just added.
      RefreshFertilizeButton();
   }

   private void ConfirmedBuy()
   {
      var data = new StatData
      {
         StatType = StatisticType.objects,
         Controller = pickedUnit.type,
         Action = "speedUp",
         Sid = pickedUnit.sid.ToString()
      };
      Stock.instance.Take(3, buyFertilizePrice, data);
      // The negative amount shows as a spend hint over the buy button.
      PurchaseTip.InitHint(buyButton.transform, buyFertilizePrice * (-1));
      AddToStock();
   }

   private void AddToStock()
   {
      Stock.instance.Add(fertilizeSid, inOnePackCount);
      MakeFly(fertilizeSid, buyButton.transform);
   }

   private void MakeFly(int rewardId, Transform parentTrans)
   {
      int fliesCount = 1;
      Vector3 modifyScale = new Vector3(1.6f, 1.6f, 1.6f);
      OverDepthItems.instance.SetActive(true);

      for (int i = 0; i < fliesCount; ++i)
      {
         GameObject go = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
         go.transform.position = parentTrans.position;
         go.transform.localScale = modifyScale;
         // Random.Range with int arguments excludes 2, so it returns -1, 0 or 1. Mapping 0 to 1
         // makes 1 twice as likely as -1.
         int dir = Random.Range(-1, 2);
         if (dir == 0) dir = 1;
         go.GetComponent<CollectedItem>().sid = rewardId;
         go.GetComponent<CollectedItem>().achievement = true;
         NGUITools.SetActive(go.GetComponent<CollectedItem>().shine, true);
         go.GetComponent<CollectedItem>().StartCoroutine(go.GetComponent<CollectedItem>().boom(true, Vector3.zero, 2.5f, dir));
         OverDepthItems.instance.LastObjectSpawned(go);
      }
   }
}
