using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tracks active boosters by material id and their remaining seconds, and spends or buys boosters
/// from the saved user stock.
/// </summary>
public class BoosterManager : MonoBehaviour {
    public const int BoosterCometDisableID = 366;
    public const int BoosterCollectEverythingID = 367;

    private Dictionary<int, float> _boosterList;

    /// <summary>
    /// Maps booster material id to seconds left; an id is present only while that booster is
    /// running.
    /// </summary>
    public Dictionary<int, float> BoosterList {
        get {
            if (_boosterList == null) {
                _boosterList = new Dictionary<int, float>();
            }
            return _boosterList;
        }
    }

    private static BoosterManager _instance;

    /// <summary>
    /// Also caches the save controller, so stock lookups work even if this is reached before Start
    /// runs.
    /// </summary>
    public static BoosterManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(BoosterManager)) as BoosterManager;
                _saveController = MGGalaxySaveController.instance;
            }

            return _instance;
        }
    }

    private GameDataModel.MGGalaxyData _mgGalaxyData;

    public GameDataModel.MGGalaxyData MgGalaxyData {
        get {
            if (_mgGalaxyData == null) {
                var galaxyDataModel = GameData.GetModel<GameDataModel.MGGalaxyDataModel>();
                _mgGalaxyData = galaxyDataModel.minigameData;
            }

            return _mgGalaxyData;
        }
    }

    private static MGGalaxySaveController _saveController;

    public static event Action<int> OnEndBooster;
    public static event Action<int> OnUseBooser;
    public static event Action<int, int> OnBoosterCountChange;

    /// <summary>
    /// Returns null when no booster config has this material id; callers use the result without a
    /// check.
    /// </summary>
    private GameDataModel.MGGalaxyBoosterData GetBoosterData(int boosterId) {
        return Array.Find(MgGalaxyData.boosters, b => b.material == boosterId);
    }

    /// <summary>
    /// Spends one stocked booster and starts or extends its timer; does nothing when the stock
    /// count is zero or absent.
    /// </summary>
    public void AddBooster(int boosterId) {
        int boosterCount;
        var check = CheckBooster(boosterId, out boosterCount);
        if (!check) {
            return;
        }

        var boosterData = GetBoosterData(boosterId);

        float t;

        var boosterExisted = BoosterList.TryGetValue(boosterData.material, out t);
        if (!boosterExisted) {
            BoosterList.Add(boosterData.material, boosterData.duration);
        } else {
            // isSum stacks durations (5s left plus 10s gives 15s); otherwise the timer restarts at
            // the full duration.
            if (boosterData.isSum) {
                BoosterList[boosterData.material] += boosterData.duration;
            } else {
                BoosterList[boosterData.material] = boosterData.duration;
            }
        }
        SetMaterialCount(boosterId, boosterCount - 1);
        OnUseBooser(boosterId);
    }

    private void DecreaseTime() {
        // Keys are copied first because entries are removed or changed inside the loop.
        var idList = new List<int>(BoosterList.Keys);
        foreach (var booster in idList) {
            var t = BoosterList[booster] - Time.deltaTime;
            // An expiring booster is removed before OnEndBooster fires, so handlers see TimeLeft
            // as zero.
            if (t <= 0) {
                BoosterList.Remove(booster);
                OnEndBooster(booster);
            } else {
                BoosterList[booster] -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Returns 0 for a booster that is not running, which callers treat as inactive.
    /// </summary>
    public float TimeLeft(int boosterID) {
        float t;
        BoosterList.TryGetValue(boosterID, out t);
        return t;
    }

    private bool CheckBooster(int boosterID, out int boosterCount) {
        boosterCount = GetMaterialCount(boosterID);
        return boosterCount > 0;
    }

    public int GetMaterialCount(int boosterID) {
        int count;
        _saveController.UserStock.TryGetValue(boosterID, out count);
        return count;
    }

    /// <summary>
    /// Every change is written to saved user data at once and then announced with the new count.
    /// </summary>
    private void SetMaterialCount(int boosterID, int count) {
        if (!_saveController.UserStock.ContainsKey(boosterID)) {
            _saveController.UserStock.Add(boosterID, count);
        } else {
            _saveController.UserStock[boosterID] = count;
        }
        _saveController.SaveSceneData();
        OnBoosterCountChange(boosterID, count);
    }

    void OnStartGame() {
        _boosterList.Clear();
    }

    void OnEndGame() {
    }

    void Start() {
        MGGalaxyUIManager.OnBoosterClick -= AddBooster;
        MGGalaxyUIManager.OnBoosterClick += AddBooster;
        MGGalaxyDataManager.OnGameStart -= OnStartGame;
        MGGalaxyDataManager.OnGameStart += OnStartGame;
        MGGalaxyDataManager.OnGameEnd -= OnEndGame;
        MGGalaxyDataManager.OnGameEnd += OnEndGame;

        _saveController = MGGalaxySaveController.instance;
    }

    void Update() {
        DecreaseTime();


#if UNITY_EDITOR
        if (Input.GetKeyDown("1")) {
            SetMaterialCount(BoosterCometDisableID, 10);
            OnUseBooser(BoosterCometDisableID);
        }

        if (Input.GetKeyDown("2")) {
            SetMaterialCount(BoosterCollectEverythingID, 10);
            OnUseBooser(BoosterCollectEverythingID);
        }

        if (Input.GetKeyDown("0")) {
            SetMaterialCount(3, 0);
        }

        if (Input.GetKeyDown("3")) {
            SetMaterialCount(3, 10);
        }
#endif
    }

    /// <summary>
    /// Takes every cost item from stock and adds one booster, only when all costs are covered;
    /// returns false otherwise.
    /// </summary>
    public bool BuyBooster(int boosterId) {
        var boosterData = GetBoosterData(boosterId);
        if(!CheckMaterialCount(boosterData)) {
            return false;
        }

        foreach (var costItem in boosterData.cost) {
            SetMaterialCount(costItem.sid, GetMaterialCount(costItem.sid)-costItem.count);
        }
        SetMaterialCount(boosterId, GetMaterialCount(boosterId)+1);

        return true;
    }

    private bool CheckMaterialCount(int boosterId) {
      var boosterData = GetBoosterData(boosterId);
      return CheckMaterialCount(boosterData);
  }

  /// <summary>
  /// An empty cost list passes, so such a booster is always buyable.
  /// </summary>
  private bool CheckMaterialCount(GameDataModel.MGGalaxyBoosterData boosterData) {
      return boosterData.cost.All(costItem => GetMaterialCount(costItem.sid) >= costItem.count);
  }

}
