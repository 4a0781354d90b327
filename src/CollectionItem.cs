/*
 * Shows one collection row with the collection's title, up to three reward slots and one slot per
 * required material, and lets the player trade full sets of materials for the rewards.
 * Initialization reads the collection definition, fills the reward slots, spawns the material
 * slots and records their sids in elementsSidCount. UpdateItem then reloads each material count
 * from Stock. The smallest of those counts is how many full sets can be exchanged, and it drives
 * the exchange buttons. The exchange methods add rewards to Stock, take materials, tell
 * CollectionManager, play fly-out effects and refresh the row and each material slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CollectionItem : MonoBehaviour
{
    public GameObject collectionElementPrefab;
    public bool IsHighlight { get; private set; }

    public GameObject exchangeAllButton;
    public GameObject exchangeAllButtonParticle;

    public GameObject exchangeOneButton;
    public GameObject exchangeOneButtonParticles;

    public Transform rewardTransform;

    public UILabel titleLabel;
    public UILabel rewardLabel;
    public UILabel exchangeAllButtonLabel;
    public UILabel exchangeOneButtonLabel;

    public UI2DSprite firstSprite;
    public UILabel firstCountLabel;

    public UI2DSprite secondSprite;
    public UILabel secondCountLabel;

    public UI2DSprite thirdSprite;
    public UILabel thirdCountLabel;

    public UIGrid grid;


    /// <summary>
    /// Material sid to owned count for this collection. UpdateItem overwrites every value from
    /// Stock. It stays null until Initialization runs, and OnEnable checks for that.
    /// </summary>
    private Dictionary<int, int> elementsSidCount;
    /// <summary>
    /// Reward sid to amount per exchanged set. It holds at most three entries, because only the
    /// first three rewards are stored.
    /// </summary>
    public Dictionary<int, int> rewardSidCount;
    
    public int PageNumber;

    [SerializeField]
    private GameObject glow;

    /// <summary>
    /// Material slot components created in Initialization, refreshed after every exchange.
    /// </summary>
    List<CollectionItemElment> elements;
    int sid;
    string changeText;
    bool top = false;

    /// <summary>
    /// True when at least one full set of materials is owned.
    /// </summary>
    public bool IsCollected
    {
        get
        {
            return _canExchangeCount > 0 ? true : false;
        }
    }

    Vector3 endPos;
    /// <summary>
    /// Number of full sets that can be exchanged, the minimum over elementsSidCount. It is
    /// recomputed in each UpdateItem.
    /// </summary>
    int _canExchangeCount;

    /// <summary>
    /// Builds the row for collection sid. collectionElements maps material sid to the collection it
    /// belongs to, and only entries whose value equals sid become slots here. Every dictionary is
    /// recreated, so calling this again drops earlier counts but leaves slots already added to the
    /// grid in place. _top is passed on to the slots and decides whether reward icons fly upward.
    /// </summary>
    public void Initialization(int sid, Dictionary<int, int> collectionElements, bool _top)
    {
        this.sid = sid;
        top = _top;
        
        elementsSidCount = new Dictionary<int, int>();
        elements = new List<CollectionItemElment>();
        rewardSidCount = new Dictionary<int, int>();

        var collection = GameData.GetModel<GameDataModel.CollectionDataModel>().GetCollection(sid);
        titleLabel.text = Lang.localeDictionary[collection.Title];

        // The third slot starts hidden and is shown only when a third reward exists.
        NGUITools.SetActive(thirdSprite.gameObject, false);

        int rewardCounter = 0;

        // Rewards are assigned to slots in dictionary order: the first key goes to slot one, and
        // so on. A fourth or later reward still raises rewardCounter but gets no slot and no entry
        // in rewardSidCount.
        foreach (var reward in collection.Reward.Keys)
        {
            switch (rewardCounter)
            {
                case 0:
                    rewardSidCount.Add(reward, collection.Reward[reward]);
                    firstSprite.sprite2D = SpriteManager.instance.GetSprite(reward);

                    ClickTipOnCollider clickTipOnColliderFirstSprite = firstSprite.GetComponent<ClickTipOnCollider>();
                    if (clickTipOnColliderFirstSprite != null)
                    {
                        clickTipOnColliderFirstSprite.Initialization(firstSprite.gameObject, reward, true);
                    }
                    
                    firstCountLabel.text = collection.Reward[reward].ToString();
                    break;
                case 1:
                    rewardSidCount.Add(reward, collection.Reward[reward]);
                    secondSprite.sprite2D = SpriteManager.instance.GetSprite(reward);
                    secondCountLabel.text = collection.Reward[reward].ToString();
                    
                    ClickTipOnCollider clickTipOnColliderSecondSprite = secondSprite.GetComponent<ClickTipOnCollider>();
                    if (clickTipOnColliderSecondSprite != null)
                    {
                        clickTipOnColliderSecondSprite.Initialization(firstSprite.gameObject, reward, true);
                    }
                    
                    break;
                case 2:
                    NGUITools.SetActive(thirdSprite.gameObject, true);
                    rewardSidCount.Add(reward, collection.Reward[reward]);
                    thirdSprite.sprite2D = SpriteManager.instance.GetSprite(reward);
                    thirdCountLabel.text = collection.Reward[reward].ToString();
                    
                    ClickTipOnCollider clickTipOnColliderThirdSprite = thirdSprite.GetComponent<ClickTipOnCollider>();
                    if (clickTipOnColliderThirdSprite != null)
                    {
                        clickTipOnColliderThirdSprite.Initialization(firstSprite.gameObject, reward, true);
                    }
                    
                    break;
            }
            rewardCounter++;
        }

        int i = 0;
        // The running index i gives each spawned slot its position in the grid.
        // CollectionItemElment uses it to put tooltips on the left from index 3 on.
        foreach (var element in collectionElements)
        {
            if (element.Value == sid)
            {
                var elementGO = collectionElementPrefab;
                elementGO = NGUITools.AddChild(grid.gameObject, elementGO);
                elementGO.GetComponent<CollectionItemElment>().Initialization(element.Key, i, top);
                elements.Add(elementGO.GetComponent<CollectionItemElment>());


                // Counts start at 0 and are filled from Stock by the UpdateItem call below.
                elementsSidCount.Add(element.Key, 0);
                i++;
            }
        }

        // SetLocales must run before UpdateItem, because UpdateItem builds the button labels from
        // changeText.
        SetLocales();
        UpdateItem();
        SetRewardPosition(rewardCounter);
    }

    /// <summary>
    /// Shifts the reward block right by 46 units for each unused slot. With 1 reward x is 92, with
    /// 2 it is 46, with 3 it is 0. Any other count, such as 0 or 4 rewards, leaves the position
    /// unchanged.
    /// </summary>
    private void SetRewardPosition(int count)
    {
        switch (count)
        {
            case 1:
                rewardTransform.localPosition = new Vector3(92, 0, 0);
                break;
            case 2:
                rewardTransform.localPosition = new Vector3(46, 0, 0);
                break;
            case 3:
                rewardTransform.localPosition = new Vector3(0, 0, 0);
                break;
        }
    }

    private void SetLocales()
    {
        changeText = Lang.localeDictionary["flash:1382952380010"];
        rewardLabel.text = Lang.localeDictionary["flash:1382952380000"];
    }

    /// <summary>
    /// Stores the flag and shows or hides the glow object to match.
    /// </summary>
    public void Highlight(bool light)
    {
        IsHighlight = light;
        NGUITools.SetActive(glow, IsHighlight);
    }

    /// <summary>
    /// Reloads the material counts from Stock and recomputes how many sets can be exchanged. A
    /// material that Stock does not report counts as 0. LINQ Min throws if the collection has no
    /// material slots.
    /// </summary>
    private void UpdateItem()
    {
        // The loop writes through the indexer, so it iterates over a copy to keep the enumerator
        // valid.
        var copyOfSelementsSidCount = new Dictionary<int, int>(elementsSidCount);
        foreach (var item in copyOfSelementsSidCount)
        {
            if (Stock.instance.CheckMaterial(item.Key))
            {
                elementsSidCount[item.Key] = Stock.instance.GetMaterialCount(item.Key);
            }
            else
            {
                elementsSidCount[item.Key] = 0;
            }
        }

        _canExchangeCount = elementsSidCount.Min(x => x.Value);
        // With at least one set, CollectionManager is asked to refresh its mark and both buttons
        // are shown.
        if (_canExchangeCount > 0)
        {
            CollectionManager.instance.UpdateMark();
            NGUITools.SetActive(exchangeAllButton, true);
            NGUITools.SetActive(exchangeOneButton, true);
        }
        else
        {
            NGUITools.SetActive(exchangeAllButton, false);
            NGUITools.SetActive(exchangeOneButton, false);
        }

        exchangeAllButtonLabel.text = (changeText + " x" + _canExchangeCount);
        // The exchange-all button stays visible only for two or more sets. For example, counts {3,
        // 1, 2} give a minimum of 1, so only the exchange-one button is left shown, and the hidden
        // label reads " x1".
        NGUITools.SetActive(exchangeAllButton, _canExchangeCount > 1 ? true : false);

        exchangeOneButtonLabel.text = (changeText + " x1");
    }

    /// <summary>
    /// Counts are refreshed each time the row is shown again, but only after Initialization has
    /// created the dictionary.
    /// </summary>
    void OnEnable()
    {
        if (elementsSidCount != null)
        {
            UpdateItem();
        }
    }

    /// <summary>
    /// Shows the exchange-all particle object for two seconds, then hides it again.
    /// </summary>
    IEnumerator BootParticlesOverButton(bool needParticles = true)
    {
        NGUITools.SetActive(exchangeAllButtonParticle, needParticles);
        yield return new WaitForSeconds(2f);
        NGUITools.SetActive(exchangeAllButtonParticle, !needParticles);
    }

    /// <summary>
    /// Spawns a copy of the exchange-all particle object under the exchange-one particle anchor and
    /// destroys it after two seconds, so repeated clicks each get their own effect.
    /// </summary>
    private void GenerateParticleOverButton(bool needParticles = true)
    {
        var go = Instantiate(exchangeAllButtonParticle);
        go.transform.SetParent(exchangeOneButtonParticles.transform);
        go.transform.localPosition = Vector3.zero;
        NGUITools.SetActive(go, needParticles);
        Destroy(go, 2f);
    }

    /// <summary>
    /// Trades one set: each reward amount is added to Stock once, one of each material is taken,
    /// and CollectionManager removes one completed collection.
    /// </summary>
    public void ExchangeOneItemsInCollection()
    {
        GenerateParticleOverButton();
        OverDepthItems.instance.SetActive(true);
        SoundManager.Instance.PlaySingle("Click");

        // The integer overload of Random.Range is used, so the start x falls in -100..-51 and the
        // step in 130..249.
        float deviationHorisontal = UnityEngine.Random.Range(-100, -50);
        Vector3 localOffset = new Vector3(deviationHorisontal, 0, 0);

        float delta = UnityEngine.Random.Range(130, 250);
        Vector3 localScale1 = new Vector3(delta, 0, 0);

        Vector3 locScale = new Vector3(1.2f, 1.2f, 1.2f);
        int j = 0;
        float timer = 0;

        // Quest and achievement progress are reported before any stock changes.
        QuestManager.instance.CheckAction("stock", "exchange", sid, 1, 0.5f);

        GameServicesManager.instance.ReportAchievementProgress(AchievementType.Collection, 1);

        var keys = new List<int>();

        foreach (var rewardItem in rewardSidCount)
        {
            keys.Add(rewardItem.Key);
        }

        foreach (var rew in rewardSidCount)
        {
            keys.Add(rew.Key);

            Stock.instance.Add(rew.Key, rew.Value);

            var buyed = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
            buyed.GetComponent<CollectedItem>().sid = rew.Key;
            // The offset grows by step*j, so the jumps between icons are 0, step and 2*step. With
            // a start of -80 and a step of 200, the icons land at x -80, 120 and 520.
            localOffset += localScale1 * j;
            // Icons land 120..179 above the row when top is set, otherwise 150..51 below it.
            localOffset.y = top ? UnityEngine.Random.Range(120, 180) : UnityEngine.Random.Range(-150, -50);
            endPos = localOffset;
            buyed.transform.localScale = locScale;
            var bI = buyed.GetComponent<CollectedItem>();
            bI.StartCoroutine(bI.boom(top, endPos, 1.5f, 0));

            // keys[0] is the first reward's sid, so only the first icon spawned is handed to
            // OverDepthItems.
            if (rew.Key == keys[0])
            {
                OverDepthItems.instance.LastObjectSpawned(buyed);
            }
            StartCoroutine(HUDText.PutTextOnGUIFlyUp("+" + rew.Value, transform, transform.position, timer));
            // Each reward's "+amount" text starts 0.5 s after the one before it.
            timer += 0.5f;
            j++;
        }

        var copyOfSelementsSidCount = new Dictionary<int, int>(elementsSidCount);
        foreach (var item in copyOfSelementsSidCount)
        {
            elementsSidCount[item.Key]--;
            Stock.instance.Take(item.Key, 1);
        }

        CollectionManager.instance.RemoveOneCollection(sid);

        // UpdateItem recomputes this value from Stock anyway, so the decrement only lasts until
        // the next line.
        _canExchangeCount--;
        UpdateItem();
        foreach (var element in elements)
        {
            element.UpdateItem();
        }

    }

    /// <summary>
    /// Trades every full set at once, using _canExchangeCount as the multiplier for rewards,
    /// materials and the achievement report. The fly-out effects are the same as for a single
    /// exchange.
    /// </summary>
    public void ExchangeAllItemsInCollection()
    {
        IEnumerator enumerator = BootParticlesOverButton(true);
        StartCoroutine(enumerator);

        OverDepthItems.instance.SetActive(true);
        SoundManager.Instance.PlaySingle("Click");

        float deviationHorisontal = UnityEngine.Random.Range(-100, -50);
        Vector3 localOffset = new Vector3(deviationHorisontal, 0, 0);

        float delta = UnityEngine.Random.Range(130, 250);
        Vector3 localScale1 = new Vector3(delta, 0, 0);

        Vector3 locScale = new Vector3(1.2f, 1.2f, 1.2f);
        int j = 0;
        float timer = 0;

        QuestManager.instance.CheckAction("stock", "exchange", sid, 1, 0.5f);

        GameServicesManager.instance.ReportAchievementProgress(AchievementType.Collection, _canExchangeCount);

        var keys = new List<int>();

        foreach (var rewardItem in rewardSidCount)
        {
            keys.Add(rewardItem.Key);
        }

        foreach (var rew in rewardSidCount)
        {
            keys.Add(rew.Key);

            // For example, a reward of 5 with 3 sets adds 15 to Stock.
            Stock.instance.Add(rew.Key, rew.Value * _canExchangeCount);

            var buyed = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
            buyed.GetComponent<CollectedItem>().sid = rew.Key;
            localOffset += localScale1 * j;
            localOffset.y = top ? UnityEngine.Random.Range(120, 180) : UnityEngine.Random.Range(-150, -50);
            endPos = localOffset;
            buyed.transform.localScale = locScale;
            var bI = buyed.GetComponent<CollectedItem>();
            bI.StartCoroutine(bI.boom(top, endPos, 1.5f, 0));
            
            if (rew.Key == keys[0])
            {
                OverDepthItems.instance.LastObjectSpawned(buyed);
            }
            StartCoroutine(HUDText.PutTextOnGUIFlyUp("+" + rew.Value, transform, transform.position, timer));
            timer += 0.5f;
            j++;
        }

        var copyOfSelementsSidCount = new Dictionary<int, int>(elementsSidCount);
        foreach (var item in copyOfSelementsSidCount)
        {
            elementsSidCount[item.Key]--;
            // Takes the whole set count of each material. The decrement above changes the local
            // value by only one, but UpdateItem then reloads every count from Stock.
            Stock.instance.Take(item.Key, _canExchangeCount);
        }

        // This must run while _canExchangeCount still holds the old set count, because the
        // UpdateItem call after it resets that count from Stock.
        CollectionManager.instance.RemoveCollection(sid, _canExchangeCount);
        UpdateItem();
        foreach (var element in elements)
        {
            element.UpdateItem();
        }
    }

    void ExchangeOne()
    {
        
    }
}
