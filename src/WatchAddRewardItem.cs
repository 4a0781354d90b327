/*
 * Runs one reward card of the watch-ad window. Initialization places the card and picks a material
 * from the current reward pool by weighted percent, skipping materials whose daily drop limit,
 * tracked on the cinema unit, is reached. Click flips or reveals the card depending on the pool.
 * The reward is granted by raising the cinema's per-material counter and adding the material to
 * Stock. Granting also flies one icon per unit, plays particles, and resets and closes the window.
 * RotateCard drives the flip, slowing it on each call until the face is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WatchAddRewardItem : MonoBehaviour
{
    [SerializeField] public UISprite ChestSprite;
    [SerializeField] private TweenRotation tweenRotation;
    [SerializeField] public UI2DSprite itemSprite;
    [SerializeField] public UILabel itemName;
    [SerializeField] public GameObject particles;
    [SerializeField] public GameObject substrate;

    [SerializeField]
    public GameObject face, back;

    /// <summary>
    /// RotateCard resets the flip duration to 0.13 s, adds 0.01 s per call and stops once it passes
    /// 0.2 s.
    /// </summary>
    private const float _basicRotationTime = 0.13f;
    private const float _maxRotationTime = 0.2f;
    private const float _slowSpeed = 0.01f;

    private bool _isForward;
    private bool _enoughOfRotation;

    private GameDataModel.WatchAddData watchAddData;
    private int matSIDToGive;
    private int matAmountToGive;
    private WatchAddWindow.RewardPool curRewardPool;
    /// <summary>
    /// Counts picks across every GenerateRandomItem call, including retries. Only
    /// SetFirstSuitableFromPool resets it.
    /// </summary>
    private int generatorCounter;
    private Vector3 posOffSet;

    [HideInInspector]
    public int itemNumber;
    private static int POS_OFFSET = -250;
    public bool isShownFromSecondPool = false;
    public static int GENERATOR_LIMIT_COUNT = 500;
    public bool isThisItemRewarded = false;

    private Cinema cinema;

    List<int> materialsSeedsReachedGivedLimit = new List<int>();

    /// <summary>
    /// itemNumber places the card horizontally: (2 - itemNumber) * -250 gives -250 for card 1, 0
    /// for card 2 and 250 for card 3. The pool index is the enum value minus one. The loop draws
    /// three times, and each draw overwrites the last, so only the final pick is kept.
    /// </summary>
    internal void Initialization(WatchAddWindow.RewardPool curRewardPool, int itemNumber, int unitSid, bool isWantedToMove = true)
    {
        cinema = UnitsManager.instance.FindBySid(unitSid) as Cinema;
        this.itemNumber = itemNumber;
        posOffSet = new Vector3((2 - itemNumber) * POS_OFFSET, 0, 0);
        if (isWantedToMove)
        {
            transform.localPosition += posOffSet;
        }
        this.curRewardPool = curRewardPool;
        this.watchAddData = GameData.GetModel<GameDataModel.WatchAddDataModel>().GetData(unitSid);

        for (int i = 0; i < 3; i++)
        {
            GenerateRandomItem();
        }

        itemName.text = Lang.localeDictionary["flash:1502357962520"];
    }

    /// <summary>
    /// After more than 500 picks the random draw is replaced by the first pool material that is
    /// still under its limit. This also bounds the retries that GenerateRandomUsingDistribution
    /// makes when it hits a capped material.
    /// </summary>
    private void GenerateRandomItem()
    {
        generatorCounter++;
        if (generatorCounter > GENERATOR_LIMIT_COUNT)
        {
            SetFirstSuitableFromPool();
        }
        else
        {
            GenerateRandomUsingDistribution();
        }
    }

    /// <summary>
    /// The pool's PercentDropChance values must add up to exactly 100.
    /// </summary>
    private bool CheckIfProbabilitySumIsOne()
    {
        int checkSum = 0;

        foreach (GameDataModel.PoolMaterial poolMaterial in watchAddData.currentPools[(int)curRewardPool - 1].poolMaterials)
        {
            checkSum += poolMaterial.PercentDropChance;
        }
        return (100 == checkSum) ? true : false;
    }

    /// <summary>
    /// Walks the pool with a running start percent and picks the material whose band contains a
    /// roll in 0..99. With chances 50, 30 and 20 and a roll of 65, the first band 0..49 misses, the
    /// start becomes 50, and the second band 50..79 wins. If the sum check fails, an error is
    /// logged and the previous pick is kept.
    /// </summary>
    private void GenerateRandomUsingDistribution()
    {
        if (CheckIfProbabilitySumIsOne())
        {
            int startPercent = 0;
            int randPoint = UnityEngine.Random.Range(0, 100);

            foreach (GameDataModel.PoolMaterial poolMaterial in watchAddData.currentPools[(int)curRewardPool - 1].poolMaterials)
            {
                if (randPoint >= startPercent && randPoint < startPercent + poolMaterial.PercentDropChance)
                {
                    int unitDailyAmount = 0;
                    // The amount is rolled before the daily-limit check, with Unity's integer
                    // range, which excludes MaxOnceDrop.
                    matAmountToGive = UnityEngine.Random.Range(poolMaterial.MinOnceDrop, poolMaterial.MaxOnceDrop);

                    if (cinema.rewardedMaterialsCounts.TryGetValue(poolMaterial.SID, out unitDailyAmount))
                    {
                        if (unitDailyAmount >= poolMaterial.MaxDropPerDayAmount)
                        {

                            // The material has reached its daily limit, so a new draw is made.
                            // This counts toward the 500-pick limit.
                            GenerateRandomItem();
                            return;
                        }
                        else
                        {
                            matSIDToGive = poolMaterial.SID;
                            break;
                        }
                    }
                    else
                    {
                        matSIDToGive = poolMaterial.SID;
                        break;
                    }
                }
                else
                {
                    startPercent += poolMaterial.PercentDropChance;
                }
            }

        }
        else
        {
            Debug.LogError("sum of probability from admin doesn`t equals 1");
            return;
        }
    }

    /// <summary>
    /// Takes the first material whose recorded daily count is below MaxDropPerDayAmount, or that
    /// has no record. If every material is capped, matSIDToGive keeps its earlier value, while
    /// matAmountToGive holds the last material's roll.
    /// </summary>
    private void SetFirstSuitableFromPool()
    {
        generatorCounter = 0;

        foreach (GameDataModel.PoolMaterial poolMaterial in watchAddData.currentPools[(int)curRewardPool - 1].poolMaterials)
        {
            int unitDailyAmount = 0;
            matAmountToGive = UnityEngine.Random.Range(poolMaterial.MinOnceDrop, poolMaterial.MaxOnceDrop);
            if (cinema.rewardedMaterialsCounts.TryGetValue(poolMaterial.SID, out unitDailyAmount))
            {
                if (unitDailyAmount >= poolMaterial.MaxDropPerDayAmount)
                {
                    continue;
                }
                else
                {
                    matSIDToGive = poolMaterial.SID;
                    break;
                }
            }
            else
            {
                matSIDToGive = poolMaterial.SID;
                break;
            }

        }
    }

    /// <summary>
    /// In the Third and Fourth pools, a click flips the card and grants after the 0.75 s reveal,
    /// and Third first clears the other items' rewarded state. In the First and Second pools, the
    /// first click asks the window to reroll this item, flips the card and reveals it, which
    /// already grants. A later click, with isShownFromSecondPool set, grants immediately without
    /// revealing. In every case the window's buttons are disabled first.
    /// </summary>
    public void Click()
    {
        if (curRewardPool == WatchAddWindow.RewardPool.Fourth || curRewardPool == WatchAddWindow.RewardPool.Third)
        {
            var window = WindowManager.instance.GetWindow(WindowUtility.watchAddWindow) as WatchAddWindow;
            if (curRewardPool == WatchAddWindow.RewardPool.Third && window != null)
            {
                window.MakeAllSecondFirstItemNotRewarded();
            }
            if (window != null)
            {
                window.DisableButtons();
            }

            PlayRotationAnimation();
            StartCoroutine(ShowReward(0.75f));

        }
        else if (curRewardPool == WatchAddWindow.RewardPool.First || curRewardPool == WatchAddWindow.RewardPool.Second)
        {
            if (isShownFromSecondPool)
            {
                var window = WindowManager.instance.GetWindow(WindowUtility.watchAddWindow) as WatchAddWindow;
                if (window != null)
                {
                    window.DisableButtons();
                }
                StartCoroutine(GiveRewardItem());
            }
            else
            {
                var window = WindowManager.instance.GetWindow(WindowUtility.watchAddWindow) as WatchAddWindow;
                if (window != null)
                {
                    window.Reroll(value: true, itemNumber: itemNumber);
                    window.DisableButtons();
                }
                isShownFromSecondPool = true;
                PlayRotationAnimation();
                StartCoroutine(ShowReward(0.75f));
            }
        }

    }

    private IEnumerator EnableButton()
    {
        yield return new WaitForSeconds(0.8f);
        var window = WindowManager.instance.GetWindow(WindowUtility.watchAddWindow) as WatchAddWindow;
        if (window != null)
        {
            window.EnableButtons();
        }
    }

    /// <summary>
    /// Swaps the chest for the chosen material's sprite, drawn at depth 20, then grants the reward.
    /// </summary>
    private IEnumerator ShowReward(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);

        NGUITools.SetActive(ChestSprite.gameObject, false);
        NGUITools.SetActive(itemSprite.gameObject, true);

        itemSprite.sprite2D = SpriteManager.instance.GetSprite(matSIDToGive);
        itemSprite.depth = 20;
        itemName.text = Lang.GetTitle(matSIDToGive);
        StartCoroutine(GiveRewardItem());
    }

    private void PlayRotationAnimation()
    {
        tweenRotation.ResetToBeginning();
        tweenRotation.PlayForward();
    }

    /// <summary>
    /// Records one more drop of the material on the cinema, used for the daily limits, then adds
    /// the rolled amount to Stock. The 1 s pause happens only when the card came from the Third or
    /// Fourth pool, since every other path sets isShownFromSecondPool before granting.
    /// </summary>
    private IEnumerator GiveRewardItem()
    {
        isThisItemRewarded = true;

        int dailyDropAmount = 0;
        if (cinema.rewardedMaterialsCounts.TryGetValue(matSIDToGive, out dailyDropAmount))
        {
            cinema.rewardedMaterialsCounts[matSIDToGive]++;
        }
        else
        {
            cinema.rewardedMaterialsCounts.Add(matSIDToGive, 1);
        }


        Dictionary<int, int> matToAdd = new Dictionary<int, int>();
        matToAdd.Add(matSIDToGive, matAmountToGive);
        Stock.instance.AddAll(matToAdd);

        if (!isShownFromSecondPool)
            yield return new WaitForSeconds(1f);

        NGUITools.SetActive(itemSprite.gameObject, false);
        MakeFly();
        StartCoroutine(BootParticlesOverButton(true));

        var window = WindowManager.instance.GetWindow(WindowUtility.watchAddWindow) as WatchAddWindow;
        if (window != null)
        {
            window.ResetWindow();
            // The window is reset at once and closed two seconds later. Without a window, nothing
            // is reset or closed.
            yield return new WaitForSeconds(2f);
            window.CloseWindow(false);
        }
    }

    /// <summary>
    /// Grants the same way as GiveRewardItem but without delays, particles or closing the window.
    /// </summary>
    public void HardGiveRewardItem()
    {
        int dailyDropAmount = 0;
        if (cinema.rewardedMaterialsCounts.TryGetValue(matSIDToGive, out dailyDropAmount))
        {
            cinema.rewardedMaterialsCounts[matSIDToGive]++;
        }
        else
        {
            cinema.rewardedMaterialsCounts.Add(matSIDToGive, 1);
        }

        Dictionary<int, int> matToAdd = new Dictionary<int, int>();
        matToAdd.Add(matSIDToGive, matAmountToGive);
        Stock.instance.AddAll(matToAdd);

        NGUITools.SetActive(itemSprite.gameObject, false);
        MakeFly();

        var window = WindowManager.instance.GetWindow(WindowUtility.watchAddWindow) as WatchAddWindow;
        if (window != null)
        {
            window.ResetWindow();
        }
    }

    /// <summary>
    /// Spawns one flying icon for each unit granted, at 1.6 scale. Icons starting left of x -100
    /// get direction 1, the others -1.
    /// </summary>
    private void MakeFly()
    {
        Vector3 locScale = new Vector3(1.6f, 1.6f, 1.6f);
        OverDepthItems.instance.SetActive(true);
        for (int i = 0; i < matAmountToGive; i++)
        {
            var buyed = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
            buyed.transform.position = transform.position;
            buyed.transform.localScale = locScale;
            int leftOrRight = 0;
            if (buyed.transform.position.x < -100)
                leftOrRight = 1;
            else
                leftOrRight = -1;
            buyed.GetComponent<CollectedItem>().sid = matSIDToGive;
            buyed.GetComponent<CollectedItem>().achievement = true;
            NGUITools.SetActive(buyed.GetComponent<CollectedItem>().shine, true);
            var bI = buyed.GetComponent<CollectedItem>();

            bI.StartCoroutine(bI.boom(true, Vector3.zero, 2.5f, leftOrRight));
            // Every icon is passed in turn, so the last one spawned is the one OverDepthItems
            // keeps.
            OverDepthItems.instance.LastObjectSpawned(buyed);
        }
    }

    /// <summary>
    /// Each call slows the flip by 0.01 s. After the duration passes 0.2 s, which takes about seven
    /// or eight calls from 0.13, the name switches to the material's title. Calls alternate between
    /// two steps. After a forward half turn, every face-side and back-side object is toggled and
    /// the tween reverses. Otherwise the tween plays forward again. The flip stops only once the
    /// rotation is slow enough and the face is showing, and then the duration returns to 0.13 s.
    /// </summary>
    public void RotateCard()
    {
        tweenRotation.duration += _slowSpeed;

        if (tweenRotation.duration > _maxRotationTime)
        {
            _enoughOfRotation = true;
            itemName.text = Lang.GetTitle(matSIDToGive);
        }

        if (_isForward)
        {
            NGUITools.SetActive(back, !back.activeSelf);
            NGUITools.SetActive(itemName.gameObject, !itemName.gameObject.activeSelf);
            NGUITools.SetActive(itemSprite.gameObject, !itemSprite.gameObject.activeSelf);
            NGUITools.SetActive(ChestSprite.gameObject, !ChestSprite.gameObject.activeSelf);
            NGUITools.SetActive(face, !face.activeSelf);

            tweenRotation.PlayReverse();
            _isForward = false;
        }
        else if (!_enoughOfRotation || face.activeSelf == false)
        {
            tweenRotation.PlayForward();
            _isForward = true;
        }
        else
        {
            tweenRotation.duration = _basicRotationTime;
            _enoughOfRotation = false;
        }
    }

    /// <summary>
    /// Shows the particle object for two seconds, then hides it.
    /// </summary>
    private IEnumerator BootParticlesOverButton(bool needParticles = true)
    {
        NGUITools.SetActive(particles, needParticles);
        yield return new WaitForSeconds(2f);
        NGUITools.SetActive(particles, !needParticles);
    }

    /// <summary>
    /// Shows the substrate and replays its scale tween from the start. A TweenScale component is
    /// expected on it.
    /// </summary>
    public void HighlightItemButtons()
    {
        if (substrate != null)
        {
            substrate.SetActive(true);
            substrate.GetComponent<TweenScale>().ResetToBeginning();
            substrate.GetComponent<TweenScale>().PlayForward();
        }
    }

}
