/*
 * Runs the galaxy minigame's HUD and menu: it turns clicks into calls on MGGalaxyDataManager,
 * BoosterManager and WindowManager, and reflects game events back as labels and floating counters.
 * Start subscribes to the static events of the data and booster managers, which OnDestroy removes
 * again; the time-up handler is attached on each game start and removed once it fires. Stopping a
 * running game slides the panels back, and stopping when the state is already Stop pays out the
 * reward and returns to the previously saved scene.
 */
using System;
using System.Collections;
using SaveManagerNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MGGalaxyUIManager : MonoBehaviour {


    [SerializeField]
    private UILabel time;
    [SerializeField]
    private UIButton StartButton;
    [SerializeField]
    private UIButton StopButton;
    [SerializeField]
    private UIButton HelpButton;
    [SerializeField]
    private UILabel score;
    [SerializeField]
    private UILabel level;
    [SerializeField]
    private TweenPosition TopPanel;
    [SerializeField]
    private TweenPosition BottomPanel;
    [SerializeField]
    private TweenPosition HelpPanel;
    [SerializeField]
    private Animator TitleScreenBear;
    [SerializeField]
    private UIButton CometDisableBooster;
    [SerializeField]
    private UIButton CometDisableBuy;
    [SerializeField]
    private UIButton CollectEverythingBooster;
    [SerializeField]
    private UIButton CollectEverythingBuy;
    [SerializeField]
    private UILabel CometDisableCount;
    [SerializeField]
    private UILabel CollectEverythingCount;
    [SerializeField]
    private UIButton ShopButton;
    [SerializeField]
    private UIButton RatingButton;
    [SerializeField]
    private GameObject ScoreBar;
    [SerializeField]
    private GameObject TimeBar;
    [SerializeField]
    private GameObject Counter;

    /// <summary>
    /// Raised with a booster ID when a booster button is used during a running game; only 366 and
    /// 367 are sent from here.
    /// </summary>
    public static event Action<int> OnBoosterClick;

    MGGalaxyDataManager dataManager;
    BoosterManager _boosterManager;
    
	// Use this for initialization
	void Start ()
	{
	    dataManager = MGGalaxyDataManager.instance;
	    _boosterManager = BoosterManager.Instance;

	    MGGalaxyDataManager.OnGameStart += OnGameStart;
        MGGalaxyDataManager.OnLevel += OnLevel;
        MGGalaxyDataManager.OnEnableEffect += OnEnableEffect;
	    BoosterManager.OnBoosterCountChange += OnBoosterCountChange;
        MGGalaxyDataManager.OnAddScore += OnAddScore;
        MGGalaxyDataManager.OnSubScore += OnSubScore;
        MGGalaxyDataManager.OnAddTime += OnAddTime;
        MGGalaxyDataManager.OnSubTime += OnSubTime;

        StartButton.onClick.Add(new EventDelegate(OnStartButton));
        StopButton.onClick.Add(new EventDelegate(OnStopButton));
        HelpButton.onClick.Add(new EventDelegate(OnHelpButton));
        ShopButton.onClick.Add(new EventDelegate(OnShopButton));
        CometDisableBooster.onClick.Add(new EventDelegate(OnDisableCometBoosterClick));
        CometDisableBuy.onClick.Add(new EventDelegate(OnDisableCometBuyClick));
        CollectEverythingBooster.onClick.Add(new EventDelegate(OnCollectEverythingBoosterClick));
        CollectEverythingBuy.onClick.Add(new EventDelegate(OnCollectEverythingBuyClick));

	    // Booster 366 is shown on the comet-disable label and 367 on the collect-everything label;
	    // OnBoosterCountChange keeps them current afterwards.
	    CometDisableCount.text = _boosterManager.GetMaterialCount(366).ToString();
	    CollectEverythingCount.text = _boosterManager.GetMaterialCount(367).ToString();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setTime(float seconds)
    {
        string time = SecToString(seconds);
        this.time.text = time;
    }

    private string SecToString(float seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        // Only the minutes and seconds parts are shown, zero-padded: 125 s gives "02 : 05", and
        // 3725 s also gives "02 : 05" because the hour is dropped.
        return t.Minutes.ToString("D2")+" : "+t.Seconds.ToString("D2");
    }

    public void setScore(float newScore)
    {
        this.score.text = newScore.ToString();
    }

    void OnTimeUp()
    {
        // Unsubscribing first makes a single time-up stop the game once; OnGameStart attaches the
        // handler again for the next round.
        MGGalaxyDataManager.OnTimeUp -= OnTimeUp;
        OnStopButton();
    }

    private void OnGameStart()
    {
       // Removing before adding keeps at most one subscription when several games are started in a
       // row.
       MGGalaxyDataManager.OnTimeUp -= OnTimeUp;
       MGGalaxyDataManager.OnTimeUp += OnTimeUp;
    }

    void OnDestroy()
    {
        MGGalaxyDataManager.OnGameStart -= OnGameStart;
        MGGalaxyDataManager.OnLevel -= OnLevel;
        MGGalaxyDataManager.OnEnableEffect -= OnEnableEffect;
        BoosterManager.OnBoosterCountChange -= OnBoosterCountChange;
        MGGalaxyDataManager.OnAddScore -= OnAddScore;
        MGGalaxyDataManager.OnSubScore -= OnSubScore;
        MGGalaxyDataManager.OnAddTime -= OnAddTime;
        MGGalaxyDataManager.OnSubTime -= OnSubTime;
        MGGalaxyDataManager.OnTimeUp -= OnTimeUp;
    }

    public void OnStartButton()
    {
        BottomPanel.Play();
        TopPanel.Play();
        HelpPanel.PlayReverse();
        // Panels and bear switch to the play layout before the data manager starts the game.
        TitleScreenBear.SetTrigger("StartBear");
        dataManager.StartGame();
    }

    public void OnHelpButton()
    {
        ShowHelpWindow();
    }

    public void OnStopButton()
    {
        // The game-over window is queued on every press, including the one that leaves the
        // minigame.
        ShowGameoverWindow();
        // When the data manager already reports Stop, the press leaves the minigame; otherwise it
        // stops the game and restores the title layout.
        if (MGGalaxyDataManager.state == MGGalaxyDataManager.MGGalaxyGameState.Stop)
        {
            ExitMinigame();
            return;
        }
        dataManager.StopGame();
        TitleScreenBear.ResetTrigger("StartBear");
        TitleScreenBear.SetTrigger("StopBear");
        BottomPanel.PlayReverse();
        TopPanel.PlayReverse();
        HelpPanel.Play();
    }

    private void OnLevel(int level)
    {
        // Levels arrive zero-based, so level 0 shows as 1.
        this.level.text = (level + 1).ToString();
    }

    void ExitMinigame()
    {
        var reward = dataManager.RewardData;
        var stock = MGGalaxySaveController.instance.UserStock;
        if (reward.rewardCount > 0)
        {
            // Adds the reward to any amount already held: 5 held plus a reward of 3 gives 8, and a
            // missing entry counts as 0. Nothing is saved when the reward count is zero or less.
            stock[reward.rewardSid] = (stock.ContainsKey(reward.rewardSid) ? stock[reward.rewardSid] : 0) + reward.rewardCount;
            MGGalaxySaveController.instance.SaveSceneData();
        }
        AssetBundleLoader.instance.ClearLoadedBundlesList();
        // Returns to the scene name saved under LastSceneName, replacing the current scene.
        SceneManager.LoadScene(PrefsManager.GetObj(PrefsTypes.LastSceneName).ToString(), LoadSceneMode.Single);
    }

   public void ShowGameoverWindow()
    {
        WindowManager.instance.AddWindowToQueue(WindowUtility.mggalaxyGameOver,WindowPriority.Normal,null);
    }

    public void ShowHelpWindow()
    {
        Debug.Log("тут окно помощи");
        WindowManager.instance.AddWindowToQueue(WindowUtility.mggalaxyHelpWindow, WindowPriority.Normal, null);
    }

    public void CloseGameoverWindow()
    {
    }

    public void OnDisableCometBoosterClick()
    {
        // Boosters can only be used while the game is in the Start state; clicks at other times
        // are ignored.
        if(MGGalaxyDataManager.state != MGGalaxyDataManager.MGGalaxyGameState.Start)
            return;

        OnBoosterClick(366);
    }

    public void OnDisableCometBuyClick()
    {

        // Passed to the bank window, which is queued only when BuyBooster returns false.
        Hashtable analytics = new Hashtable
        {
            {"currency", "Gems"}
        };

        if (!_boosterManager.BuyBooster(366))
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.bankWindow, WindowPriority.Normal, analytics);
        }
        Debug.Log(_boosterManager.GetMaterialCount(3));
    }

    public void OnCollectEverythingBoosterClick()
    {
        if (MGGalaxyDataManager.state != MGGalaxyDataManager.MGGalaxyGameState.Start)
            return;

        OnBoosterClick(367);
    }

    public void OnCollectEverythingBuyClick()
    {
        if (!_boosterManager.BuyBooster(367))
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.bankWindow, WindowPriority.Normal,null);
        }
        Debug.Log(_boosterManager.GetMaterialCount(3));
    }

    void OnEnableEffect(MGGalaxyDataManager.Effect boosterID)
    {
    
    }

    void OnBoosterCountChange(int boosterID, int count)
    {
        // Only the two boosters shown in this HUD update labels; other IDs are ignored.
        switch (boosterID)
        {
            case 366:
                CometDisableCount.text = count.ToString();
                break;
            case 367:
                CollectEverythingCount.text = count.ToString();
                break;
        }

    }

    void OnAddScore(int count)
    {
        AnimateCounter(ScoreBar, count);
    }

    void OnSubScore(int count)
    {
        // Losses are passed as negative counts so AnimateCounter picks the minus animation.
        AnimateCounter(ScoreBar, -count);
    }

    void OnAddTime(int count)
    {
        AnimateCounter(TimeBar, count);
    }

    void OnSubTime(int count)
    {
        AnimateCounter(TimeBar, -count);
    }

    void AnimateCounter(GameObject bar, int count)
    {
        GameObject counter = Instantiate(Counter, bar.transform);
        // Positive counts get a leading plus: 5 shows "+5" with CounterPlus, -5 shows "-5" with
        // CounterMinus, and 0 shows "0" with CounterMinus. Each label is parented to its bar and
        // removed after 0.3 seconds.
        counter.GetComponent<UILabel>().text = (count > 0 ? "+" : String.Empty) + count;
        counter.GetComponent<Animator>().Play(count > 0 ? "CounterPlus": "CounterMinus");
        Destroy(counter, 0.3f);
    }

    void OnShopButton()
    {
        WindowManager.instance.AddWindowToQueue(WindowUtility.mggalaxyShopWindow,WindowPriority.Normal,null);
    }


    void OnRatingButton()
    {
        
    }
}
