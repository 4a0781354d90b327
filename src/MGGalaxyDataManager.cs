/*
 * Holds the round's state: countdown, score, current level and two timed effects. The player's
 * collision handler calls the hit and collect methods, which change score or time, check booster
 * timers and raise static events for the UI and other managers. Each frame, Update counts down the
 * round timer and the effect timers and pushes score and time to the UI. The level comes from the
 * score compared with thresholds from config, and every level change loads that level's damage
 * ranges and effect durations. StartGame must be called to enter Play, because the countdown only
 * runs in Play.
 */
using System;
using UnityEngine;

public class MGGalaxyDataManager : MonoBehaviour {
    [SerializeField] float TimeLeft;
    [SerializeField] float Score;
    [SerializeField] float initialTime = 90f;

    [SerializeField] MGGalaxyEffectManager effectManager;

    public static event Action OnTimeUp;
    public static event Action<Effect> OnEnableEffect;
    public static event Action<Effect> OnDisableEffect;
    public static event Action OnLevelUp;
    public static event Action OnLevelDown;
    public static event Action<int> OnLevel;	
    public static event Action OnGameStart;
    public static event Action OnGameEnd;
    public static event Action<int> OnAddScore;
    public static event Action<int> OnSubScore;
    public static event Action<int> OnAddTime;
    public static event Action<int> OnSubTime;

    [SerializeField] float EFrozenStarDuration = 4f;
    float EFrozenStarTimeLeft;
    [SerializeField] float ESunBusterDuration = 4f;
    float ESunBusterTimeLeft;

    [SerializeField] MGGalaxyUIManager UIManager;

    GameDataModel.MGGalaxyData _mgGalaxyData;

    /// <summary>
    /// -1 means no level has been chosen yet; while it stays -1, RewardData returns a reward with
    /// sid -1 and count 0.
    /// </summary>
    int currentLevel = -1;
    public int CurrentLevel { get { return currentLevel; } }

    int[] Levels;

    /// <summary>
    /// These defaults apply until the first OnLevel loads the ranges for a level.
    /// </summary>
    int minAsteroudDamage = 10;
    int maxAsteroudDamage = 10;
    int minCometDamage = 10;
    int maxCometDamage = 10;
    float ClockBusterCapacity = 10;

    float scoreMultiplier = 1;

    float SunBusterScoreMultiplier = 2;

    public enum Effect { EFrozenStar, ESunBuster }

    public class LevelRewardData {
        public int rewardSid = -1;
        public int rewardCount;
    }

    public GameDataModel.MGGalaxyData mgGlaxyData {
        get {
            if (_mgGalaxyData == null) {
                var galaxyDataModel = GameData.GetModel<GameDataModel.MGGalaxyDataModel>();
                _mgGalaxyData = galaxyDataModel.minigameData;
            }

            return _mgGalaxyData;
        }
    }

    public float score { get { return Score; } }
    public static MGGalaxyGameState state { get { return _state; } }
    /// <summary>
    /// Start and Play have the same value, so a check against one matches the other.
    /// </summary>
    public enum MGGalaxyGameState { Play, Stop, Start = Play }
    static MGGalaxyGameState _state;

    public MGGalaxyDataManager.LevelRewardData RewardData {
        get {
            var reward = new MGGalaxyDataManager.LevelRewardData();
            if (currentLevel<0) {
                return reward;
            }
            reward.rewardSid = mgGlaxyData.eventCurrency;
            reward.rewardCount = mgGlaxyData.levels[currentLevel].reward;
            return reward;
        }

    }

    static MGGalaxyDataManager _instance;

    public static MGGalaxyDataManager instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(MGGalaxyDataManager)) as MGGalaxyDataManager;
                // The hit and collect methods read _boosterManager, which is set only here, so
                // this getter must run before any of them.
                _boosterManager = BoosterManager.Instance;
            }

            return _instance;
        }
    }

    private static BoosterManager _boosterManager;


    void Awake() {
        initialise();
    }

    void Start() {
        // CheckLevel raises OnLevel, and this handler then loads the damage ranges and durations
        // for the new level.
        OnLevel += OnLevelChange;
        setLevels();
    }

    void Update() {
        subTime(Time.deltaTime);
        subEffectsTime(Time.deltaTime);
        UIManager.setScore(Score);
        UIManager.setTime(TimeLeft);
    }

    public void initialise() {
        _state = MGGalaxyGameState.Stop;
        Score = 0;
        BankManager.instance.Initialization();

        // START LOCALIZATION
        if (Lang.localeDictionary == null) {
            Lang.PickLanguage();
            Lang.LoadLanguage();
        }
        // END LOCALIZATION
    }

    float addTime(float time) {
        // The event gets whole seconds, truncated (10.7 is reported as 10), while the full float
        // is added to the timer.
        OnAddTime(((int)time));
        return TimeLeft += time;
    }

    float subTime(float time) {
        // Outside Play the timer does not move and 0 is returned.
        if (_state != MGGalaxyGameState.Play)
            return 0;

        TimeLeft -= time;
        // The timer is clamped at 0; when OnTimeUp has listeners, they are told and the state
        // switches to Stop.
        if (TimeLeft <= 0) {
            if (OnTimeUp != null) {
                OnTimeUp();
                _state = MGGalaxyGameState.Stop;
            }
            TimeLeft = 0;
        }
        return TimeLeft;
    }

    void addScore(float count = 1) {
      // With the sun buster active the multiplier is 2, so one star adds 2 points and OnAddScore
      // reports 2.
      Score += (count * scoreMultiplier);
      CheckLevel();
      OnAddScore((int)(count * scoreMultiplier));
    }

    void subScore(float count) {
        // The event reports the full amount before clamping: with a score of 4 and damage of 10,
        // OnSubScore gets 10 and the score becomes 0.
        if (Score > 0) {
          OnSubScore((int)count);
        }

        Score -= count;
        if (Score < 0) {
            Score = 0;
        }
        CheckLevel();
    }

    public void AsteroidHit() {
        // While the collect-everything booster runs, asteroid hits cost nothing.
        if (_boosterManager.TimeLeft(BoosterManager.BoosterCollectEverythingID) > 0) {
            return;
        }
        // The integer Random.Range excludes the max, so a range of 5 to 10 gives 5 to 9 damage;
        // equal bounds, such as the default 10 and 10, give exactly that value.
        subScore(UnityEngine.Random.Range(minAsteroudDamage, maxAsteroudDamage));
    }

    public void CometHit() {
        // While the comet-disable booster runs, comet hits take no time.
        if (_boosterManager.TimeLeft(BoosterManager.BoosterCometDisableID) > 0) {
            return;
        }
      int subTimeNum = UnityEngine.Random.Range(minCometDamage, maxCometDamage);
      subTime(subTimeNum);
      OnSubTime(subTimeNum);
    }

    public void StarCollected() {
        addScore();
    }

    public void ClockBusterCollected() {
        addTime(ClockBusterCapacity);
    }

    public void FrozenStarCollected() {
        // The collect-everything booster also blocks the frozen-star slowdown.
        if (_boosterManager.TimeLeft(BoosterManager.BoosterCollectEverythingID) > 0) {
            return;
        }
        OnEnableEffect(Effect.EFrozenStar);
        // Collecting again restarts the timer at full duration instead of adding to it.
        EFrozenStarTimeLeft = EFrozenStarDuration;
    }

    public void SunBusterCollected() {
        OnEnableEffect(Effect.ESunBuster);
        ESunBusterTimeLeft = ESunBusterDuration;
        scoreMultiplier = SunBusterScoreMultiplier;
    }

    void subEffectsTime(float time) {
        // The timers keep falling below zero. Once a timer is at or below zero, OnDisableEffect
        // fires for it every frame, so handlers must be fine with repeated calls.
        EFrozenStarTimeLeft -= time;
        ESunBusterTimeLeft -= time;
        if (OnDisableEffect == null)
            return;

        if (EFrozenStarTimeLeft <= 0) {
            OnDisableEffect(Effect.EFrozenStar);
        }
        if (ESunBusterTimeLeft <= 0) {
            OnDisableEffect(Effect.ESunBuster);
            scoreMultiplier = 1;
        }
    }

    public void StartGame() {
      Score = 0;
      // The round length comes from the config's initialTime.
      TimeLeft = mgGlaxyData.initialTime;
      // With the score at 0 this picks level 0, and OnLevel fires on the first game because
      // currentLevel starts at -1, so level settings are in place before Play.
      CheckLevel();
      _state = MGGalaxyGameState.Play;
      OnGameStart();
    }

    void LevelUp() {
        OnLevelUp();
    }

    void LevelDown() {
        OnLevelDown();
    }

    void CheckLevel() {
        int newLevel;

        // Picks the first level whose points threshold is at least the score, and the last level
        // if none is. With thresholds {10, 30, 60}, a score of 25 gives 1, a score of 10 gives 0
        // and a score of 100 gives 2.
        for (newLevel = 0; newLevel < Levels.Length - 1; newLevel++) {
            if (Levels[newLevel] >= Score) {
                break;
            }
        }
        // OnLevel fires only on a change, whether the level goes up or down.
        if (newLevel != currentLevel) {
            currentLevel = newLevel;
            OnLevel(currentLevel);
        }
    }

    public void StopGame() {
        _state = MGGalaxyGameState.Stop;
        OnGameEnd();
    }

    void setLevels() {
        Levels = new int[mgGlaxyData.levels.Length];
        // The line above loads the config through the property, so the cached _mgGalaxyData is set
        // before this loop reads the field directly.
        for (int i = 0; i < _mgGalaxyData.levels.Length; i++) {
            Levels[i] = _mgGalaxyData.levels[i].points;
        }
    }

    void OnLevelChange(int level) {
        GameDataModel.MGGalaxyLevelData levelData = mgGlaxyData.levels[level];
        // New durations apply to the next collection; running effect timers are not changed.
        EFrozenStarDuration = levelData.frozenStar.duration;
        ESunBusterDuration = levelData.sunBuster.duration;
        #region dmgdurationload
        minCometDamage = levelData.comet.damage.min;
        maxCometDamage = levelData.comet.damage.max;
        minAsteroudDamage = levelData.asteroid.damage.min;
        maxAsteroudDamage = levelData.asteroid.damage.max;
        #endregion
    }
}
