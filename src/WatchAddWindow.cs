/*
 * Rewarded-ad window for a cinema unit. The static isAddWatched chooses the state: before the ad,
 * the watch button and animated shades are shown; after a successful ad, ShowRewardGrid sets the
 * flag and runs Initialization again, which picks a reward pool and spawns CHESTS_AMOUNT chest
 * items. The static flags isAddWatched, isRewarded and isCanReroll outlive a single opening. An
 * auto-scrolling strip lists one CinemaRewardItem per distinct material sid and pauses while an
 * item is pressed. After an ad, CloseWindow does not close the window until a chest has been shown
 * from the second pool or rewarded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using UnityAds;
using UnityEngine;

public class WatchAddWindow : Window
{
    public static int CHESTS_AMOUNT = 3;

    public enum RewardPool
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4
    }

    [SerializeField]
    private GameObject Grid;

    [SerializeField]
    private GameObject CinemaRewardItemPrefab;

    [SerializeField]
    private RewardPool curRewardPool;

    /// <summary>
    /// Read from the open parameters; zero means no attempt has been recorded yet, which
    /// SetRewardPool then records.
    /// </summary>
    private int firstAttemptTime;

    /// <summary>
    /// Static, so these flags keep their values when the window is closed and opened again.
    /// </summary>
    private static bool isAddWatched;
    private static bool isRewarded;
    private static bool isCanReroll;

    private int unitSid;

    [SerializeField]
    private CWScrollView scrollView;
    public float scrollAutoSpeed = 10.0f;
    private float currentAutoSpeed;

    protected override void Initialization()
    {
        base.Initialization();
        currentAutoSpeed = scrollAutoSpeed;

        if (isAddWatched)
        {
            SetRewardPool();
            for (int i = 1; i <= CHESTS_AMOUNT; i++)
            {
                GameObject buttonRewardChestObject = NGUITools.AddChild(giveRewardContainer,
                    watchAddRewardItemPrefab);
                WatchAddRewardItem itemRewardChest = buttonRewardChestObject.GetComponent<WatchAddRewardItem>();
                
                // Chests are numbered 1 to CHESTS_AMOUNT, and all draw from the pool just chosen.
                itemRewardChest.Initialization(curRewardPool, i, unitSid, true);
                curItems.Add(buttonRewardChestObject.GetComponent<WatchAddRewardItem>());
            }
            NGUITools.SetActive(watchAddContainer, false);
            NGUITools.SetActive(giveRewardContainer, true);
            
        }
        else
        {
            // A fresh cycle before any ad clears all three flags.
            isRewarded = false;
            isCanReroll = false;
            isAddWatched = false;
            SpreadShades();

            NGUITools.SetActive(watchAddContainer, true);
            NGUITools.SetActive(giveRewardContainer, false);
        }

        
        SetLocales();
        UpdateRewardItems();
    }

    public void Update()
    {
        if (scrollView.gameObject.active)
        {
            // Moves the strip horizontally by speed times frame time, e.g. a speed of 10 at 60
            // frames per second moves about 0.17 units per frame.
            scrollView.MoveRelative(new Vector3(currentAutoSpeed * Time.deltaTime, 0.0f, 0.0f));
        }
    }

    private void UpdateRewardItems()
    {
        GameDataModel.WatchAddData currentData = GameData.GetModel<GameDataModel.WatchAddDataModel>().GetData(unitSid);
        
        CinemaRewardItem.OnMouseDownDelegate += PauseAutoScroll;
        CinemaRewardItem.OnMouseUpDelegate += ResumeAutoScroll;
        
        List<CinemaRewardItemVO> itemsVO = new List<CinemaRewardItemVO>();
        
        foreach (var pool in currentData.currentPools)
        {
            foreach (var material in pool.poolMaterials)
            {
                // Deduplicates by sid across all pools, and the first occurrence's MaxOnceDrop is
                // kept: sid 5 with 2 and then sid 5 with 4 gives a single item with 2.
                var item = itemsVO.FirstOrDefault(it => it.sid == material.SID);
                if (item == null)
                {
                    itemsVO.Add(new CinemaRewardItemVO(material.SID, material.MaxOnceDrop));
                }

                
            }
        }
        
        for (int i = 0; i < itemsVO.Count; i++)
        {
            GameObject buttonRewardObject = NGUITools.AddChild(Grid, CinemaRewardItemPrefab);
            CinemaRewardItem item = buttonRewardObject.GetComponent<CinemaRewardItem>();
            item.Initialization(itemsVO[i]);
            rewardItems.Add(item);
        }
    }

    private void PauseAutoScroll()
    {
        currentAutoSpeed = 0;
    }
    
    private void ResumeAutoScroll()
    {
        currentAutoSpeed = scrollAutoSpeed;
    }

    public void DisableButtons()
    {
        if(curItems != null)
        {
            foreach (WatchAddRewardItem item in curItems)
            {
                if(item != null)
                {
                    item.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
    }

    public void EnableButtons()
    {
        if(curItems != null)
        {
            foreach (WatchAddRewardItem item in curItems)
            {
                if(item != null)
                {
                    item.GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Locks the chests and marks the cycle rewarded, so the next CloseWindow destroys the chests
    /// and refreshes the cinema's counts.
    /// </summary>
    public void ResetWindow()
    {
        DisableButtons();
        isCanReroll = false;
        isAddWatched = false;
        isRewarded = true;
    }

    /// <summary>
    /// Every chest except the picked one is re-initialized from the third pool, and the flag is
    /// stored for SetRewardPool to use.
    /// </summary>
    public void Reroll(bool value, int itemNumber)
    {
        hintLabel.text = Lang.localeDictionary["flash:1502357574166"];
        
        isCanReroll = value;

        foreach (WatchAddRewardItem item in curItems)
        {
            if(item != null && item.itemNumber != itemNumber)
            {
                item.Initialization(RewardPool.Third, item.itemNumber, unitSid, false);
            }
        }
    }

    /// <summary>
    /// Checked in order: if the ad limit is reached, Fourth; if no first attempt exists yet, the
    /// current time is recorded on the cinema and the advertising manager and First is used; if a
    /// reroll is allowed, Third; otherwise Second.
    /// </summary>
    private void SetRewardPool()
    {
        if (AdvertisingManager.Instance.IsLimitRiched)
        {
            curRewardPool = RewardPool.Fourth;
        }
        else if (firstAttemptTime == 0)
        {
            firstAttemptTime = UnixTime.instance.GetNowTime();
            var target = UnitsManager.instance.FindBySid(unitSid) as Cinema;
            target.firstAttemptTime = firstAttemptTime;

            AdvertisingManager.Instance.SetAdvertisingDataFirstAttemptTime(unitSid, firstAttemptTime);
            
            curRewardPool = RewardPool.First;
        }
        else if (isCanReroll)
        {
            curRewardPool = RewardPool.Third;
        }
        else
        {
            curRewardPool = RewardPool.Second;
        }
    }
    
    private void SetLocales()
    {
        titleLabel.text = Lang.localeDictionary["flash:1502356982873"];
        hintLabel.text = Lang.localeDictionary["flash:1502357415631"];
        watchAddButtonLabel.text = Lang.localeDictionary["flash:1502357799641"];
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);

        // Both values must be strings that hold integers, or the cast or int.Parse throws.
        unitSid = int.Parse((string)contentParams["unitSid"]);
        firstAttemptTime = int.Parse((string) contentParams["1stAttemptTime"]);

        Initialization();
    }

    public void MakeAllSecondFirstItemNotRewarded()
    {
        foreach (WatchAddRewardItem item in curItems)
        {
            if(item != null)
            {
                item.isShownFromSecondPool = false;
            }
        }
    }

    public List<WatchAddRewardItem> curItems;
    private List<CinemaRewardItem> rewardItems = new List<CinemaRewardItem>();

    public List<TweenScale> tweenShades;
    public UILabel titleLabel;
    public UILabel watchAddButtonLabel;
    public UILabel hintLabel;
    
    public GameObject watchAddRewardItemPrefab;

    public GameObject watchAddContainer;
    public GameObject giveRewardContainer;

    public override void CloseWindow(bool CascadeClose = false)
    {
        bool backRewarded = false;

        foreach (WatchAddRewardItem item in curItems)
        {
            if (item != null)
            {
                // Stops at the first chest that was shown from the second pool or already
                // rewarded, and grants it first if it is not yet rewarded; a match makes
                // backRewarded true.
                if (item.isShownFromSecondPool || item.isThisItemRewarded)
                {
                    if (!item.isThisItemRewarded)
                    {
                        item.HardGiveRewardItem();
                    }
                    backRewarded = item.isShownFromSecondPool || item.isThisItemRewarded;
                    break;
                }
            }
        }

        // After an ad with no such chest, closing is refused: all chests are highlighted and
        // base.CloseWindow is skipped.
        if (isAddWatched && !backRewarded)
        {
            foreach (WatchAddRewardItem item in curItems)
            {
                if (item != null)
                {
                    item.HighlightItemButtons();
                }
            }

            return;
        }

        // Entries whose objects were already destroyed are dropped.
        List<WatchAddRewardItem> newCurItems = new List<WatchAddRewardItem>();
        foreach (WatchAddRewardItem item in curItems)
        {
            if (item != null)
            {
                newCurItems.Add(item);
            }
        }

        curItems.Clear();
        curItems = newCurItems;

        foreach (WatchAddRewardItem item in curItems)
        {
            if (isRewarded)
            {
                Destroy(item.gameObject, 0.1f);
            }
        }

        if (isRewarded)
        {
            curItems.Clear();
            
            // The lookup's result is cast to Cinema so its rewarded material counts can be
            // refreshed.
            var target = UnitsManager.instance.FindBySid(unitSid, false, false) as Cinema;
            target.RefreshRewardedMaterialsCounts();
        }

        // The list is emptied on every path that reaches the base close.
        curItems.Clear();

        base.CloseWindow(CascadeClose);
    }

    public void ClickOnWatchAddButton()
    {
        SoundManager.Instance.PlaySingle("Click");
        // ShowRewardGrid is the ad callback, and it acts only on success.
        AdvertisingManager.Instance.ShowAds("rewardedVideo", ShowRewardGrid);
    }
    
    private void ShowRewardGrid(bool isSuccess)
    {
        if (!isSuccess)
        {
            return;
        }
        
        isAddWatched = true;
        Initialization();
    }
    
    private void SpreadShades()
    {
        foreach (TweenScale shadeTween in tweenShades)
        {
            // Each shade tween is restarted from its beginning rather than resumed.
            shadeTween.ResetToBeginning();
            shadeTween.PlayForward();
        }

        return;
    }
}
