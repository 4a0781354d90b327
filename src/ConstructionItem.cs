/*
 * A row in a construction window for one required material, showing its sprite, name, have/need
 * count and the cost of the missing amount. Initialization fills the row and hooks it to window
 * events that punch or highlight the buy button while the material is short. Buying opens a
 * purchase window, or takes the cost in material 3, after a confirmation when the cost is large,
 * and adds the missing amount of sid. Once a purchase starts, RefreshItem follows stock updates.
 * Pressing shows a tooltip, and releasing within 0.1 seconds starts a search.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using GameDataModel;

public class ConstructionItem : MonoBehaviour, ISortable {
    public GameObject buyButton;
    public GameObject searchButton;
    public GameObject glow;
    public GameObject substrate;
    public UILabel buyPriceLabel;
    public JsonData data;
    public UI2DSprite itemSprite;
    public UILabel haveNeedCountLabel;
    public UILabel nameLabel;
    public UILabel buyButtonLabel;
    private int sid;
    private int needCount;
    /// <summary>
    /// Unit price from the first Price entry; it stays 0 without one and is set to 0 for sids 2, 3
    /// and 4.
    /// </summary>
    private int buyPrice;
    /// <summary>
    /// While false, the buy button is shown and the item reacts to punch and highlight events.
    /// </summary>
    public bool isEnough;
    private bool isPressed;

    public int SortOrder { get; set; }

    /// <summary>
    /// Must run before the other methods, because they rely on sid, needCount and buyPrice. Each
    /// call adds PunchButton to both inactive-button events again.
    /// </summary>
    public void Initialization(int sid, int needCount, bool isEnough, int sort = 0) {
        buyButtonLabel.text = Lang.localeDictionary["flash:1382952379751"];
        SortOrder = sort;
        this.isEnough = isEnough;
        SingleWindow.InactiveButtonClick += new Action(PunchButton);
        TreasureFlightWindow.InactiveButtonClick += new Action(PunchButton);
        this.sid = sid;
        this.needCount = needCount;
        this.itemSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        SpriteManager.MakeSpritePerfect(this.itemSprite, 98, 84);
        if (! isEnough) {
            NGUITools.SetActive(buyButton, true);
            ConstructWindowController.ClickOnUnactiveButton += HighlightItemButtons;
        } else {
            ConstructWindowController.ClickOnUnactiveButton -= HighlightItemButtons;
            NGUITools.SetActive(buyButton, false);
        }
        this.haveNeedCountLabel.text = Stock.instance.GetMaterialCount(sid) + "/" + needCount;
        MaterialsData material = GameData.GetModel<MaterialsDataModel>().GetMaterial(sid);
        if (material.Price != null && material.Price.Count > 0) {
            buyPrice = material.Price.First().Value;
        }
        // Shortfall cost: needCount 10, 4 in stock and a price of 5 show 30.
        this.buyPriceLabel.text = ((needCount - Stock.instance.GetMaterialCount(sid)) * buyPrice).ToString();
        nameLabel.text = Lang.GetTitle(sid);

        // These sids drop their price, hide the buy button's second child, centre its label and
        // remove the search button; BuyMaterials sends them to their own purchase windows.
        if (sid == 4 || sid == 2 || sid == 3) {
            buyPrice = 0;
            NGUITools.SetActive(buyButton.transform.GetChild(1).gameObject, false);
            buyButtonLabel.transform.localPosition = new Vector3(0, 0, 0);
            NGUITools.SetActive(searchButton, false);
        }
    }

    /// <summary>
    /// Recomputed from live stock on each call, so the cost falls as material arrives.
    /// </summary>
    public int GetPriceForAllNeedCount() {
        int price = (needCount - Stock.instance.GetMaterialCount(sid)) * buyPrice;
        return price;
    }

    /// <summary>
    /// Only while the material is short: it punches the buy button and replays the glow's alpha and
    /// scale tweens from the start.
    /// </summary>
    private void PunchButton() {
        if (!isEnough) {
            iTween.PunchScale(buyButton, iTween.Hash("y", 0.2f, "x", 0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
            NGUITools.SetActive(glow, true);
            glow.GetComponent<TweenAlpha>().ResetToBeginning();
            glow.GetComponent<TweenScale>().ResetToBeginning();
            glow.GetComponent<TweenAlpha>().PlayForward();
            glow.GetComponent<TweenScale>().PlayForward();
        }
    }

    public void OffShine() {
        NGUITools.SetActive(glow, false);
    }

    /// <summary>
    /// Hides the button once stock reaches needCount; it never sets isEnough back to false.
    /// </summary>
    public void RefreshItem() {
        this.haveNeedCountLabel.text = Stock.instance.GetMaterialCount(sid) + "/" + needCount;
        if (Stock.instance.GetMaterialCount(sid) >= needCount) {
            isEnough = true;
            NGUITools.SetActive(buyButton, false);
        }
    }

    /// <summary>
    /// Sids 2, 3 and 4 open their own purchase window. Other materials cost buyPrice per missing
    /// unit, paid in material 3. Too little of material 3 opens its purchase window; a cost above
    /// 1000 asks for confirmation first, so 6 missing units at 200 each need confirming; otherwise
    /// the purchase runs at once. RefreshItem is attached before the branch, so the row follows
    /// stock changes made by a purchase window.
    /// </summary>
    public void BuyMaterials() {
        SoundManager.Instance.PlaySingle("Click");
        Stock.OnStockUpdate += RefreshItem;
        switch (sid) {
        case 2:
            WindowManager.instance.helper.OpenPurchaseWindow(2, WindowPriority.Normal, null);
            break;
        case 4:
            WindowManager.instance.helper.OpenPurchaseWindow(4, WindowPriority.Normal, null);
            break;
        case 3:
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal, null);
            break;
        default:
            int need = buyPrice * (needCount - Stock.instance.GetMaterialCount(sid));
            if (Stock.instance.GetMaterialCount(3) < need) {
                WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal, null);
            } else if (need > 1000) {
                WindowManager.instance.helper.OpenConfirmWindow(3, need, ConfirmedBuy);
            } else {
                ConfirmedBuy();
            }
            break;
        }
    }

    public void ConfirmedBuy () {
        // Every step recomputes the shortfall from live stock, so Take must come before Add; after
        // Add the shortfall is zero. The hint shows the cost as a negative number.
        PurchaseTip.InitHint(buyButton.transform, buyPrice * (needCount - Stock.instance.GetMaterialCount(sid)) * -1, false);
        StatData _statData = new StatData(){StatType = StatisticType.objects, Controller = "stock", Action = "buy", CountStat = needCount - Stock.instance.GetMaterialCount(sid), Sid = sid.ToString()};
        Stock.instance.Take(3, buyPrice * (needCount - Stock.instance.GetMaterialCount(sid)), _statData);
        Stock.instance.Add(sid, needCount - Stock.instance.GetMaterialCount(sid));
        this.haveNeedCountLabel.text = Stock.instance.GetMaterialCount(sid) + "/" + needCount;
        NGUITools.SetActive(buyButton, false);
        ConstructWindowController.ClickOnUnactiveButton -= HighlightItemButtons;
        ConstructWindowController.ClickOnUnactiveButton -= HighlightItemButtons;
        // Stops following stock now that the need is covered.
        Stock.OnStockUpdate -= RefreshItem;
    }

    void OnDestroy() {
        Stock.OnStockUpdate -= RefreshItem;
        // Highlight handling is removed in OnDisable instead.
        SingleWindow.InactiveButtonClick -= PunchButton;
        TreasureFlightWindow.InactiveButtonClick -= PunchButton;
    }

    /// <summary>
    /// Shows a tooltip anchored to the grandparent, with showTime set to 60. Sids 2, 3 and 4 pass
    /// false and -1, the others true and 24.
    /// </summary>
    void OnPress(bool isDown) {
        if (isDown) {
            isPressed = true;
            ToolTipManager.instance.showTime = 60;
            if (sid == 2 || sid == 3 || sid == 4) {
                ToolTipManager.instance.ShowToolTipBySidAuto(transform.parent.parent.gameObject, gameObject, sid + "", Vector2.one, new Vector2(0, 40), false, -1, false);
            } else {
                ToolTipManager.instance.ShowToolTipBySidAuto(transform.parent.parent.gameObject, gameObject, sid + "", Vector2.one, new Vector2(0, 40), true, 24, false);
            }
            // Start and stop use the string name, so only one ClickWait is ever pending; a
            // name-based stop only affects name-based starts.
            StopCoroutine("ClickWait");
            StartCoroutine("ClickWait");
        } else {
            isPressed = false;
        }
    }

    /// <summary>
    /// A release within 0.1 seconds counts as a click and runs Search; a longer hold only shows the
    /// tooltip.
    /// </summary>
    private IEnumerator ClickWait() {
        yield return new WaitForSeconds(0.1f);
        if (!isPressed) {
            Search();
        }
    }

    public void Search() {
        // Search is skipped during the tutorial.
        if (WorldManager.instance.IsTutorial) {
            return;
        }
        SoundManager.Instance.PlaySingle("Click");
        Others.FindManager.Find(sid);
    }

    public void HighlightItemButtons() {
        if (substrate != null) {
            substrate.SetActive(true);
            substrate.GetComponent<TweenScale>().ResetToBeginning();
            substrate.GetComponent<TweenScale>().PlayForward();
        }
    }

    /// <summary>
    /// Restores Initialization's highlight subscription when a still-short item is enabled again.
    /// </summary>
    void OnEnable() {
        if (!isEnough) {
            ConstructWindowController.ClickOnUnactiveButton += HighlightItemButtons;
        }
    }

    void OnDisable() {
        ConstructWindowController.ClickOnUnactiveButton -= HighlightItemButtons;
    }
}
