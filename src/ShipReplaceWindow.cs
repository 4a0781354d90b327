/*
 * Lets the user pick how many units of one item to move between the stock and the ship hold, after
 * which ShipWindow performs the transfer. OpenWindow reads the direction, item sid and available
 * count from contentParams and calls Initialization, which preselects one unit and transfers at
 * once when only one is available. The add and take handlers move units between haveCount and
 * replaceCount within capacity limits. Replace hands replaceCount to ShipWindow, and closing
 * always calls ShipWindow.ReturnItem.
 */
using UnityEngine;
using System.Collections;

public class ShipReplaceWindow : Window
{

    public ShipWindow shipWindow;

    public UILabel     windowTitle;

    public UI2DSprite  sprite;
    public UILabel     itemTitle;
    public UILabel     itemHaveLabel;
    public UILabel     itemReplaceLabel;

    public GameObject  replaceButton;

    public GameObject  arrow;

    bool               toShipHold;
    int                sid;
    int                haveCount;
    int                replaceCount;
    public int         count1  = 1;
    public int         count10 = 10;

    /// <summary>
    /// Caches ShipWindow; Initialization fetches it again if it is still null when called.
    /// </summary>
    void Start()
    {
        shipWindow = WindowManager.instance.GetWindow(WindowUtility.shipWindow) as ShipWindow;
    }

    /// <summary>
    /// haveCount plus replaceCount stays equal to count, starting with one unit selected. The arrow
    /// is rotated 90 degrees for moves into the hold and -90 degrees for moves into stock.
    /// </summary>
    public void Initialization(bool toShipHold, int sid, int count)
    {
        this.toShipHold = toShipHold;
        this.sid = sid;
        haveCount = count - 1;
        replaceCount = 1;

        if ( shipWindow == null ) 
        {
            shipWindow = WindowManager.instance.GetWindow(WindowUtility.shipWindow) as ShipWindow;
        }

        if ( count == 1 ) 
        {
            Replace();
            return;
        }

        sprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        SpriteManager.MakeSpritePerfect(sprite, 100, 100);
        itemTitle.text = Lang.GetTitle(sid);
        windowTitle.text = Lang.localeDictionary["flash:1382952379775"];
        itemHaveLabel.text = haveCount.ToString();
        itemReplaceLabel.text = replaceCount.ToString();

        if ( toShipHold )
        {
            arrow.transform.localEulerAngles = new Vector3 (0, 0, 90f);
        }
        else
        {
            arrow.transform.localEulerAngles = new Vector3 (0, 0, -90f);
        }

        
    }

    /// <summary>
    /// The capacity check uses the backpack limit when moving to the ship hold and the stock limit
    /// otherwise. When the request would overflow, count shrinks to the free space minus
    /// replaceCount: with limit 20, value 15, replaceCount 1 and count 10, count becomes 5 - 1 = 4
    /// and replaceCount becomes 5. If no room is left, the method returns with nothing changed. A
    /// count above haveCount is retried with haveCount instead.
    /// </summary>
    public void AddReplaceCount(int count)
    {
        SoundManager.Instance.PlaySingle("Click");
        if ( haveCount >= count )
        {
            if ( toShipHold )
            {
                int freeToopenSpace = Stock.instance.backPackLimit - Stock.instance.backPackValue;

                if ( Stock.instance.backPackLimit < (Stock.instance.backPackValue + replaceCount + count) )
                {
                    int decCount = freeToopenSpace - replaceCount;

                    if ( decCount > 0 )
                    {
                        count = decCount;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                int freeInStockSpace = Stock.instance.stockLimit - Stock.instance.stockValue;

                if ( Stock.instance.stockLimit < (Stock.instance.stockValue + replaceCount + count) )
                {
                    int decCount = freeInStockSpace - replaceCount;

                    if ( decCount > 0 )
                    {
                        count = decCount;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            replaceCount += count;
            haveCount -= count;
            itemHaveLabel.text = haveCount.ToString();
            itemReplaceLabel.text = replaceCount.ToString();
        }
        else
        {
            if ( haveCount == 0 ) 
            {
                return;
            }

            AddReplaceCount(haveCount);
        }
    }

    /// <summary>
    /// Keeps replaceCount at 1 or more. A count not smaller than replaceCount is lowered to
    /// replaceCount - 1 and retried: replaceCount 4 with count 10 retries with 3, leaving 1
    /// selected and returning 3 to haveCount.
    /// </summary>
    public void TakeReplaceCount(int count)
    {
        SoundManager.Instance.PlaySingle("Click");
        if ( replaceCount > count ) 
        {
            replaceCount -= count;
            haveCount += count;
            itemHaveLabel.text = haveCount.ToString();
            itemReplaceLabel.text = replaceCount.ToString();
        }
        else
        {
            if ( replaceCount == 1 ) 
            {
                return;
            }
            
            count = replaceCount - 1;
            TakeReplaceCount(count);
        }
    }

    /// <summary>
    /// The direction picks which ShipWindow transfer runs; the window then closes, which also calls
    /// ShipWindow.ReturnItem.
    /// </summary>
    public void Replace()
    {
        SoundManager.Instance.PlaySingle("Click");
        if ( toShipHold )
        {
            shipWindow.AddToShipHoldFromStock(sid, replaceCount);
        }
        else
        {
            shipWindow.AddToStockFromShipHold(sid, replaceCount);
        }

        CloseWindow();
    }

    /// <summary>
    /// contentParams must hold "toShipHold" as a bool and "sid" and "count" as ints, because they
    /// are unboxed directly.
    /// </summary>
    public override void OpenWindow (int id, Hashtable contentParams)
    {
        base.OpenWindow(id, null);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f));
        Initialization((bool)contentParams["toShipHold"], (int)contentParams["sid"], (int)contentParams["count"]);
    }

    public override void CloseWindow (bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        shipWindow.ReturnItem();

        if ( transform.localScale.x < 1.0f )
        {
            transform.localScale = Vector3.one;
        }
    }
}
