/*
 * Drives the TNT button in the treasure island world: it shows the combined stock count of three
 * material ids and, on click, opens the purchase window when none is in stock or otherwise starts
 * dragging powder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowderController : MonoBehaviour {
	private static PowderController _instance;
    const int dynamiteSid = 139;

    /// <summary>
    /// Lazily finds the scene instance on first access and caches it.
    /// </summary>
    public static PowderController instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<PowderController>();
            return _instance;
        }
    }
    
    public TweenScale tweenScale;

    public UISprite arrowSprite;
    public UILabel countLabel;

    bool isPressed;

    /// <summary>
    /// True if at least one unit of any of the three materials is in stock.
    /// </summary>
    protected bool CheckTNTOnStock
    {
        get
        {
            return (Stock.instance.CheckMaterial(645, 1) ||
                Stock.instance.CheckMaterial(651, 1) || Stock.instance.CheckMaterial(652, 1));
        }
    }

    /// <summary>
    /// Runs as a coroutine: it subscribes to stock updates, hides the button outside the treasure
    /// island world, sets the counter, and after 1.5 s gives a punch-scale pulse.
    /// </summary>
    public System.Collections.IEnumerator Start () {
        Stock.OnStockUpdate += UpdateCounterLabel;

        if(!WorldManager.instance.IsTreasureIslandWorld)
            NGUITools.SetActive(gameObject, false);

        arrowSprite.enabled = false;
        UpdateCounterLabel();

        yield return new WaitForSeconds(1.5f);
        iTween.PunchScale(gameObject, iTween.Hash("x", 1.15f, "y", 1.15f,  "z", 1f, "time", 1.5f));
    }

    public void OnClick()
    {
        iTween.PunchScale(this.gameObject, iTween.Hash("x", 1.15f, "y", 1.15f, "z", 1f, "time", 1.5f));

        if (!CheckTNTOnStock)
        {
            BuyTNT();
        }
        else
        {
            PowderDragger.PutAndDragPowder();
        }
    }

    public void UpdateCounterLabel()
    {
        countLabel.text = "x" + (Stock.instance.GetMaterialCount(645) + Stock.instance.GetMaterialCount(651) + Stock.instance.GetMaterialCount(652)).ToString();
    }

    void BuyTNT()
    {
        SoundManager.Instance.PlaySingle("Click");

        WindowManager.instance.helper.OpenPurchaseWindow(dynamiteSid);
    }
    
    void OnDestroy()
    {        
        // Removes the handler added in Start so stock updates stop calling this destroyed object.
        Stock.OnStockUpdate -= UpdateCounterLabel;
    }
}
