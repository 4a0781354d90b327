/*
 * Builds and tracks tutorial tips and quest-list tips. HandleTutorial sends quests 7, 128, 137,
 * 138 and 145 to scripted sequences. While the quest is open, each sequence finds the quest's
 * unit, queues the quest window and attaches its controllers. It calls Handle on each and records
 * them in tips under the quest id. UnHandle runs when a quest completes; it stops that list and
 * forgets it. Other quests get a quest-list arrow, subject to the teach phase and the first-group
 * check.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataModel;

public class QuestTipsFactory
{
    QuestTipsControllerManager tipController;
    object sender;
    QuestEventArgs qea;

    /// <summary>
    /// Maps each quest id to the controllers started for it; only the createHandle methods fill it,
    /// and UnHandle empties it.
    /// </summary>
    Dictionary<int, List<TipController>> tips = new Dictionary<int, List<TipController>>();

    public QuestTipsFactory(QuestTipsControllerManager tipController)
    {
        this.tipController = tipController;
        UnitPool.OnAllUnitsLoad += OnUnitsLoadEvent;
    }

    void OnUnitsLoadEvent()
    { }

    void SaveQuestData(object sender, QuestEventArgs e)
    {
        this.sender = sender;
        this.qea = e;
    }

    public void NewArrow(object sender, QuestEventArgs e)
    {
        // Nothing is built until the manager's first frame has passed, so no arrow appears before
        // firstGroupLoaded turns true.
        if (tipController.firstGroupLoaded)
        {
            createQuestItemArrowNew(e);
        }
    }

    public void ProgArrow(object sender, QuestEventArgs e)
    {
        if (tipController.firstGroupLoaded)
        {
            createQuestItemArrowProg(e);
        }
    }

    public void HandleTutorial(object sender, QuestEventArgs e)
    {
        // These quest ids pick the scripted tutorials; 1154 is matched only so that it is ignored,
        // and any other id falls to the default.
        switch (e.QuestID)
        {
            case 7:handle7(e);break;
            case 128:handle128(e);break;
            case 137:handle137(e);break;
            case 138:handle138(e);break;
            case 145:handle145(e);break;
            case 1154:
                break;

                default:
                    // During the teach phase, unscripted quests get no arrow; otherwise they get
                    // the new-quest arrow.
                    if (WorldManager.instance.IsTeachPhase)
                        return;
                        NewArrow(sender, e);break;
        }
    }

    public void UnHandle(QuestEventArgs e)
    {
        // Quests with no recorded tips, such as those handled by the default case, pass through
        // untouched.
        if (tips.ContainsKey(e.QuestID))
        {
            foreach (TipController tc in tips[e.QuestID])
            {
                // A Unity component that has been destroyed compares equal to null, so it is
                // skipped instead of being unhandled again.
                if (tc != null && tc.gameObject != null)
                {
                    tc.UnHandle();
                }
            }
            // Removing the entry lets the same quest id be recorded again later, because tips.Add
            // throws on an existing key.
            tips.Remove(e.QuestID);
        }
    }

    private Unit findUnit(int quest_id)
    {
        // Takes the first sid on mission 1's map as the unit to search for, so the quest data
        // needs a mission 1 with a non-empty map. For example, a map starting with 502 searches
        // only for unit sid 502.
        GameDataModel.QuestDataModel model = GameData.GetModel<GameDataModel.QuestDataModel>();
        QuestData quest = model.GetQuest(quest_id);
        int unitSid = quest.GetMission(1).map[0];
        List<int> srchSids = new List<int>();
        srchSids.Add(unitSid);
        var searchResult = SearchUnit.SearchUnitModule.Instance.FindUnitFromHelp(srchSids);

        // Callers use the returned unit at once, so the quest's unit must exist on the map when
        // the tutorial starts.
        return searchResult.unit;
    }

    void openQuestWindow(int quest_id)
    {
        // The quest window goes into the window manager's queue at normal priority; quest_id does
        // not change which window is queued.
        WindowManager.instance.AddWindowToQueue(WindowUtility.questWindow, WindowPriority.Normal);
    }

    void closeQuestWindow(Window wnd, bool CascadeClose)
    {
        // Reacts only to the quest window: it clears the pending window queue, then removes itself
        // from Window.OnCloseWindow so it runs just once.
        if (wnd.name == WindowUtility.questWindow)
        {
            WindowManager.instance.ClearQueue();
            Window.OnCloseWindow -= closeQuestWindow;
        }
    }

    private void createQuestItemArrowNew(QuestEventArgs e)
    {
        // The arrow is sized from the item's UIWidget, so the item must carry one on its own
        // object.
        var wgt = e.Item.GetComponent<UIWidget>();
        string text = Lang.localeDictionary["flash:1382952379743"];
        Tip tip = Tip.PutTipUI(e.Item, this.tipController.ArrowQuestPrefab, new object[] {
            "parSize", new Vector2(wgt.width, wgt.height),
            "dir", ArrowUITip.Direction.Right,
            "text", text
        });

        // QuestArrowController is added to the tip itself, so it goes away when the tip's object
        // is destroyed.
        QuestArrowController arrow = tip.gameObject.AddComponent<QuestArrowController>();
        arrow.Initialize();
    }

    private void createQuestItemArrowProg(QuestEventArgs e)
    {
        // Progress arrows are not stacked: if an ArrowUITip already sits among the item's
        // children, nothing is added.
        if (e.Item.GetComponentInChildren<ArrowUITip>() != null)
            return;

        var wgt = e.Item.GetComponent<UIWidget>();
        string text = Lang.localeDictionary["flash:1382952379797"];
        Tip tip = Tip.PutTipUI(e.Item, this.tipController.ArrowQuestPrefab, new object[] {
            "parSize", new Vector2(wgt.width, wgt.height),
            "dir", ArrowUITip.Direction.Right,
            "text", text
        });

        QuestArrowController arrow = tip.gameObject.AddComponent<QuestArrowController>();
        arrow.Initialize();
    }

    private void handle137(QuestEventArgs eventArgs)
    {
        // A quest that is not open gets nothing built and nothing recorded in tips.
        if(QuestManager.instance.IsOpenQuest(eventArgs.QuestID))
        {
            Unit unit = findUnit(eventArgs.QuestID);
            createHandle137(eventArgs, unit);
        }
    }

    /// <summary>
    /// Every controller is created and initialized first and the tip window placed; then Handle
    /// runs on each, and only then is the list stored. Calling this twice for one quest throws in
    /// tips.Add.
    /// </summary>
    private void createHandle137(QuestEventArgs eventArgs, Unit unit)
    {
        openQuestWindow(eventArgs.QuestID);

        // The unit arrow, camera and UI arrow controllers live on the unit's object, while the
        // quest tips controller lives on the tip window.
        ArrowController arrowController = unit.gameObject.AddComponent<ArrowController>();
        arrowController.Initialize(unit, tipController.ArrowUnitPrefab);

        CameraTipController cameraController = unit.gameObject.AddComponent<CameraTipController>();
        cameraController.Initialize(unit);
        
        string text = QuestTextDecoder.GetTipText(eventArgs.QuestID);
        QuestTipWindow wnd = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, new object[] { 
            "text", text,
            "pos", Vector3.zero
        }).GetComponent<QuestTipWindow>();

        QuestTipsController questTipsController = wnd.gameObject.AddComponent<QuestTipsController>();
        UIArrowController uiArrow = unit.gameObject.AddComponent<UIArrowController>();
        // Points a right-facing UI arrow at the construct window, attached to the unit.
        uiArrow.Initialize(WindowUtility.constructWindow, tipController.ArrowUIPrefab, ArrowUITip.Direction.Right, unit, false);

        questTipsController.Handle(unit, eventArgs.QuestID);
        arrowController.Handle();
        // CameraTipController.Handle has an empty body, so the camera does not move here; the
        // controller is kept so that UnHandle destroys it.
        cameraController.Handle();
        uiArrow.Handle();

        List<TipController> list = new List<TipController>();
        list.Add(questTipsController);
        list.Add(arrowController);
        list.Add(cameraController);
        list.Add(uiArrow);

        // The list is stored in Handle order, which is also the order UnHandle will stop the
        // controllers in.
        tips.Add(eventArgs.QuestID, list);
    }

    private void handle138(QuestEventArgs eventArgs)
    {
        if (QuestManager.instance.IsOpenQuest(eventArgs.QuestID))
        {
            Unit unit = findUnit(eventArgs.QuestID);
            createHandle138(eventArgs, unit);
        }
    }

    /// <summary>
    /// Takes the same steps as quest 137, but adds a finger slide hint in the production window
    /// instead of a UI arrow.
    /// </summary>
    private void createHandle138(QuestEventArgs eventArgs, Unit unit)
    {
        openQuestWindow(eventArgs.QuestID);

        ArrowController arrowController = unit.gameObject.AddComponent<ArrowController>();
        arrowController.Initialize(unit, tipController.ArrowUnitPrefab);

        CameraTipController cameraController = unit.gameObject.AddComponent<CameraTipController>();
        cameraController.Initialize(unit);
        
        string text = QuestTextDecoder.GetTipText(eventArgs.QuestID);
        QuestTipWindow wnd = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, new object[] { 
            "text", text,
            "pos", Vector3.zero
        }).GetComponent<QuestTipWindow>();

        QuestTipsController questTipsController = wnd.gameObject.AddComponent<QuestTipsController>();
        FingerSlideWindowController fingerSlideWindowController = unit.gameObject.AddComponent<FingerSlideWindowController>();

        Vector3 wndPos = new Vector3(15f, 96f, 0);
        Vector3 tipPos = new Vector3(-193.0f, -268, 0);
        fingerSlideWindowController.Initialize(WindowUtility.productionWindow, unit, tipController.FingerUIPrefab, wndPos, tipPos);

        questTipsController.Handle(unit, eventArgs.QuestID);
        arrowController.Handle();
        cameraController.Handle();
        fingerSlideWindowController.Handle();

        List<TipController> list = new List<TipController>();
        list.Add(questTipsController);
        list.Add(arrowController);
        list.Add(cameraController);
        list.Add(fingerSlideWindowController);

        tips.Add(eventArgs.QuestID, list);
    }

    private void handle128(QuestEventArgs eventArgs)
    {
        if (QuestManager.instance.IsOpenQuest(eventArgs.QuestID))
        {
            Unit unit = findUnit(eventArgs.QuestID);
            createHandle128(eventArgs, unit);
        }
    }

    /// <summary>
    /// Same as quest 137, except that the UI arrow targets the production window, points from the
    /// top and gets true instead of false as its last argument.
    /// </summary>
    private void createHandle128(QuestEventArgs eventArgs, Unit unit)
    {
        openQuestWindow(eventArgs.QuestID);

        ArrowController arrowController = unit.gameObject.AddComponent<ArrowController>();
        arrowController.Initialize(unit, tipController.ArrowUnitPrefab);

        CameraTipController cameraController = unit.gameObject.AddComponent<CameraTipController>();
        cameraController.Initialize(unit);
        
        string text = QuestTextDecoder.GetTipText(eventArgs.QuestID);
        QuestTipWindow wnd = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, new object[] { 
            "text", text,
            "pos", Vector3.zero
        }).GetComponent<QuestTipWindow>();

        QuestTipsController questTipsController = wnd.gameObject.AddComponent<QuestTipsController>();
        UIArrowController uiArrow = unit.gameObject.AddComponent<UIArrowController>();
        uiArrow.Initialize(WindowUtility.productionWindow, tipController.ArrowUIPrefab, ArrowUITip.Direction.Top, unit, true);

        questTipsController.Handle(unit, eventArgs.QuestID);
        arrowController.Handle();
        cameraController.Handle();
        uiArrow.Handle();

        List<TipController> list = new List<TipController>();
        list.Add(questTipsController);
        list.Add(arrowController);
        list.Add(cameraController);
        list.Add(uiArrow);

        tips.Add(eventArgs.QuestID, list);
    }

    private void handle145(QuestEventArgs eventArgs)
    {
        if (QuestManager.instance.IsOpenQuest(eventArgs.QuestID))
        {
            Unit unit = findUnit(eventArgs.QuestID);
            createHandle145(eventArgs, unit);
        }
    }

    /// <summary>
    /// The longest sequence: quest 137's unit arrow and camera, plus a finger click hint on the
    /// unit and a finger slide hint in the product field window.
    /// </summary>
    private void createHandle145(QuestEventArgs eventArgs, Unit unit)
    {
        openQuestWindow(eventArgs.QuestID);

        ArrowController arrowController = unit.gameObject.AddComponent<ArrowController>();
        arrowController.Initialize(unit, tipController.ArrowUnitPrefab);

        CameraTipController cameraController = unit.gameObject.AddComponent<CameraTipController>();
        cameraController.Initialize(unit);
        
        FingerClickTipController fingerClickController = unit.gameObject.AddComponent<FingerClickTipController>();
        // Unlike the other controllers, the finger click hint is started at once, before the tip
        // window is placed.
        fingerClickController.Initialize(unit.gameObject, tipController.fingerPrefab, new Vector3(0.36f, 0.39f));
        fingerClickController.Handle();

        string text = QuestTextDecoder.GetTipText(eventArgs.QuestID);
        QuestTipWindow wnd = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, new object[] { 
            "text", text,
            "pos", Vector3.zero
        }).GetComponent<QuestTipWindow>();

        QuestTipsController questTipsController = wnd.gameObject.AddComponent<QuestTipsController>();
        FingerSlideWindowController fingerSlideWindowController = unit.gameObject.AddComponent<FingerSlideWindowController>();

        // fromPos and toPos are where the slide starts and ends, passed together with wndPos for
        // the product field window.
        Vector3 wndPos = new Vector3(-113, 93, 0);
        Vector3 fromPos = new Vector3(169f, -261f, 0);
        Vector3 toPos = new Vector3(443, -415, 0);
        fingerSlideWindowController.Initialize(WindowUtility.productFieldWindow, unit, tipController.FingerUIPrefab, wndPos, fromPos, toPos);

        questTipsController.Handle(unit, eventArgs.QuestID);
        arrowController.Handle();
        cameraController.Handle();
        fingerSlideWindowController.Handle();

        List<TipController> list = new List<TipController>();
        list.Add(questTipsController);
        list.Add(arrowController);
        list.Add(cameraController);
        list.Add(fingerSlideWindowController);
        // The finger click controller goes last in the list, so UnHandle stops it after the others
        // even though it started first.
        list.Add(fingerClickController);

        tips.Add(eventArgs.QuestID, list);
    }

    private void handle7(QuestEventArgs eventArgs)
    {
        if(QuestManager.instance.IsOpenQuest(eventArgs.QuestID))
        {
            Unit unit = findUnit(eventArgs.QuestID);
            createHandle7(eventArgs, unit);
        }
    }

    /// <summary>
    /// Quest 7 gets no unit arrow: only the tip window, the camera controller and a finger slide in
    /// the product field window.
    /// </summary>
    private void createHandle7(QuestEventArgs eventArgs, Unit unit)
    {
        openQuestWindow(eventArgs.QuestID);

        CameraTipController cameraController = unit.gameObject.AddComponent<CameraTipController>();
        // Sets the found unit's sid to 193 before any controller is initialized with it.
        unit.sid = 193;
        cameraController.Initialize(unit);
        
        string text = QuestTextDecoder.GetTipText(eventArgs.QuestID);
        QuestTipWindow wnd = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, new object[] { 
            "text", text,
            "pos", Vector3.zero
        }).GetComponent<QuestTipWindow>();

        QuestTipsController questTipsController = wnd.gameObject.AddComponent<QuestTipsController>();
        FingerSlideWindowController fingerSlideWindowController = unit.gameObject.AddComponent<FingerSlideWindowController>();

        Vector3 wndPos = new Vector3(-45, 100, 0);
        Vector3 fromPos = new Vector3(150f, -280f, 0);
        Vector3 toPos = new Vector3(250f, -320f, 0);
        fingerSlideWindowController.Initialize(WindowUtility.productFieldWindow, unit, tipController.FingerUIPrefab, wndPos, fromPos, toPos);

        questTipsController.Handle(unit, eventArgs.QuestID);
        cameraController.Handle();
        fingerSlideWindowController.Handle();

        List<TipController> list = new List<TipController>();
        list.Add(questTipsController);
        list.Add(cameraController);
        list.Add(fingerSlideWindowController);

        // Only three controllers are recorded, so UnHandle for quest 7 stops just these.
        tips.Add(eventArgs.QuestID, list);
    }
}
