/*
 * A singleton MonoBehaviour that owns the quest and sale tip factories and routes game events to
 * them. Start waits one frame before setting firstGroupLoaded, which both factories check before
 * they build arrows. Outside friend and treasure island worlds, Initialize creates the factories.
 * It sends quest completion to tip removal and new sale items to sale arrows, and it can add a
 * quest window arrow for low levels. OnDestroy removes those subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestTipsControllerManager : MonoBehaviour
{
    public GameObject RootPanel;
    public GameObject QuestTipPrefab;
    public GameObject fingerPrefab;
    public GameObject FingerUIPrefab;
    public GameObject ArrowUIPrefab;
    public GameObject ArrowUnitPrefab;
    public GameObject ArrowQuestPrefab;
    public bool firstGroupLoaded = false;

    private QuestTipsFactory questFactory;
    private SaleTipsFactory saleFactory;
    private SalesPresenter salesPresenter;

    public event EventHandler<TipEventArgs> TipEvent;

    private static QuestTipsControllerManager _instance;
    
    private int MAX_LVL = 7;
    public bool HasArrow = false;

    /// <summary>
    /// Found with FindObjectOfType on first access and then cached; it stays null while no instance
    /// is in the scene.
    /// </summary>
    public static QuestTipsControllerManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<QuestTipsControllerManager>();
            }
            return _instance;
        }
    }

    private IEnumerator Start()
    {
        yield return null;
        firstGroupLoaded = true;
    }

    public void Initialize()
    {
        // Disabling the component here means no factories or subscriptions exist in these worlds.
        if (WorldManager.instance.IsFriendWorld || WorldManager.instance.IsTreasureIslandWorld)
        {
            enabled = false;
            return;
        }
        
        questFactory = new QuestTipsFactory(this);

        QuestManager.OnQuestComplete += questCompleteHandler;

        saleFactory = new SaleTipsFactory(this);

        SalesPresenter presenter = TopPanelBridge.UIPanel.GetSalesPresenter();
        presenter.SaleItemAddEvent += saleAddHandler;
        salesPresenter = presenter;
        
        SubscribeOnQuestWindow();
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added does nothing, so this also holds when Initialize
        // returned early.
        QuestManager.OnQuestComplete -= questCompleteHandler;
        if (salesPresenter != null)
        {
            salesPresenter.SaleItemAddEvent -= saleAddHandler;
            salesPresenter = null;
        }
    }

    private void questAddHandler(object sender, QuestEventArgs e)
    {
        try
        {
        }
        catch (Exception exception)
        {
            Debug.LogError("TipsController.questAddHandler: " + exception.Message);
        }
    }

    private void saleAddHandler(object sender, SaleEventArg e)
    {
        saleFactory.Handle(e);
    }

    private void questCompleteHandler(object sender, QuestEventArgs e)
    {
        questFactory.UnHandle(e);
    }
    
    private void SubscribeOnQuestWindow()
    {
        // Players at level 7 or below get a UI arrow pointing at the quest window.
        if (UserManager.instance.userLevel <= MAX_LVL)
        {
            var arrowController = gameObject.AddComponent<UIArrowController>();
            arrowController.Initialize(WindowUtility.questWindow, ArrowUIPrefab, ArrowUITip.Direction.Top, null, true, MAX_LVL);
            arrowController.Handle();
        }
    }
}

public class TipEventArgs : EventArgs
{
    public TipEventArgs()
    {
    }
    public string ID { get; set; }
}
