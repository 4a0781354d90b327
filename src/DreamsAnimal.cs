/*
 * Runs an animal with a limited lifetime through AnimalStateController. Start loads the animal
 * data and wraps the saved unit data so the death time becomes now plus Finish when none is saved.
 * It then wires the state events and enters the current state. Outside a friend's world, a local
 * clock ticks toward that lifetime; when it is reached, the unit is replaced by a reward sphere.
 * Taps reach the current state's Click once the camera stops moving, and both finished production
 * and collection advance to the next state.
 */
using CustomLogger;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DreamsAnimal : Unit
{
    private GameDataModel.AnimalData _animalData;
    private AnimalExtraInfo _extraInfo;
    private AnimalStateController _stateController;
    private BonusItem _materialIco;

    private UnixTime _unixTime;
    /// <summary>
    /// Local clock in Unix seconds: reset to server time on each sync and advanced by one each
    /// tick.
    /// </summary>
    private int _currentLifeTime;

	private void Start()
    {
        _unixTime = UnixTime.instance;
        UnixTime.OnServerTimeSync += RefreshTime;

        _animalData = GameData.GetModel<GameDataModel.AnimalDataModel>().GetAnimal(sid);
        // The lifetime passed here applies only when the saved crafted value is zero.
        _extraInfo = new AnimalExtraInfo(unitData, _unixTime.GetNowTime() + _animalData.Finish);
        _stateController = new AnimalStateController(_animalData, _extraInfo);

        SubscribeOnStateEvents();

        // Only the lifetime countdown depends on this check; the current state is entered in every
        // world.
        if (!WorldManager.instance.IsFriendWorld)
            OnAllUnitsLoad();

        _stateController.CurrentState.Go();
    }

    private void SubscribeOnStateEvents()
    {
        var states = _stateController.GetAllStates();

        states.ProductState.SpeedWindowRequired += OnSpeedWindowRequired;
        states.ProductState.ProductionFinished += OnProductionFinished;
        states.CollectState.MaterialSampleRequired += OnMaterialSamplerequired;
        states.CollectState.Collected += OnCollected;
    }

    public override bool OnHelp(object param)
    {
        base.OnHelp(param);
        Clicked();

        return true;
    }

    public override void Clicked()
    {
        base.Clicked();
    }

    protected override void CameraMoveFinished()
    {
        // The state's Click runs from the camera-move callback, not from Clicked.
        CurrentStateClick();
    }

    private void CurrentStateClick()
    {
        _stateController.CurrentState.Click();
    }

    private void OnAllUnitsLoad()
    {
        RefreshTime();
        Timer.OnTick += Tick;
    }

    private void Tick()
    {
        if (_currentLifeTime < _extraInfo.Lifetime)
            ++_currentLifeTime;
        else
            Die();
    }

    private void RefreshTime()
    {
        _currentLifeTime = _unixTime.GetNowTime();
    }

    protected override void OnDestroy()
    {
        Timer.OnTick -= Tick;
        UnixTime.OnServerTimeSync -= RefreshTime;
        // Lets the current state release its own tick subscription, then frees the grid slot if
        // the unit was placed.
        _stateController.CurrentState.Die();

        if (replace == null) return;

        replace.FreeAfterDelete();
        replace.DeleteUnit();
    }

    private void OnProductionFinished()
    {
        DebugLogger.Log(null, "Production finished. Sid= " + sid);
        _stateController.GoToNextState();
    }

    private void OnSpeedWindowRequired(Action speedUpCallback, int currentProductionTime)
    {
        if (_unitData.upgrade <= 0)
        {
            Debug.Log("SPEED WINDOW RETURN. UNITDATA.UPGRADE = " + _unitData.upgrade);
            return;
        }

        DebugLogger.Log(null, string.Format("OnSpeedWindowRequired. Animal sid: {0}; animal time: {1}",
            sid, _extraInfo.ProductTime));

        // The window gets the production clock, the lifetime clock and the product state's
        // speed-up callback.
        var data = new Hashtable();
        data.Add("productTime", currentProductionTime);
        data.Add("lifeTime", _currentLifeTime);
        data.Add("onSpeedUp", speedUpCallback);

        WindowManager.instance.AddWindowToQueue(WindowUtility.speedWindowAnimal, WindowPriority.Normal, data);
    }

    private void OnMaterialSamplerequired()
    {
        DebugLogger.Log(null, "Material sample required. Sid= " + sid);

        // The icon shows the first output sid. It is kept so OnCollected can turn it into the
        // reward display.
        var bonusItemObject = NGUITools.AddChild(gameObject, PrefabsManager.instance.bonusItem);

        _materialIco = bonusItemObject.GetComponent<BonusItem>();
        _materialIco.Create(this, _animalData.Outs.First().Key);
        _materialIco.SetPos(gameObject);
    }

    private void OnCollected(Dictionary<int, int> reward)
    {
        DebugLogger.Log(null, "Remove material sample required. Sid= " + sid);

        // Quests get a count of 1 for the first output sid, not the reward amounts.
        QuestManager.instance.CheckAction("animal", "storage", _animalData.Outs.First().Key, 1);
        GameServicesManager.instance.ReportAchievementProgress(AchievementType.Animal, 1);

        _materialIco.MakeBonus(reward);
        _stateController.GoToNextState();
    }

    private void Die()
    {
        DebugLogger.Log(null, string.Format("Animal died. Animal sid: {0}", sid));

        // Swaps this unit for a GivingRewardSphere and gives the sphere this animal's sid.
        UpdateUnitsSpawner.ChangeUnit<GivingRewardSphere>(273, this,
            sphere => sphere.SetAnimalId(sid));
    }
}
