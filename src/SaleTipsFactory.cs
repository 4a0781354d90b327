/*
 * Puts a left-pointing arrow with localized text on each newly added sale item, but only once the
 * manager's first frame has passed.
 */
using UnityEngine;

public class SaleTipsFactory
{
    QuestTipsControllerManager tipController;

    public SaleTipsFactory(QuestTipsControllerManager tipController)
    {
        this.tipController = tipController;
    }

    public void Handle(SaleEventArg e)
    {
        if (tipController.firstGroupLoaded)
        {
            createQuestItemArrow(e);
        }
    }

    private void createQuestItemArrow(SaleEventArg e)
    {
        // Unlike the quest arrows, the widget is searched for in the item's children as well as on
        // the item itself.
        var wgt = e.Item.GetComponentInChildren<UIWidget>();
        string text = Lang.localeDictionary["flash:1382952379743"];
        Tip tip = Tip.PutTipUI(e.Item, this.tipController.ArrowQuestPrefab, new object[] {
            "parSize", new Vector2(wgt.width, wgt.height),
            "dir", ArrowUITip.Direction.Left,
            "text", text
        });
        
        QuestArrowController arrow = tip.gameObject.AddComponent<QuestArrowController>();
        arrow.Initialize();
    }
}
