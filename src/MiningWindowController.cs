/*
 * Drives the reward window of a mining unit. OpenWindow must receive "onTake", "unitData",
 * "calculateCraftedItems" and "calculateRestTime" in contentParams. These are cast to delegates
 * and unit data before Initialization builds the view data through the parser. Tick is then hooked
 * to Timer.OnTick, so the crafted count and remaining time are pulled from the callbacks on every
 * timer tick until CloseWindow unhooks it. TakeReward collects the items through the callback,
 * moves them into stock, animates them and reports them to quests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;

public class MiningWindowController : Window
{
    [SerializeField] private GameObject mainWindowObject;
    [SerializeField] private MiningWindowView view;
        
    private MiningWindowdDataParser _dataParser;
    private UnixTime _unixTime;
        
    private int _currenTime;
        
    private Func<Dictionary<int, int>> _onTake;
    private UnitData _miningUnitData;
    private Func<int> _getCrafteditems;
    private Func<int> _getRestTime;
    
    public UIButton TakeBtn => view.GetTakeBtn();
    
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        // A missing or wrongly typed entry fails here with a null reference or invalid cast.
        _onTake = (Func<Dictionary<int, int>>)contentParams["onTake"];
        _miningUnitData = (UnitData) contentParams["unitData"];
        _getCrafteditems = (Func<int>) contentParams["calculateCraftedItems"];
        _getRestTime = (Func<int>) contentParams["calculateRestTime"];
        _unixTime = UnixTime.instance;
        // Initialization needs the unit data and callbacks set above.
        Initialization();

        ScaleAnimation(mainWindowObject);
    }
        
    public void TakeReward()
    {
        var rewardItems = _onTake();
        Stock.instance.AddAll(rewardItems);
        view.GiveReward(rewardItems.Keys.ToList());

        // The unit sid is a string, so a non-numeric value throws a FormatException.
        var sid = int.Parse(_miningUnitData.sid);
        var storageData = GameData.GetModel<StorageDataModel>();
        var storageType = storageData.GetStorageType(sid);

        // Quests get one report per reward material. Each report uses the mining unit's sid and
        // storage type together with that material's count.
        foreach(var itemId in rewardItems.Keys){
            var count = rewardItems[itemId];
            QuestManager.instance.CheckAction(storageType, "storage", sid, count, .5f);
        }
            
        // The window closes half a second later, after the reward items have been spawned by the
        // view.
        StartCoroutine(CloseWindowCoro());
    }

    private IEnumerator CloseWindowCoro()
    {
        yield return new WaitForSeconds(.5f);
        CloseWindow(false);
    }
        
    protected override void Initialization()
    {
        var miningData = GameData.GetModel<MiningDataModel>();
        var storageData = GameData.GetModel<StorageDataModel>();
        var spriteManager = SpriteManager.instance;

        _dataParser = new MiningWindowdDataParser(miningData, storageData, spriteManager);
            
        var winData = _dataParser.Parse(_miningUnitData);
        view.Initialize(winData);
        // Called once right away so the labels are filled before the first timer tick arrives.
        Tick();

        Timer.OnTick += Tick;
    }

    private void Tick()
    {
        view.CraftedItemsCount = _getCrafteditems();
        view.RestTime = _getRestTime();
    }
        
    public override void CloseWindow(bool CascadeClose = false)
    {
        // An already inactive window returns early, so a second close does nothing.
        if(!gameObject.activeSelf) return;
        if (Timer.IsEventHandlerRegistered(Tick)) Timer.OnTick -= Tick;
            
        base.CloseWindow(CascadeClose);
        // Restores full scale in case the opening scale animation was still running.
        if (transform.localScale.x < 1f)
        {
            transform.localScale = new Vector3(1f,1f,1f);
        }
    }
}
