/*
 * Shows pinata progress and lets the player start a game from the main view. OpenWindow resets the
 * view to main and runs Init, which hands the manager's data, capacity, level and the OnEndGame
 * callback to the game controller. Init then copies each level's material threshold into
 * levelCounts and refreshes the interface and progress bar, both of which read that array.
 * StartButtonClick moves to game and OnEndGame moves to reward, and each change re-runs
 * UpdateInterface to show or hide controls for that state. While play is blocked by a cooldown,
 * Timer.OnTick drives the countdown, and Init runs again once it expires.
 */
using GameDataModel;
using System.Collections;
using UnityEngine;

#pragma warning disable 618

public class PinataWindow : Window
{
    /// <summary>
    /// main shows the start, friends, test, bar, title and level controls; game hides every control
    /// UpdateInterface manages; reward keeps only help and close.
    /// </summary>
    private enum WindowState
    {
        main,
        game,
        reward
    }

    [SerializeField] private PinataGameController pinataGameController;
    [SerializeField] private UIButton startGameButton;
    [SerializeField] private UIButton helpButton;
    [SerializeField] private UIButton closeButton;
    [SerializeField] private UIButton friendMailButton;
    [SerializeField] private UIButton testButton;
    [SerializeField] private UILabel title;
    [SerializeField] private UILabel startButtonLabel;
    [SerializeField] private UILabel coldawnlabel;
    [SerializeField] private UILabel pinataLevelLabel;
    [SerializeField] private UILabel mailLabel;
    [SerializeField] private UIProgressBar bar;
    [SerializeField] private UI2DSprite needMaterialSprite;

    [SerializeField] private GrayscaleSwitcher[] icons;

    /// <summary>
    /// Holds needMaterialCount per pinata level, indexed like icons. Each entry is compared against
    /// the whole stock of needSid, so the thresholds act as running totals.
    /// </summary>
    private int[] levelCounts;
    /// <summary>
    /// Set by UpdateProggresBar to the segment being filled, clamped to the last level.
    /// </summary>
    private int currentFillItemIndex;
    private WindowState windowState;

    private void Awake()
    {
        startGameButton.onClick.Add(new EventDelegate(StartButtonClick));
        helpButton.onClick.Add(new EventDelegate(HelpButtonClick));
        friendMailButton.onClick.Add(new EventDelegate(OpenFriensViralWindow));
        // In debug builds only, adds ten units of material 351 and re-runs Init, so the label,
        // icons and bar pick up the new count at once.
        testButton.onClick.Add(new EventDelegate(() =>
        {
            if (!Debug.isDebugBuild)
                return;
            Stock.instance.Add(351, 10);
            Init();
        }));
        SetIconButtons();
        SetLocales();
        // The first progress-bar fill is delayed by one second.
        Invoke("UpdateProggresBar", 1);
    }

    private void SetIconButtons()
    {
        for(int i = 0; i < icons.Length; i++)
        {
            var rewardIcon = icons[i].GetComponentInChildren<PinataRewardIcon>();
            // The index is passed back to ShowReward and HideReward, where it serves both as the
            // pinata level and as the position in icons.
            rewardIcon.index = i;
            rewardIcon.OnShow = ShowReward;
            rewardIcon.OnHide = HideReward;
        }
    }

    private void ShowReward(int level)
    {
        // Reward icons can outnumber the configured levels; hovering an icon with no level behind
        // it does nothing.
        if (level > PinataGameManager.instance.pinataData.pinataLevels.Length - 1)
            return;
        var bonus = PinataGameManager.instance.pinataData.pinataLevels[level].finalTreasure;
        var items = TreasuresManager.instance.GetItemsFromTreasure(bonus, true);
        if (items == null || items.Count == 0)
            return;
        // The tip panel is placed at the hovered icon, shifted by the given offsets.
        RewardTipPanel.ShowRewards(items, icons[level].transform.position, 0.1f, -0.05f);
    }

    private void HideReward(int level)
    {
        RewardTipPanel.Close();
    }

    private void SetLocales()
    {
        title.text = Lang.localeDictionary["flash:1530607897628"];
        mailLabel.text = Lang.localeDictionary["flash:1530607956893"];
        startButtonLabel.text = Lang.localeDictionary["flash:1530607979612"];
    }
    
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        // The state is reset before Init so UpdateInterface shows the main controls even if the
        // last visit ended in game or reward.
        windowState = WindowState.main;
        Init();
        // Init runs first, so on opening, the countdown label is already active when Tick writes
        // its first value.
        CheckTime();
    }

    private void CheckTime()
    {
        // The countdown runs only while play is blocked and the cooldown end is still in the
        // future.
        if (!PinataGameManager.instance.CanPlay && PinataGameManager.instance.CooldownEndTime > UnixTime.instance.GetNowTime())
        {
            SubscribeOnTick();
            Tick();
        }
    }

    private void OpenFriensViralWindow()
    {
        PinataGameManager.instance.OpenFriendsViralWindow();
    }

    private void Init()
    {
        var capacity = PinataGameManager.instance.PinataCapacity;
        var level = PinataGameManager.instance.PinataLevel;
        var data = PinataGameManager.instance.pinataData;
        // OnEndGame is the controller's way back into this window when a game finishes.
        pinataGameController.Initialization(data, capacity, level, OnEndGame);
        // Rebuilt on every Init, so the thresholds follow any change to pinataData.
        levelCounts = new int[PinataGameManager.instance.pinataData.pinataLevels.Length];
        for (int i = 0; i < PinataGameManager.instance.pinataData.pinataLevels.Length; i++)
        {
            levelCounts[i] = PinataGameManager.instance.pinataData.pinataLevels[i].needMaterialCount;
        }

        needMaterialSprite.sprite2D = SpriteManager.instance.GetSprite(PinataGameManager.instance.pinataData.needSid);
        UpdateInterface();
        UpdateProggresBar();
    }

    private void Tick()
    {
        if (PinataGameManager.instance.CooldownEndTime > UnixTime.instance.GetNowTime())
        {
            // The remaining cooldown is the end time minus now, in UnixTime's units, formatted by
            // TimeConverter.
            var time = PinataGameManager.instance.CooldownEndTime - UnixTime.instance.GetNowTime();
            coldawnlabel.text = TimeConverter.timeToDays(time);
        }
        else
        {
            // Once the cooldown ends, the window is rebuilt shortly afterwards so the start button
            // can come back, and the tick is dropped.
            Invoke("Init", 1.1f);
            UnSubscribeOnTIck();
        }
    }

    private void UpdateInterface()
    {
        // Every control's visibility is derived from windowState and the manager's current values
        // on each call, so the method can run again after any change.
        NGUITools.SetActive(testButton.gameObject, windowState == WindowState.main);
        NGUITools.SetActive(startGameButton.gameObject, windowState == WindowState.main && PinataGameManager.instance.CanPlay);
        NGUITools.SetActive(friendMailButton.gameObject, windowState == WindowState.main);
        NGUITools.SetActive(bar.gameObject, windowState == WindowState.main);
        NGUITools.SetActive(title.gameObject, windowState == WindowState.main);
        NGUITools.SetActive(helpButton.gameObject, windowState == WindowState.main || windowState == WindowState.reward);
        NGUITools.SetActive(closeButton.gameObject, windowState == WindowState.main || windowState == WindowState.reward);
        NGUITools.SetActive(coldawnlabel.gameObject, (windowState == WindowState.main && PinataGameManager.instance.CooldownEndTime > UnixTime.instance.GetNowTime()) && windowState != WindowState.reward);
        NGUITools.SetActive(pinataLevelLabel.gameObject, windowState == WindowState.main);
        // A negative level is clamped to 0, and the label shows the count needed for the next
        // level; at the last level the label is hidden.
        var level = PinataGameManager.instance.PinataLevel < 0 ? 0 : PinataGameManager.instance.PinataLevel;
        // With thresholds 10, 30, 60, level 0 and a stock of 18, the label reads 18/30.
        var t = Stock.instance.GetMaterialCount(PinataGameManager.instance.pinataData.needSid) + "/";
        t += level == levelCounts.Length - 1 ? levelCounts[levelCounts.Length - 1] : levelCounts[level + 1];
        pinataLevelLabel.text = t;
        // This overrides the visibility set a few lines above, hiding the label at the last level
        // even in main.
        NGUITools.SetActive(pinataLevelLabel.gameObject, windowState == WindowState.main && level != levelCounts.Length - 1);
    }

    private void OnEndGame(bool succes)
    {
        windowState = WindowState.reward;
        // The manager is told the game ended before the refresh, so the start button reads CanPlay
        // as EndGame left it.
        PinataGameManager.instance.EndGame();
        UpdateInterface();
    }

    private void StartButtonClick()
    {
        // The state changes first so the main controls are hidden before the pinata starts.
        windowState = WindowState.game;
        UpdateInterface();
        pinataGameController.StartPinata();
        PinataGameManager.instance.StartGame();
    }

    private void HelpButtonClick()
    {
        // The help window takes a header, three description lines and three image names under
        // these keys.
        var data1 = new Hashtable
        {
            {"description", Lang.localeDictionary["flash:1530608029796"] + ":"},
            {"description1", Lang.localeDictionary["flash:1530608070733"]},
            {"description2", Lang.localeDictionary["flash:1530608107341"]},
            {"description3", Lang.localeDictionary["flash:1530608136140"]},
            
            {"image1", "HelpPinata1"},
            {"image2", "HelpPinata2"},
            {"image3", "HelpPinata3"}
        };

        WindowManager.instance.AddWindowToQueue(WindowUtility.helpWindow, WindowPriority.OverOtherWindows, data1);
    }

    private void SubscribeOnTick()
    {
        Timer.OnTick += Tick;
    }

    private void UnSubscribeOnTIck()
    {
        Timer.OnTick -= Tick;
    }

    private void OnDestroy()
    {
        // Tick is removed on destroy as well as on close. Removing a handler that is not
        // subscribed is allowed by C# events, so doing both does no harm.
        UnSubscribeOnTIck();
    }

    /// <summary>
    /// The bar is split evenly between levels: the reached levels fill whole segments and the
    /// current segment fills in proportion.
    /// </summary>
    private void UpdateProggresBar()
    {
        var currentMaterialCount = Stock.instance.GetMaterialCount(PinataGameManager.instance.pinataData.needSid);
        currentFillItemIndex = 0;
        for (int i = 0; i < levelCounts.Length; i++)
        {
            // icons is indexed in step with levelCounts, so there must be at least as many icons
            // as levels.
            if (currentMaterialCount >= levelCounts[i])
            {
                icons[i].IsGray = false;
                currentFillItemIndex = i + 1;
            }
            else
            {
                icons[i].IsGray = true;
            }
        }

        // With every threshold reached the index is held at the last level, so the bar shows full
        // instead of reading past the array.
        if (currentFillItemIndex >= levelCounts.Length)
            currentFillItemIndex = levelCounts.Length - 1;

        // Example with thresholds 10, 30, 60 and a stock of 18: index 1, a segment of 20, progress
        // 8/20, and the bar at 1/3 + 0.4/3 ≈ 0.47.
        var needMaterialForItem = currentFillItemIndex == 0 ? levelCounts[currentFillItemIndex] : levelCounts[currentFillItemIndex] - levelCounts[currentFillItemIndex - 1];

        // With the index held at the last level, a stock above the top threshold makes this
        // progress exceed the segment, so the bar value can go past 1.
        float resMaterialForItem = currentFillItemIndex == 0 ? currentMaterialCount : currentMaterialCount - levelCounts[currentFillItemIndex - 1];

        // resMaterialForItem is a float, so this is float division and fractions are kept.
        float itemProgedd = resMaterialForItem / needMaterialForItem;

        float progress = (float)(currentFillItemIndex) / levelCounts.Length;

        var result = progress + (itemProgedd / levelCounts.Length);

        bar.value = result;
    }

    public override void CloseWindow(bool casscade = false)
    {
        // The countdown handler is removed whatever the state, since it may have been subscribed
        // by CheckTime.
        UnSubscribeOnTIck();
        // Closing in the middle of a game stops the pinata before the window goes away.
        if (windowState == WindowState.game)
            pinataGameController.StopPinata(false);
        base.CloseWindow(casscade);
    }
}
