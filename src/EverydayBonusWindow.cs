/*
 * Shows the daily login bonus. Init builds itemsCount cards under the grid, picks the card
 * matching the day number as today's card, reads the day's reward and sets up the today panel.
 * CardsAnim animates today's card and enables the take button after 1.5 s. TakeBonus adds the
 * reward to Stock, spawns a flying item, saves the take and closes the window once the card's
 * particles finish. The close button does nothing until the bonus is taken.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using SaveManagerNamespace;
using UnityEngine;

public class EverydayBonusWindow : Window
{
    [SerializeField] private GameObject mainWindowObject = default;
    [SerializeField] private GameObject closeTap = default;
    [SerializeField] private GameObject takeButton = default;
    [SerializeField] private GameObject confirmButton = default;
    [SerializeField] private GameObject item = default;
    [SerializeField] private UIGrid gridScript = default;
    private GameObject todayItem = default;

    private List<EverydayBonusItem> _itemsList = default;
    private int _dayNumber = default;
    private int _takeMaterialSid = default;
    private int _takeMaterialCount = default;
    private bool _isBonusTaken = default;
    private EverydayBonusData dayData = default;

    [SerializeField]
    private EverydayBonusTodayItem everydayCloudTodayItem = default;

    [SerializeField]
    private int itemsCount = 5;
    
    private float _cellWidth = 175f;
    private int _firstBackDepth = 20;

    public void Init(int dayNumber)
    {
        // The take button is shown but disabled until CardsAnim enables it, so it cannot be
        // pressed during the card animation.
        NGUITools.SetActive(takeButton, true);
        takeButton.GetComponent<UIButton>().isEnabled = false;

        NGUITools.SetActive(closeTap, false);
        NGUITools.SetActive(confirmButton, false);

        _isBonusTaken = false;
        _dayNumber = dayNumber;

        dayData = GameData.GetModel<EverydayBonusDataModel>().GetData(_dayNumber);
        _itemsList = new List<EverydayBonusItem>();
        for (int i = 1; i <= itemsCount; i++)
        {
            // grid and objectsToClear come from the Window base class. Adding each card to
            // objectsToClear lets ClearObjects in CloseWindow handle it.
            GameObject currentItem = NGUITools.AddChild(grid, item);
            objectsToClear.Add(currentItem);
            if (_dayNumber == i)
            {
                todayItem = currentItem;
            }
            EverydayBonusItem itemScript = currentItem.GetComponent<EverydayBonusItem>();
            itemScript.Initialization(_dayNumber, i, _firstBackDepth);
            _itemsList.Add(itemScript);
            // Depths step by 2 per card: glow 19 − 2i, background 20 − 2i, back sprite 21 − 2i.
            // Card 1 gets 17/18/19 and card 5 gets 9/10/11, so each card keeps its own three
            // layers and earlier cards draw over later ones.
            itemScript.background.depth = _firstBackDepth - i * 2;
            foreach (GameObject glowItem in itemScript.glow)
            {
                glowItem.GetComponent<UISprite>().depth = _firstBackDepth - 1 - i * 2;
            }
            itemScript.back.GetComponentInChildren<UISprite>().depth = _firstBackDepth + 1 - i * 2;
        }

        // When dayNumber lies outside 1..itemsCount no card matched, and the first card is used as
        // today's.
        if (!todayItem)
        {
            todayItem = _itemsList.First().gameObject;
        }

        // Each pass overwrites the pair, so only the last enumerated entry of the day's Bonus is
        // given.
        foreach (int key in dayData.Bonus.Keys)
        {
            _takeMaterialSid = key;
            _takeMaterialCount = dayData.Bonus[key];
        }

        gridScript.Reposition();

        StartCoroutine(CardsAnim());

        everydayCloudTodayItem.Initialization(_takeMaterialSid, _takeMaterialCount, _dayNumber);

        SetLocales();
    }

    private void SetLocales()
    {
        takeButton.GetComponentInChildren<UILabel>().text = Lang.localeDictionary["flash:1382952379737"];
        confirmButton.GetComponentInChildren<UILabel>(true).text = Lang.localeDictionary["flash:1382952380298"];
    }

    public void TakeBonus()
    {
        SoundManager.Instance.PlaySingle("Click");

        TweenRotation rotationTween = todayItem.GetComponentInChildren<TweenRotation>();
        rotationTween.duration = 0.2f;
        rotationTween.PlayForward();
        // Only closing waits for the particles; the stock, the fly effect and the saved take
        // happen right away.
        todayItem.GetComponent<EverydayBonusItem>().MakePrticles(() => { CloseWindow(); });
        Stock.instance.Add(_takeMaterialSid, _takeMaterialCount);
        MakeFly(_takeMaterialSid, todayItem.transform);
        EverydayBonusManager.instance.SetNewPrefs();
        _isBonusTaken = true;
        NGUITools.SetActive(takeButton, false);
    }

    void MakeFly(int rewardId, Transform parentTrans)
    {
        int amount = 1;
        Vector3 scale = new Vector3(1.6f, 1.6f, 1.6f);
        OverDepthItems.instance.SetActive(true);
        for (int i = 0; i < amount; i++)
        {
            GameObject item = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
            item.transform.position = parentTrans.position;
            item.transform.localScale = scale;

            // Random.Range(-1, 2) yields −1, 0 or 1, and 0 becomes 1. The direction is therefore
            // −1 one time in three and 1 otherwise.
            int direction = UnityEngine.Random.Range(-1, 2);
            if (direction == 0) direction = 1;

            item.GetComponent<CollectedItem>().sid = rewardId;
            item.GetComponent<CollectedItem>().achievement = true;
            NGUITools.SetActive(item.GetComponent<CollectedItem>().shine, true);

            item.GetComponent<CollectedItem>().StartCoroutine(item.GetComponent<CollectedItem>()
                .boom(true, Vector3.zero, 2.5f, direction));

            OverDepthItems.instance.LastObjectSpawned(item);
        }
    }

    IEnumerator CardsAnim()
    {
        EverydayBonusItem todayItemScript = todayItem.GetComponent<EverydayBonusItem>();
        // Passes 9 to today's card before the other cards are set up.
        todayItemScript.ForwardMoveAnim(10-1);
        yield return new WaitForSeconds(1f);
        foreach (EverydayBonusItem item in _itemsList)
        {
            item.SetupComponents();
        }
        yield return new WaitForSeconds(0.5f);
        takeButton.GetComponent<UIButton>().isEnabled = true;
    }

    public void OnCloseButtonClick()
    {
        // Clicks before the bonus is taken are ignored, so the window cannot be closed without
        // taking it.
        if (_isBonusTaken)
        {
            SoundManager.Instance.PlaySingle("Click");
            CloseWindow();
        }
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        // contentParams must hold a boxed int under the name of PrefsTypes.DayNumber. A missing
        // key gives null, and unboxing null or another type throws.
        Init((int)contentParams[PrefsTypes.DayNumber.ToString()]);
        ScaleAnimation(mainWindowObject);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        // Restores full scale when the window is closed during its open animation.
        if (transform.localScale.x < 1f)
            transform.localScale = new Vector3(1f, 1f, 1f);
        everydayCloudTodayItem.UnloadResouces();
        ClearObjects();
    }
}
