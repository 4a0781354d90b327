/*
 * A window for skipping a whole quest. It lists each mission whose target stock is below its need
 * and sums those missions' skip costs into a price. Buying spends that price in material 3, adds
 * the missing materials, completes the quest and closes the window. OpenWindow expects an int
 * under "id" in contentParams.
 */
using System.Linq;
using UnityEngine;

public class QuestSkipWindow : Window
{
#region Inspector
    
    public UISprite background;
    
    public UILabel titleLabel;
    public UILabel questNameLabel;

    public UIGrid Grid;
    public GameObject ItemPrefab;

    public UILabel btnLabel;
    public UILabel priceSkipLabel;

#endregion
    
#region Private

    private int price;
    private System.Collections.Generic.Dictionary<int, int> notEnoug;

    private int questId;
    
#endregion

    public override void OpenWindow(int id, System.Collections.Hashtable contentParams)
    {
        base.OpenWindow(id, contentParams);

        Initialization((int)contentParams["id"]);
        
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    private void Initialization(int qId)
    {
        btnLabel.text = Lang.localeDictionary["flash:1382952379751"];
        // The map and the price are reset on every open.
        notEnoug = new System.Collections.Generic.Dictionary<int, int>();
        price = 0;

        questId = qId;
        GameDataModel.QuestData quest = GameData.GetModel<GameDataModel.QuestDataModel>().GetQuest(qId);

        titleLabel.text = Lang.localeDictionary[quest.title];
        questNameLabel.text = Lang.localeDictionary[quest.description];
        
        foreach(var mission in quest.missions)
        {
            // Missions whose stock already covers the need add no row and no cost.
            if (Stock.instance.GetMaterialCount(mission.target[0]) >= mission.need)
                continue;

            var item = NGUITools.AddChild(Grid.gameObject, ItemPrefab);
            item.GetComponent<QuestUniversalItem>().InitializationForSkip(mission.target[0], mission.need);
            objectsToClear.Add(item);

            // For a repeated target id, only the first mission's need is kept. Every such mission
            // still adds a row and its skip cost.
            if(!notEnoug.Keys.Contains(mission.target[0]))
            {
                notEnoug.Add(mission.target[0], mission.need);
            }

            price += mission.skip;
        }
        Grid.Reposition();

        // The width is the cell width times the larger of 3 and the distinct-target count plus 1.
        // For example, 1 target gives 3 cells and 4 targets give 5.
        int tmpNum = notEnoug.Count + 1;
        if (tmpNum < 3)
            tmpNum = 3;
        
        background.width = (int)Grid.cellWidth * tmpNum;

        priceSkipLabel.text = price.ToString();
    }
    
    public void BuyMaterial()
    {
        SoundManager.Instance.PlaySingle("Click");
        
        // The same three outcomes as a mission skip: purchase window, confirmation above 1000, or
        // an immediate buy.
        if (Stock.instance.GetMaterialCount(3) < price)
        {
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal, null);
        }
        else if(price > 1000)
        {
            WindowManager.instance.helper.OpenConfirmWindow(3, price, ConfirmedBuy);
        }
        else
        {
            ConfirmedBuy();
        }
    }

    private void ConfirmedBuy()
    {
        PurchaseTip.InitHint(btnLabel.transform, price * -1, false);
        
        StatData stat = new StatData
        {
            StatType = StatisticType.actions,
            Controller = "quests",
            Action = "skip"
        };
        Stock.instance.Take(3, price, stat);
        // Adds each target's full need, not the shortfall; for example, with 2 in stock and a need
        // of 5, it adds 5.
        Stock.instance.AddAll(notEnoug);
        QuestManager.instance.CompleteQuest(questId);
        CloseWindow(false);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }

        ClearObjects();
        // The base is called without an argument, so CascadeClose takes its default.
        base.CloseWindow();
    }

}
