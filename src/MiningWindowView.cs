/*
 * Shows a mining unit's material, capacity, crafted count and remaining time. Initialize must run
 * first, since it stores the data and collects the slot sprites that the CraftedItemsCount setter
 * colours. The two write-only properties are set by the controller on each tick. GiveReward spawns
 * the animated item objects when the reward is taken.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class MiningWindowView : MonoBehaviour
{
    [SerializeField] private UILabel name;
    [SerializeField] private UI2DSprite bigMaterialIco;
    [SerializeField] private UILabel countLabel;
    /// <summary>
    /// Tint for slots that have not been filled yet.
    /// </summary>
    [SerializeField] private Color fadedColor = new Color32(84, 84, 84, 255);
    [SerializeField] private UIGrid itemsGrid;
    [SerializeField] private UILabel bonusPerTimePeriod;
    [SerializeField] private UI2DSprite smallMaterialIco;
    [SerializeField] private UILabel forLabel;
    [SerializeField] private UILabel restTime;
    [SerializeField] private UILabel takeLabel;
    [SerializeField] private UIButton takeBtn;
    [SerializeField] private GameObject takeBtnGlow;
    [SerializeField] private GameObject timerIco;

    private MiningWindowVO _data;

    private UI2DSprite[] _itemsFromGrid;
    
    public void Initialize(MiningWindowVO data)
    {
        if (data == null) throw new System.ArgumentNullException("data is null");
        _data = data;
        // Passing true includes inactive children, so slots hidden by an earlier capacity are
        // still found.
        _itemsFromGrid = itemsGrid.GetComponentsInChildren<UI2DSprite>(true);

        SetSprite(bigMaterialIco, _data.MaterialIco, 62, 62);
        SetSprite(smallMaterialIco, _data.MaterialIco, 40, 40);
        bonusPerTimePeriod.text = "+" + _data.IncreasePerTimePeriod;

        SetLoacales();
        SetSmallPicturesCountInGrid();
    }

    /// <summary>
    /// Slots past MaxCapacity are hidden. Example: 8 grid sprites and capacity 5 show the first
    /// five.
    /// </summary>
    private void SetSmallPicturesCountInGrid()
    {
        for (int i = 0; i < _itemsFromGrid.Length; i++)
        {
            NGUITools.SetActive(_itemsFromGrid[i].gameObject, i < _data.MaxCapacity);
            _itemsFromGrid[i].sprite2D = _data.MaterialIco;
        }
        
        itemsGrid.Reposition();
    }

    private void SetSprite(UI2DSprite sprite, Sprite ico, int width, int height)
    {
        sprite.sprite2D = ico;
        SpriteManager.MakeSpritePerfect(sprite, width, height);
    }

    private void SetLoacales()
    {
        // The data's Name is a locale key, not display text.
        name.text = Lang.localeDictionary[_data.Name];
        takeLabel.text = Lang.localeDictionary["flash:1509699157274"];
        forLabel.text = Lang.localeDictionary["flash:1514219009558"];
    }

    public int CraftedItemsCount
    {
        set
        {
            // Example: value 3 with capacity 5 shows "3/5", enables the button, leaves the glow
            // off, and colours slots 1–3 white and 4–5 faded. The loop runs to MaxCapacity, so the
            // grid must hold at least that many sprites.
            countLabel.text = value + "/" + _data.MaxCapacity;
            takeBtn.isEnabled = !(value == 0);
            NGUITools.SetActive(takeBtnGlow, value == _data.MaxCapacity);
            for (int i = 0; i < _data.MaxCapacity; i++)
            {
                _itemsFromGrid[i].color = i < value ? Color.white : fadedColor;
            }
        }
    }

    public int RestTime
    {
        set
        {
            // A value of zero hides the time label, its "for" label and the timer icon.
            restTime.text = TimeConverter.timeToCuts(value);
            NGUITools.SetActive(forLabel.gameObject, !(value == 0));
            NGUITools.SetActive(restTime.gameObject, !(value == 0));
            NGUITools.SetActive(timerIco, !(value == 0));
        }
    }

    public void GiveReward(List<int> rewardItems)
    {
        var rewardItemScale = new Vector3(1.6f, 1.6f, 1.6f);
        OverDepthItems.instance.SetActive(true);
        for (int i = 0; i < rewardItems.Count; i++)
        {
            var itemToSpawn = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
            itemToSpawn.transform.position = takeBtn.transform.position;
            itemToSpawn.transform.localScale = rewardItemScale;
            // Random.Range with integers excludes the upper bound, giving -1, 0 or 1. Zero is
            // turned into 1, so the spin is always -1 or 1.
            var rotation = UnityEngine.Random.Range(-1, 2);
            if (rotation == 0) rotation = 1;
            itemToSpawn.GetComponent<CollectedItem>().sid = rewardItems[i];
            itemToSpawn.GetComponent<CollectedItem>().achievement = true;
            NGUITools.SetActive(itemToSpawn.GetComponent<CollectedItem>().shine, true);
            var collectedItem = itemToSpawn.GetComponent<CollectedItem>();
            collectedItem.StartCoroutine(collectedItem.boom(true, Vector3.zero, 2.5f, rotation));
            OverDepthItems.instance.LastObjectSpawned(itemToSpawn);
        }
    }

    public UIButton GetTakeBtn()
    {
        return takeBtn;
    }
}
