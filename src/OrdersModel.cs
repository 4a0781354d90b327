/*
 * Builds and replaces the randomly generated orders held in OrderItemsVOs for one orders source,
 * Sid. generateOrder keeps only the order levels the user has reached. It works out the user tier
 * from progress within the current level and fills a weighted pool from that tier's
 * OrderTierDiapasons. It then draws one or two distinct materials, retrying when an existing order
 * already asks for the same set, and sums the coin and experience rewards. reinitItem puts a fresh
 * order into the slot of a card and fires OnModelChange so views can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;
using Enumerable = System.Linq.Enumerable;
using Random = UnityEngine.Random;

[Serializable]
public class OrdersModel
{
    public delegate void modeChangeDelegate();

    [NonSerialized] public const int MAX_ITEMS = 9;
    
    [NonSerialized] public const int EASY = 0;
    [NonSerialized] public const int MEDIUM = 25;
    [NonSerialized] public const int HARD = 65;
    [NonSerialized] public const int VERY_HARD = 95;

    [NonSerialized] public int currentMaxItems;

    /// <summary>
    /// Keyed by user tier 1 to 4. Each entry gives how many pool slots go to tier 1, 2, 3 and 4
    /// parameters. For example, tier 2 gives 70 easy and 30 medium entries.
    /// </summary>
    [NonSerialized] public readonly Dictionary<int, OrderTierDiapasons> diapasons = new Dictionary<int, OrderTierDiapasons>()
    {
        {1, new OrderTierDiapasons(100,0,0,0)},
        {2, new OrderTierDiapasons(70,30,0,0)},
        {3, new OrderTierDiapasons(50,30,20,0)},
        {4, new OrderTierDiapasons(40,30,20,10)}
    };

    public int Sid;

    public List<OrderItemVO> OrderItemsVOs = new List<OrderItemVO>();

    public static event modeChangeDelegate OnModelChange;

    public void CallChangeEvent()
    {
        if (OnModelChange != null) OnModelChange();
    }

    public OrderItemVO generateOrder()
    {

        OrderItemVO orderItemVO;

        OrderData order = GameData.GetModel<OrdersDataModel>().GetOrder(Sid);

        List<OrdersLevels> userOrderLevels = new List<OrdersLevels>();
        foreach (var levels in order.OrdersLevels)
        {
            if(levels.level<=UserManager.instance.userLevel)
                userOrderLevels.Add(levels);
        }

        // The state set inside getItemFromList is overwritten below from the actual stock check.
        orderItemVO = getItemFromList(userOrderLevels);
        
        if (Stock.instance.CheckMaterial(orderItemVO.getRequireList()))
        {
            orderItemVO.state = OrderItemVO.Ready;
        }
        else
        {
            orderItemVO.state = OrderItemVO.InProgress;
        }

        return orderItemVO;
    }

    private OrderItemVO getItemFromList(List<OrdersLevels> listsToCheck)
    {
        OrderItemVO orderItemVO = new OrderItemVO();
        orderItemVO.state = OrderItemVO.InProgress;
        
        // The int overload of Range excludes its upper bound, so this yields 1 to 5, which matches
        // the five cases below.
        orderItemVO.characterID = UnityEngine.Random.Range(1,6);
        
        switch (orderItemVO.characterID)
        {
            case 1:
                orderItemVO.description = Lang.localeDictionary["personages:1:message"];
                break;
            case 2:
                orderItemVO.description = Lang.localeDictionary["personages:2:message"];
                break;
            case 3:
                orderItemVO.description = Lang.localeDictionary["personages:3:message"];
                break;
            case 4:
                orderItemVO.description = Lang.localeDictionary["personages:4:message"];
                break;
            case 5:
                orderItemVO.description = Lang.localeDictionary["personages:5:message"];
                break;
        }
        
        orderItemVO.reloadTime = Random.Range(300,300);

        // Resets the static retry counter so every generated order gets its own budget of repeat
        // retries.
        recursionCounter = 0;
        
        orderItemVO.requireList = GetRequireList(listsToCheck, ref orderItemVO.coinsReward,
            ref orderItemVO.expReward);

        return orderItemVO;
    }

    private static int recursionCounter = 0;

    private List<OrderRequireVO> GetRequireList(List<OrdersLevels> ordersLevels, ref int coins, ref int exp)
    {
        List<OrderRequireVO> orders = new List<OrderRequireVO>();
        // Yields 1 or 2 materials; users at level 8 or below always get one.
        int requireItemsNum = UnityEngine.Random.Range(1,3);
        if (UserManager.instance.userLevel <= 8)
        {
            requireItemsNum = 1;
        }

        List<OrdersLevels> ordersLevelsCopy = ordersLevels.ToList();
        
        downgradeLevelsTiers(ordersLevelsCopy);

        int selfTier = getUserTier();
        int maxTier = orderMaxTier(selfTier);

        OrderTierDiapasons diapason;
        
        // A tier of 0 has no entry and falls back to the tier 1 pool.
        if (diapasons.ContainsKey(selfTier))
        {
            diapason = diapasons[selfTier];
        }
        else
        {
            diapason = diapasons[1];
        }
        

        List<OrderParameters> parameters = getOrdersReq(ordersLevelsCopy, requireItemsNum, maxTier, diapason);

        int repeats = 0;
        // An order counts as a repeat when the number of an existing order's requirements whose
        // sid is among the new picks equals the pick count. For example, picking {A} while an
        // order needs {A, B} gives 1 equal to 1, so generation is retried. Once the counter
        // reaches 1000, the repeat is kept.
        foreach (var item in OrderItemsVOs)
        {
            repeats = 0;
            foreach (var req in item.requireList)
            {
                if (parameters.Select(x => x).Where(x => x.materialSid == req.sid).ToList().Count > 0) repeats++;
            }
            if (repeats == parameters.Count())
            {
                recursionCounter++;
                // Recursion restarts from the uncopied level list and returns that result,
                // skipping the reward calculation below for this attempt.
                if(recursionCounter<1000) return GetRequireList(ordersLevels, ref coins, ref exp);
            }
        }
        
        coins = 0;
        exp = 0;
        
        List<int> rnds = new List<int>();
        foreach (var parameter in parameters)
        {   
            rnds.Clear();
            for (int i = parameter.countFrom; i <= parameter.countTo; i++)
            {
                rnds.Add(i);
            }
            var rnd = new System.Random();
            rnds = rnds.OrderBy(x => rnd.Next()).ToList();
            // The count is drawn from a shuffled list of the values from countFrom to countTo
            // inclusive.
            int count = rnds[UnityEngine.Random.Range(0, rnds.Count - 1)];
            // For example, energy 40, tier 2, coefficient 1.5 and count 3 gives 40 / 2 * 1.5 * 3 =
            // 90 coins, truncated to an int.
            coins += (int)(parameter.materialEnergy / parameter.tier * parameter.coinsCoof * count);
            exp += (int)(parameter.materialEnergy / parameter.tier * parameter.expCoof * count);                          
            orders.Add(new OrderRequireVO(parameter.materialSid, count));
        }
        
        return orders;
    }

    private List<OrderParameters> getOrdersReq(List<OrdersLevels> ordersLevelsCopy, int reqItemsNum, int maxTier, OrderTierDiapasons diapason)
    {
        List<OrderParameters> returnList = new List<OrderParameters>();
        
        List<OrderParameters> formList = new List<OrderParameters>();
        List<OrderParameters> allEasyOrders = new List<OrderParameters>();
        List<OrderParameters> allMediumOrders = new List<OrderParameters>();
        List<OrderParameters> allHardOrders = new List<OrderParameters>();
        List<OrderParameters> allVeryHardOrders = new List<OrderParameters>();
        
        foreach (var level in ordersLevelsCopy)
        {
            // Splits every parameter of the reached levels into four pools by its tier value;
            // tiers outside 1 to 4 are dropped.
            allEasyOrders.AddRange(level.ordersParameters.Where(x => x.tier == 1));
            allMediumOrders.AddRange(level.ordersParameters.Where(x => x.tier == 2));
            allHardOrders.AddRange(level.ordersParameters.Where(x => x.tier == 3));
            allVeryHardOrders.AddRange(level.ordersParameters.Where(x => x.tier == 4));
        }
        
        formList = formListToRandomSelect(diapason, allEasyOrders, allMediumOrders, allHardOrders, allVeryHardOrders);
        
        // Each draw must add a new materialSid. On a clash, that entry is removed from the pool
        // and the draw is repeated. The pool holds duplicate entries, so a repeated sid can take
        // several retries.
        for (int i = 0; i < reqItemsNum; i++)
        {
            var generatedItem =
                formList[Random.Range(0, formList.Count() -1)];

            var item = returnList.FirstOrDefault(x => x.materialSid == generatedItem.materialSid);
            if (item != null)
            {
                formList.Remove(generatedItem);               
                i--;
            }
            else
            {
                returnList.Add(generatedItem);   
                formList.Remove(generatedItem);
            }
        }

        return returnList;
    }

    private List<OrderParameters> formListToRandomSelect(OrderTierDiapasons diapason,
        List<OrderParameters> easyOrders, List<OrderParameters> mediumOrders, List<OrderParameters> hardOrders,
        List<OrderParameters> veryHardOrders)
    {
        List<OrderParameters> newList = new List<OrderParameters>();
        
        newList.AddRange(getXFromList(easyOrders,diapason.easy));
        newList.AddRange(getXFromList(mediumOrders,diapason.medium));
        newList.AddRange(getXFromList(hardOrders,diapason.hard));
        newList.AddRange(getXFromList(veryHardOrders,diapason.veryHard));

        return newList;
    }
    
    /// <summary>
    /// Shuffles the pool and takes entries in that order, wrapping round when count exceeds the
    /// pool size. For example, 3 entries and a count of 70 give 70 picks. An empty pool contributes
    /// nothing.
    /// </summary>
    private IEnumerable<OrderParameters> getXFromList(List<OrderParameters> orders, int count)
    {
        List<OrderParameters> newList = new List<OrderParameters>();

        var rnd = new System.Random();
        orders = orders.OrderBy(x => rnd.Next()).ToList();
        while (newList.Count < count && orders.Count > 0)
        {
            foreach (var order in orders)
            {
                if(newList.Count >= count) break;
                newList.Add(order);
            }
        }

        return newList;
    }

    private int getUserTier()
    {
        // I. Определите разницу между уровнем и Эн, i = Уn - Eп
        // II. Определите разницу между Эо и опытом, k = Эo - (Эп - 1)
        // III. Разделите второе на первое, j = k/i
        // IV. Умножьте полученный результат на 100
        int i = UserManager.instance.needExp - UserManager.instance.prevNeedExp;
        int k = UserManager.instance.currentExp - UserManager.instance.prevNeedExp;
        // Guards the division when both thresholds are equal.
        if (i == 0) 
            i = 1;
        // For example, thresholds of 100 and 200 with 170 experience give k 70 and i 100, so J is
        // 70 and the tier is 3. A negative J leaves the tier at 0.
        float J = (float)k / i * 100f;
        
        int returnTier = 0;
        if (J>=EASY) returnTier = 1;
        if (J>=MEDIUM) returnTier = 2;
        if (J>=HARD) returnTier = 3;
        if (J>=VERY_HARD) returnTier = 4;
        return returnTier;
    }
    
    private void downgradeLevelsTiers(List<OrdersLevels> ordersLevelsCopy)
    {
    }
    
    private void downgradeOrdersTiersLevel(List<OrderParameters> ordersParameters, int levelDiff)
    {
        // Lowers each tier by the level difference, by at most 3, and never below 1. For example,
        // tier 4 with a difference of 2 becomes 2, and with a difference of 6 becomes 1.
        if (levelDiff>4)
        {
            foreach (var ordersParameter in ordersParameters)
            {
                ordersParameter.tier -= 3;
                if (ordersParameter.tier < 1) ordersParameter.tier = 1;
            }            
        }
        else
        {
            foreach (var ordersParameter in ordersParameters)
            {
                ordersParameter.tier -= levelDiff;
                if (ordersParameter.tier < 1) ordersParameter.tier = 1;
            }            
        }

        
    }

    public void reinitItem(OrderItem item)
    {
        int mapIndex = -1;

        int order = item.OrderVO.order;
        for (int i = 0; i < OrderItemsVOs.Count; i++)
        {
            // With duplicate slot numbers, the last match is the one replaced.
            if (OrderItemsVOs[i].order == order)
            {
                mapIndex = i;
            }
        }

        if (mapIndex == -1) throw new Exception("Trying to reinit order that doesn't exist");

        // The setter redraws the card before isOpen and order are assigned on the next lines.
        item.OrderVO = generateOrder();
        item.OrderVO.isOpen = true;
        item.OrderVO.order = order;
        OrderItemsVOs[mapIndex] = item.OrderVO;

        CallChangeEvent();
    }

    private int orderMaxTier(int userTier)
    {
        // Lets a user reach one tier above their own, up to 4; tier 0 and unknown values map to 1.
        switch (userTier) { 
            case 1:
                return 2;
            case 2:
                return 3;
            case 3:
                return 4;
            case 4:
                return 4;
            default:
                return 1;
        }
    }
}

/// <summary>
/// Pool sizes per difficulty tier used by getXFromList.
/// </summary>
public class OrderTierDiapasons
{
    public int easy;
    public int medium;
    public int hard;
    public int veryHard;
    public OrderTierDiapasons(int easy = 0, int medium = 0, int hard = 0, int veryHard = 0)
    {
        this.easy = easy;
        this.medium = medium;
        this.hard = hard;
        this.veryHard = veryHard;
    }
}
