/*
 * Shows the level-up popup. OpenWindow slides the panel in, loads the bear sprites and passes the
 * level and a bonus dictionary to Initialization. Initialization collects the storage sIDs that
 * unlock at this level, lays out the item grid and computes the scroll bounds. It then starts
 * coroutines that fill the reward and new-item grids after short delays, play the staged intro,
 * and lay the grids out again once they are filled. ScrollLeft and ScrollRight move the view one
 * page at a time through SpringPanel, and Update shows or hides the arrows against those bounds.
 * CloseWindow stops every coroutine, slides the panel out, unloads the sprites and clears the
 * spawned objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SaveManagerNamespace;
using Debug = UnityEngine.Debug;
using UnityEngine;

public class LevelUpWindow : Window
{

    /// <summary>
    /// Holds the storage sIDs that open at userLevel. It is rebuilt on every Initialization and
    /// read later by WaitOpenItems.
    /// </summary>
    private List<int> openItemsSids;

    [SerializeField]
    private GameObject rewardItem;
    [SerializeField]
    private GameObject newOpenItem;

    [SerializeField]
    private GameObject leftArrow;
    [SerializeField]
    private GameObject rightArrow;
    [SerializeField]
    private GameObject roundCloseBttn;
    [SerializeField]
    private GameObject scroll;
    [SerializeField]
    private GameObject rewardGrid;
    [SerializeField]
    private GameObject firstOrder;
    [SerializeField]
    private GameObject secondOrder;
    [SerializeField]
    private GameObject closeBttn;
    [SerializeField]
    private GameObject darkBack;

    [SerializeField]
    private UILabel currentLevelLabel;
    [SerializeField]
    private UILabel levelTitleLabel;
    [SerializeField]
    private UILabel noNewItemsLabel;
    [SerializeField]
    private UILabel levelLabel;
    [SerializeField]
    private UISprite rewardGridBack;

    [SerializeField]
    private UILabel rewardGridLabel;
    [SerializeField]
    private UILabel newItemsLabel;

    [SerializeField]
    private BoxCollider itemBox;

    [SerializeField]
    private Transform scrollViewTransform;
    [SerializeField]
    private UIScrollView thisScrollView;
    [SerializeField]
    private UIGrid thisUIGrid;
    [SerializeField]
    private SpringPanel springPanel;

    [SerializeField]
    private Animator decor;
    [SerializeField]
    private GameObject particlesGO;
    [SerializeField]
    private ParticleSystem particles;

    [SerializeField]
    private UI2DSprite bearLeft;
    [SerializeField]
    private UI2DSprite bearRight;

    [SerializeField]
    private GameObject decorGameObject;

    /// <summary>
    /// Scroll geometry along the scroll view's local x axis. _halfGridWidth is half the total width
    /// of the items, _minScrollPos and _maxScrollPos are the bounds, and _movePos is the size of
    /// one arrow step. Initialization sets them; ScrollLeftRight and Update read them.
    /// </summary>
    private float _scrollPosY, _curPosition, _minScrollPos, _maxScrollPos, _halfGridWidth, _movePos;

    /// <summary>
    /// SpecEffect subtracts _offset from this value, so secondOrder ends at local y 80 - 23 = 57.
    /// </summary>
    private const float rewardGridOffset = 80f;

    private float _offset = 23f;

    private int userLevel;

    private Sprite LoadBearLeft;
    private Sprite LoadBearRight;

    /// <summary>
    /// Each coroutine's handle is stored so that a repeated Initialization, or CloseWindow, can
    /// stop the previous run before a new one starts.
    /// </summary>
    private Coroutine _specEffectCoroutine, _waitOpenItemsCoroutine, _resetGridsCoroutine, _opeWindowCoroutine, _waitBonusesCoroutine;

    /// <summary>
    /// contentParams must hold an int under "level" and a Dictionary&lt;int,int&gt; under
    /// "bonuses". If "level" is missing, the unboxing cast throws. The grid's parent panel is
    /// placed one depth above this window's panel, with the same sorting order, so the items draw
    /// on top of it.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        SoundManager.Instance.PlaySingle("LevelUp");

        base.OpenWindow(id);
        LoadBigSprites();
        iTween.Stop(this.gameObject);
        // Child 0 slides to local y 0 in half a second. When the tween finishes, iTween calls
        // OnShowTweenEnd_Open on this object, which starts the particles and the decor animation.
        iTween.MoveTo(this.gameObject.transform.GetChild(0).gameObject, iTween.Hash("islocal", true, "y", 0, "movetopath", false, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "OnShowTweenEnd_Open", "oncompletetarget", this.gameObject));
        Initialization((int)contentParams["level"], contentParams["bonuses"] as Dictionary<int, int>);
        grid.transform.parent.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        grid.transform.parent.GetComponent<UIPanel>().sortingOrder = GetComponent<UIPanel>().sortingOrder;
    }

    public void Initialization(int level, Dictionary<int, int> bonuses)
    {
        // Hides the level label and both close buttons so the intro can reveal them again.
        ResetSpecEffect();
        UIPanel panel = grid.GetComponentInParent<UIPanel>();
        // Resets the panel's x position and clip offset to 0 so a scroll position from an earlier
        // opening does not carry over.
        panel.transform.localPosition = new Vector3(0f, panel.transform.localPosition.y, panel.transform.localPosition.z);
        panel.clipOffset = new Vector2(0f, panel.clipOffset.y);

        if (_waitBonusesCoroutine != null)
            StopCoroutine(_waitBonusesCoroutine);
        _waitBonusesCoroutine = StartCoroutine(WaitBonuses(bonuses));


        GameDataModel.StorageDataModel storage = GameData.GetModel<GameDataModel.StorageDataModel>();
        // shopUnit is declared outside the loop and set again for every item. An item with no
        // shop entry therefore has no shopUnit.
        GameDataModel.ShopUnitData shopUnit = null;
        GameDataModel.ShopUnitDataModel sud = GameData.GetModel<GameDataModel.ShopUnitDataModel>();
        userLevel = level;
        openItemsSids = new List<int>();
        // An item is skipped if it is not visible, is of type Collection, or is not in the loaded
        // bundles.
        foreach (GameDataModel.StorageData sData in storage._storageCommonData)
        {
            if (!sData.Visible || sData.Type == "Collection" || !AssetBundleLoader.instance.ContainsInbundles(sData.sID))
                continue;
            string type = GameData.GetModel<GameDataModel.StorageDataModel>().GetStorageType(sData.sID);

            // Getting Shop Data
            shopUnit = sud.Contains(sData.sID) ? sud.GetShopUnit(sData.sID) : null;

            //Getting unit level
            int unitlevel = 0;
            if (shopUnit != null)
            {
                int index = 0;
                int count = UnitsManager.instance.GetCount(sData.sID);
                try
                {
                    // The owned count is clamped into 1 to the number of keys in Level and then
                    // used as a key. For example, with keys 1 to 3, a count of 0 reads Level[1]
                    // and a count of 5 reads Level[3]. Any exception, such as a missing key, is
                    // logged and leaves unitlevel at 0.
                    index = Mathf.Clamp(count, 1, shopUnit.UnitInstance.Level.Keys.Count);
                    unitlevel = shopUnit.UnitInstance.Level[index];
                }
                catch (Exception e) { Debug.LogError(e.Message); }
            }
            // An item counts as newly open if its storage level equals the user level. Building
            // and barter items also count if their unit level matches. For any other type,
            // unitlevel is not checked.
            if (sData.Level == userLevel || (type == "building" && userLevel == unitlevel) || (type == "barter" && userLevel == unitlevel))
                openItemsSids.Add(sData.sID);
        }

        if (openItemsSids.Count == 0)
        {
            secondOrder.SetActive(false);
            noNewItemsLabel.enabled = true;
        }
        else
        {
            secondOrder.SetActive(true);
            noNewItemsLabel.enabled = false;
        }

        if (_waitOpenItemsCoroutine != null) StopCoroutine(_waitOpenItemsCoroutine);
        // WaitOpenItems starts after openItemsSids is complete, and it waits 0.05 seconds before
        // reading the list.
        _waitOpenItemsCoroutine = StartCoroutine(WaitOpenItems());

        ResetGrid();

        NGUITools.SetActive(newItemsLabel.gameObject, true);

        float width = itemBox.size.x;
        // Up to three items fit without scrolling. The grid shifts left by half an item for each
        // item beyond the first so the row stays centered; for example, width 100 with 3 items
        // gives x = 50 - 150 = -100. In this case the arrows are hidden and scrolling is off. With
        // more than three items, the grid starts at x -155 with the arrows and scrolling on.
        switch (openItemsSids.Count)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                if (openItemsSids.Count == 0)
                {
                    NGUITools.SetActive(newItemsLabel.gameObject, false);
                }
                grid.transform.localPosition = new Vector3(width / 2f - width / 2f * openItemsSids.Count, grid.transform.localPosition.y, 0);

                NGUITools.SetActive(leftArrow, false);
                NGUITools.SetActive(rightArrow, false);
                thisScrollView.enabled = false;
                break;
            default:
                grid.transform.localPosition = new Vector3(-155, grid.transform.localPosition.y, 0);
                NGUITools.SetActive(leftArrow, true);
                NGUITools.SetActive(rightArrow, true);
                thisScrollView.enabled = true;
                break;
        }
        rewardGrid.GetComponent<UIGrid>().Reposition();

        ResetGrid();

        // Example: with width 100, 6 items and a panel 300 wide, _halfGridWidth is 300,
        // _minScrollPos is -300, _maxScrollPos is 0 and _movePos is 300, which is three whole
        // items per step.
        _halfGridWidth = width * openItemsSids.Count / 2;
        _minScrollPos = -_halfGridWidth;
        _maxScrollPos = _minScrollPos + panel.width;
        _movePos = width * Mathf.Floor(panel.width / width);



        if (_specEffectCoroutine != null) StopCoroutine(_specEffectCoroutine);

        _specEffectCoroutine = StartCoroutine(SpecEffect());

        SetLocales();

        if (_resetGridsCoroutine != null) StopCoroutine(_resetGridsCoroutine);

        // resetGrids waits 0.1 seconds, longer than the 0.05-second fill coroutines, so its
        // Reposition includes the items they spawn.
        _resetGridsCoroutine = StartCoroutine(resetGrids());
    }

    /// <summary>
    /// Stops all five coroutines so none of them spawns items or animates after closing. The
    /// content then slides to y -850 over one second and calls OnShowTweenEnd_Close, which clears
    /// the objects again.
    /// </summary>
    public override void CloseWindow(bool CascadeClose = false)
    {
        if (_specEffectCoroutine != null) StopCoroutine(_specEffectCoroutine);
        if (_waitOpenItemsCoroutine != null) StopCoroutine(_waitOpenItemsCoroutine);
        if (_resetGridsCoroutine != null) StopCoroutine(_resetGridsCoroutine);
        if (_opeWindowCoroutine != null) StopCoroutine(_opeWindowCoroutine);
        if (_waitBonusesCoroutine != null) StopCoroutine(_waitBonusesCoroutine);
        
        CheckBankSale();
        PlayParticles(false);
        _curPosition = 0;
        iTween.Stop(this.gameObject);
        iTween.MoveTo(this.gameObject.transform.GetChild(0).gameObject, iTween.Hash("islocal", true, "y", -850f, "movetopath", false, "time", 1f, "oncomplete", "OnShowTweenEnd_Close", "oncompletetarget", this.gameObject));
        UnloadBigSprites();
        ClearObjects();
        base.CloseWindow(CascadeClose);
     }

    /// <summary>
    /// For each bonus, the key selects the sprite and the tip target and the value is shown as "x"
    /// followed by the count. Each clone goes into objectsToClear so that closing removes it.
    /// </summary>
    IEnumerator WaitBonuses(Dictionary<int, int> bonuses)
    {
        yield return new WaitForSeconds(0.05f);
        foreach (KeyValuePair<int, int> bonus in bonuses)
        {
            GameObject tmpRewardItem = NGUITools.AddChild(rewardGrid, rewardItem) as GameObject;
            tmpRewardItem.GetComponentInChildren<UILabel>().text = "x" + bonus.Value;
            tmpRewardItem.GetComponent<UI2DSprite>().sprite2D = SpriteManager.instance.GetSprite(bonus.Key);
            tmpRewardItem.GetComponent<ClickTipOnCollider>().Initialization(gameObject, bonus.Key);
            objectsToClear.Add(tmpRewardItem);
        }
    }

    /// <summary>
    /// The newOpenItem prefab itself gets the sprite, sid and title before AddChild copies it. Each
    /// clone therefore carries the values set just before it was made, and the prefab keeps the
    /// values of the last item.
    /// </summary>
    IEnumerator WaitOpenItems()
    {
        yield return new WaitForSeconds(0.05f);
        foreach (int sid in openItemsSids)
        {
            GameObject tmpItem = newOpenItem;
            LevelUpItem luItem = tmpItem.GetComponent<LevelUpItem>();
            luItem.sprite.sprite2D = SpriteManager.instance.GetSprite(sid);
            luItem.sid = sid;
            luItem.titleLabel.text = Lang.GetTitle(sid);
            tmpItem = NGUITools.AddChild(grid, tmpItem) as GameObject;
            objectsToClear.Add(tmpItem);
        }
    }

    /// <summary>
    /// Lays out the reward grid and the item grid again once they are filled.
    /// ScrollLeftRight("left") then moves to the left bound, which also plays the arrow sound.
    /// </summary>
    IEnumerator resetGrids()
    {
        yield return new WaitForSeconds(0.1f);
        rewardGrid.GetComponent<UIGrid>().Reposition();
        ResetGrid();
        ScrollLeftRight("left");
    }

    private void SetLocales()
    {
        // levelLabel shows UserManager's userLevel, while currentLevelLabel below shows the level
        // that was passed to Initialization.
        this.levelLabel.text = Lang.localeDictionary["flash:1494577339832"] + UserManager.instance.userLevel + "!"; 
        this.rewardGridLabel.text = Lang.localeDictionary["flash:1382952380000"]; 
        this.newItemsLabel.text = Lang.localeDictionary["flash:1503583153059"]; 
        this.noNewItemsLabel.text = Lang.localeDictionary["flash:1503565392602"]; 
        this.levelTitleLabel.text = Lang.localeDictionary["flash:1382952380233"]; 
        this.currentLevelLabel.text = userLevel.ToString();
    }

    /// <summary>
    /// A staged intro. The dark background and then the level label scale in. firstOrder slides to
    /// y 0 and the round close button pops in. secondOrder, the scroll and the empty label then
    /// slide in, followed by two punches. The waits add up to about 1.63 seconds, and the colliders
    /// and scrolling are enabled only at the end, so input stays blocked until then.
    /// </summary>
    public IEnumerator SpecEffect()
    {
        thisScrollView.enabled = false;


        iTween.ScaleFrom(darkBack.gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutElastic, "time", 0.7f));
        yield return new WaitForSeconds(0.3f);

        levelLabel.GetComponent<UILabel>().enabled = true;
        iTween.ScaleFrom(levelLabel.gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutElastic, "time", 1f));
        yield return new WaitForSeconds(0.2f);

        iTween.MoveTo(firstOrder, iTween.Hash("islocal", true, "y", 0f, "movetopath", false, "time", 0.7f, "easetype", iTween.EaseType.easeInQuart));
        NGUITools.SetActive(roundCloseBttn, true);
        roundCloseBttn.transform.localScale = Vector3.one;
        iTween.ScaleFrom(roundCloseBttn, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutElastic, "time", 1f));
        yield return new WaitForSeconds(0.2f);

        iTween.MoveTo(secondOrder, iTween.Hash("islocal", true, "y", rewardGridOffset - _offset, "movetopath", false, "time", 0.7f, "easetype", iTween.EaseType.easeInQuart));
        iTween.MoveTo(scroll, iTween.Hash("islocal", true, "y", 5f, "movetopath", false, "time", 0.7f, "easetype", iTween.EaseType.easeInQuart));
        iTween.MoveTo(noNewItemsLabel.gameObject, iTween.Hash("islocal", true, "y", -171, "movetopath", false, "time", 0.7f, "easetype", iTween.EaseType.easeInQuart));


        yield return new WaitForSeconds(0.515f);

        iTween.PunchPosition(firstOrder, iTween.Hash("y", .2f, "time", 0.7f, "easetype", iTween.EaseType.easeOutElastic));
        yield return new WaitForSeconds(0.215f);
        iTween.PunchPosition(scroll, iTween.Hash("y", .2f, "time", 0.7f, "easetype", iTween.EaseType.easeOutElastic));

        yield return new WaitForSeconds(0.2f);
        NGUITools.SetActive(closeBttn, true);

        roundCloseBttn.GetComponent<Collider>().enabled = true;
        closeBttn.GetComponent<Collider>().enabled = true;
        thisScrollView.enabled = true;
    }

    private void ResetSpecEffect()
    {
        levelLabel.GetComponent<UILabel>().enabled = false;
        roundCloseBttn.GetComponent<Collider>().enabled = false;
        closeBttn.GetComponent<Collider>().enabled = false;
        NGUITools.SetActive(roundCloseBttn, false);
        NGUITools.SetActive(closeBttn, false);
        ParticleManager.instance.StopVisualEffects();
    }

    private void ResetGrid()
    {
        thisScrollView.ResetPosition();
        thisUIGrid.Reposition();
    }

    public void ScrollLeft()
    {
        ScrollLeftRight("left");
    }
    public void ScrollRight()
    {
        ScrollLeftRight("right");
    }

    /// <summary>
    /// Moves the target by _movePos but clamps it at the bounds. Going right stops when the grid's
    /// right edge (x + _halfGridWidth) would pass _maxScrollPos; going left stops when the left
    /// edge (x - _halfGridWidth) would pass _minScrollPos. With the example values at x 0, right
    /// gives -300 and a second right stays at -300; left from -300 returns to 0. Any other string
    /// changes nothing except the sound and the spring toggle.
    /// </summary>
    private void ScrollLeftRight(string direction)
    {
        SoundManager.Instance.PlaySingle("ArrowClick");
        // The spring is disabled while its target changes and enabled again afterwards so that it
        // moves toward the new target.
        springPanel.enabled = false;
        _scrollPosY = scrollViewTransform.localPosition.y;
        _curPosition = scrollViewTransform.localPosition.x;

        if (direction == "right")
        {
            if (_curPosition - _movePos + _halfGridWidth < _maxScrollPos)
                _curPosition = _maxScrollPos - _halfGridWidth;

            else
                _curPosition -= _movePos;
            springPanel.target = new Vector3(_curPosition, _scrollPosY, 0);
        }

        if (direction == "left")
        {
            if (_curPosition + _movePos - _halfGridWidth > _minScrollPos)
                _curPosition = _minScrollPos + _halfGridWidth;
            else
                _curPosition += _movePos;

            springPanel.target = new Vector3(_curPosition, _scrollPosY, 0);
        }

        springPanel.enabled = true;
    }

    /// <summary>
    /// Each frame the arrows are checked against the bounds. An arrow shows only while content
    /// extends past that side. With the example values at x -300, -300 + 300 &lt;= 0 hides the
    /// right arrow, and -600 &gt;= -300 is false, so the left arrow shows.
    /// </summary>
    private void Update()
    {
        _curPosition = scrollViewTransform.localPosition.x;
        if (_curPosition + _halfGridWidth <= _maxScrollPos)
        {
            if (rightArrow.activeSelf)
                NGUITools.SetActive(rightArrow, false);
        }
        else
        {
            if (!rightArrow.activeSelf)
                NGUITools.SetActive(rightArrow, true);
        }
        if (_curPosition - _halfGridWidth >= _minScrollPos)
        {
            if (leftArrow.activeSelf)
                NGUITools.SetActive(leftArrow, false);
        }
        else
        {
            if (!leftArrow.activeSelf)
                NGUITools.SetActive(leftArrow, true);
        }
    }
    
    /// <summary>
    /// Loads the sprites from Resources on open. UnloadBigSprites releases them on close.
    /// </summary>
    private void LoadBigSprites()
    {
        LoadBearLeft = Resources.Load<Sprite>("BigSprites/LevelUp/Bears/Bear_left") as Sprite;
        LoadBearRight = Resources.Load<Sprite>("BigSprites/LevelUp/Bears/Bear_right") as Sprite;

        bearRight.sprite2D = LoadBearRight;
        bearLeft.sprite2D = LoadBearLeft;
    }

    private void UnloadBigSprites()
    {
        Resources.UnloadAsset(this.LoadBearLeft);
        Resources.UnloadAsset(this.LoadBearRight);

        bearLeft.sprite2D = null;
        bearRight.sprite2D = null;
    }

    /// <summary>
    /// Called by the open tween on completion. It starts the particles and restarts the decor
    /// sequence, stopping any earlier run first.
    /// </summary>
    private void OnShowTweenEnd_Open()
    {
        PlayParticles(true);
        if (_opeWindowCoroutine != null)
            StopCoroutine(_opeWindowCoroutine);
        _opeWindowCoroutine = StartCoroutine(OpeWindowCoro());
    }

        private void PlayParticles(bool isActive)
    {
        if (isActive)
        {
            particlesGO.SetActive(isActive);
            particles.GetComponent<ParticleSystem>().Play();
        }
        else particlesGO.SetActive(isActive);
    }

    /// <summary>
    /// Plays Bear, then Star and Glow 0.3 seconds later, then RotateGlow after another 0.3 seconds.
    /// Each one starts from normalized time 0 on the default layer.
    /// </summary>
    private IEnumerator OpeWindowCoro()
    {
        decor.Play("Bear", -1, 0f);
        yield return new WaitForSeconds(0.3f);
        decor.Play("StarAnim", -1, 0f);
        decor.Play("GlowAnim", -1, 0f);
        yield return new WaitForSeconds(0.3f);
        decor.Play("RotateGlow", -1, 0f);
    }

    /// <summary>
    /// Called when the close tween ends. It resets the decor Animator through its "Reset" trigger.
    /// </summary>
    private void OnShowTweenEnd_Close()
    {
        decor.SetTrigger("Reset");
        ClearObjects();       
    }

    private void CheckBankSale()
    {
        // Only logs a warning.
        Debug.LogWarning("CheckBankSale is return");
    }

    private void InvokedOpenWindow()
    {
        // Opens the purchase window for the backToProduction transaction on top of other windows.
        WindowManager.instance.helper.OpenPurchaseWindow((int)MarketItemsController.Transaction.backToProduction, WindowPriority.OverOtherWindows);
    }
}
