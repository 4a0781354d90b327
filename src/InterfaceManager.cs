/*
 * Drives the game's HUD by sliding groups of UI objects with TweenPosition. Awake wraps the
 * inspector arrays into six Group objects and maps each one to a wanted-visible flag. A delayed
 * InitFriendBtnPos snapshots the positions of the friend button, the friend panel and every group,
 * then raises OnInterfaceInit. SwitchInterface rewrites the flags for a requested InterfaceState
 * and plays show or hide tweens only for groups whose isHide disagrees with their flag. A lock
 * flag can freeze switching between a Lock call and an Unlock call. SwitchFriendPanel slides the
 * friend panel, its button and the stop button independently of the group flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InterfaceManager : MonoBehaviour
{
    private static InterfaceManager _instance;
    /// <summary>
    /// Returns the cached instance. It searches the scene with FindObjectOfType only while the
    /// cache compares equal to null, which happens on first access or after the cached object is
    /// destroyed.
    /// </summary>
    public static InterfaceManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InterfaceManager>();
            }
            return _instance;
        }
    }

    public bool isHide;
    public bool friendPanelOn;
    [Space]
    public GameObject[] CoinsGroup;
    public GameObject[] ExpGroup;
    public GameObject[] BottomGroup;
    [Space]
    public GameObject friendPanel;
    public GameObject friendBtn;
    public GameObject MainPanel;
    public GameObject additionalPanel;
    public GameObject PinataBttn;
    Group coinsGroup;
    Group expGroup;
    Group friendBtnGroup;
    Group friendPanelGroup;
    Group notFriendPanelGroup;
    Group bottomGroup;
    /// <summary>
    /// Holds the wanted visibility of each group, where true means the group should be on screen.
    /// SwitchInterface compares each value with Group.isHide to decide which groups need a tween.
    /// </summary>
    public Dictionary<Group, bool> groups;

    Vector3 _disablePosFriendBtn;
    Vector3 _hidePosFriendBtn;
    Vector3 _showPosFriendBtn;
    Vector3 _hidePosFriendPanel;
    Vector3 _showPosFriendPanel;
    Vector3 _hideNotFriendBttn;
    Vector3 _showNotFriendBttn;
    /// <summary>
    /// These are horizontal offsets in local units. For example, a friend button at x=-600 gets a
    /// disable position of -850, a hide position of -600 and a show position of -96.
    /// </summary>
    const int RightOffset = 504;
    const int LeftOffset = 250;
    TweenPosition friendBtnTween;
    TweenPosition friendPanelTween;
    TweenPosition notFriendTween;

    public bool isInitialized;

    public delegate void interfaceSwitch(bool enabled);
    public static event interfaceSwitch OnInterfaceSwitch;
    public event Action OnInterfaceInit;

    float aspect;
    /// <summary>
    /// LockSwitchingMode.Lock sets this after its own switch has run. While it is set, every
    /// SwitchInterface call returns at once, until an Unlock call clears it.
    /// </summary>
    bool _isLockedForSwitching;
    /// <summary>
    /// Every group starts flagged visible. friendBtn and friendPanel are dereferenced directly and
    /// must be assigned. additionalPanel may be left unassigned, in which case notFriendTween stays
    /// null and every notFriend tween step is skipped.
    /// </summary>
    void Awake()
    {
        coinsGroup = new Group("coins", CoinsGroup);
        expGroup = new Group("exp", ExpGroup);
        friendBtnGroup = new Group("friend", new GameObject[] { friendBtn });
        friendPanelGroup = new Group("friendPanel", new GameObject[] { friendPanel });
        notFriendPanelGroup = new Group("notFriend", new GameObject[] { additionalPanel });
        bottomGroup = new Group("bottom", BottomGroup);
        groups = new Dictionary<Group, bool>{
                { coinsGroup, true },
                { expGroup, true },
                { friendBtnGroup, true },
                { friendPanelGroup, true },
                { bottomGroup, true },
                { notFriendPanelGroup, true }
        };

        friendBtnTween = friendBtn.GetComponent<TweenPosition>();
        friendPanelTween = friendPanel.GetComponent<TweenPosition>();
        notFriendTween = additionalPanel == null ? null : additionalPanel.GetComponent<TweenPosition>();
    }

    void Start()
    {
        // The aspect ratio is read once here. ChangeStopWorkButonPosition relies on this cached
        // value.
        aspect = Camera.main.aspect;
        // Invoke looks the method up by name, so renaming InitFriendBtnPos breaks this call
        // without a compile error. For the first 0.2 s, isInitialized is false and the cached
        // positions are zero vectors.
        Invoke("InitFriendBtnPos", 0.2f);
        isHide = false;
    }

    /// <summary>
    /// All three friend button positions come from the button's current local position. They are
    /// built with the two-argument Vector3 constructor, so their z is 0.
    /// </summary>
    void InitFriendBtnPos()
    {
        _disablePosFriendBtn = new Vector3(friendBtn.transform.localPosition.x - LeftOffset, friendBtn.transform.localPosition.y);
        _hidePosFriendBtn = new Vector3(friendBtn.transform.localPosition.x, friendBtn.transform.localPosition.y);
        _showPosFriendBtn = new Vector3(friendBtn.transform.localPosition.x + RightOffset, friendBtn.transform.localPosition.y);
        _hidePosFriendPanel = friendPanel.transform.localPosition;
        // The panel's shown position is the button's shown position moved 6 units down.
        _showPosFriendPanel = new Vector3(_showPosFriendBtn.x, _showPosFriendBtn.y - 6f, _showPosFriendBtn.z);
        if (notFriendTween != null)
        {
            // The notFriend panel treats its tween's current target as its hidden spot and its
            // current position as its shown spot.
            _hideNotFriendBttn = notFriendTween.to;
            _showNotFriendBttn = additionalPanel.transform.localPosition;
        }

        // Refresh fills every group's Shown and Hiden lists. ShowGroup and HideGroup index these
        // lists, so this step must come before any switch that tweens an ordinary group.
        foreach (var group in groups)
        {
            group.Key.Refresh();
        }

        // The panel is parked LeftOffset to the left of the button and keeps its own y.
        // _hidePosFriendPanel was captured before this move, so later tweens start from the
        // pre-move position, not from this parked one.
        friendPanel.transform.localPosition = new Vector3(friendBtn.transform.localPosition.x - LeftOffset, friendPanel.transform.localPosition.y);
        isInitialized = true;

        OnInterfaceInit?.Invoke();
    }

    /// <summary>
    /// With Lock, the requested state is applied before the lock takes effect. With Unlock, the
    /// lock is cleared first so that the requested state is applied. With None, the switch behaves
    /// like a plain call and is still ignored while the lock is set. If the lock is already set, a
    /// Lock call changes nothing but leaves it set.
    /// </summary>
    public void SwitchInterface(InterfaceState interfaceState, LockSwitchingMode lockSwitchingMode, bool needInvokeEvent = true)
    {
        switch (lockSwitchingMode)
        {
            case LockSwitchingMode.None:
                SwitchInterface(interfaceState, needInvokeEvent);
                break;

            case LockSwitchingMode.Lock:
                SwitchInterface(interfaceState, needInvokeEvent);
                _isLockedForSwitching = true;

                break;

            case LockSwitchingMode.Unlock:
                _isLockedForSwitching = false;
                SwitchInterface(interfaceState, needInvokeEvent);

                break;

            default:
                break;
        }
    }

    public void SwitchInterface(InterfaceState interfaceState, bool needInvokeEvent = true)
    {
        // Returning here means no flags change, no tweens start and no event is raised.
        if (_isLockedForSwitching) return;

        ChangeInterfaceVisibility(interfaceState);

        // A group is shown when it is hidden but wanted, and hidden when it is visible but
        // unwanted. Matching groups are left alone. Group.isHide starts false, so a first Full
        // switch starts no tweens.
        foreach (var group in groups)
        {
            if (group.Key.isHide && group.Value)
            {
                ShowGroup(group.Key);
            }
            else if (!group.Key.isHide && !group.Value)
            {
                HideGroup(group.Key);
            }
        }

        // Only Full reports true and clears isHide. Every other state, including the partial top
        // states, reports false.
        bool state;
        if (interfaceState == InterfaceState.Full)
        {
            state = true;
            isHide = false;
        }
        else
        {
            state = false;
            isHide = true;
        }

        // OnInterfaceSwitch is static, so its handlers are shared by all instances. Callers pass
        // needInvokeEvent false to switch without notifying them.
        if (OnInterfaceSwitch != null && needInvokeEvent)
        {
            OnInterfaceSwitch(state);
        }
    }

    void ChangeInterfaceVisibility(InterfaceState interfaceState)
    {
        // The loops below walk a copied key array, because writing values through the indexer
        // while enumerating the Keys collection can invalidate that enumerator.
        Group[] groupsArr = new Group[groups.Keys.Count];
        groups.Keys.CopyTo(groupsArr, 0);

        // Full sets every flag true and None sets every flag false. The top states keep coins
        // visible, keep exp visible except in TopLeftOnly, and hide the rest. An unlisted state
        // leaves the flags as they were.
        switch (interfaceState)
        {
            case InterfaceState.Full:
                foreach (var key in groupsArr)
                {
                    groups[key] = true;
                }
                break;
            case InterfaceState.AllTop:
                groups[coinsGroup] = true;
                groups[expGroup] = true;
                groups[bottomGroup] = false;
                groups[friendPanelGroup] = false;
                groups[notFriendPanelGroup] = false;
                groups[friendBtnGroup] = false;
                break;
            case InterfaceState.TopLeftAndRight:
                groups[coinsGroup] = true;
                groups[expGroup] = true;
                groups[bottomGroup] = false;
                groups[friendPanelGroup] = false;
                groups[notFriendPanelGroup] = false;
                groups[friendBtnGroup] = false;
                break;
            case InterfaceState.TopLeftOnly:
                groups[coinsGroup] = true;
                groups[expGroup] = false;
                groups[bottomGroup] = false;
                groups[friendPanelGroup] = false;
                groups[notFriendPanelGroup] = false;
                groups[friendBtnGroup] = false;
                break;
            case InterfaceState.None:
                foreach (var key in groupsArr)
                {
                    groups[key] = false;
                }
                break;
            default:
                break;
        }

        // The FillPositions coroutine is started after every flag update, including the default
        // case. It runs on this component, so it stops if this object is disabled or destroyed.
        StartCoroutine(TopPanelBridge.UIPanel.FillPositions());
    }

    /// <summary>
    /// friendPanelOn flips only after the tweens have started. ChangeStopWorkButonPosition then
    /// reads the new value.
    /// </summary>
    public void SwitchFriendPanel()
    {
        if (!friendPanelOn)
        {
            if (WorldManager.instance.IsFriendWorld && !WorldManager.instance.IsTeachPhase)
            {
                OpenFriendPanel();
            }
            else
            {
                OpenFriendPanel();
            }
        }
        else
        {
            CloseFriendPanel();
        }
        friendPanelOn = !friendPanelOn;
        ChangeStopWorkButonPosition();

    }

    /// <summary>
    /// Resetting tweenFactor to 0 and setting from and to makes PlayForward run the whole path from
    /// its start. The notFriend panel slides out in 0.2 s.
    /// </summary>
    void OpenFriendPanel()
    {
        friendPanelTween.tweenFactor = 0f;
        friendPanelTween.from = _hidePosFriendPanel;
        friendPanelTween.to = _showPosFriendPanel;
        friendPanelTween.PlayForward();

        friendBtnTween.tweenFactor = 0f;
        friendBtnTween.from = _hidePosFriendBtn;
        friendBtnTween.to = _showPosFriendBtn;
        friendBtnTween.PlayForward();

        if (notFriendTween != null)
        {
            notFriendTween.from = _showNotFriendBttn;
            notFriendTween.to = _hideNotFriendBttn;
            notFriendTween.tweenFactor = 0f;
            notFriendTween.duration = 0.2f;
            notFriendTween.PlayForward();
        }
    }

    /// <summary>
    /// This mirrors OpenFriendPanel with every from and to swapped. The notFriend panel returns
    /// more slowly, in 0.5 s.
    /// </summary>
    void CloseFriendPanel()
    {
        friendPanelTween.tweenFactor = 0f;
        friendPanelTween.from = _showPosFriendPanel;
        friendPanelTween.to = _hidePosFriendPanel;
        friendPanelTween.PlayForward();

        friendBtnTween.tweenFactor = 0f;
        friendBtnTween.from = _showPosFriendBtn;
        friendBtnTween.to = _hidePosFriendBtn;
        friendBtnTween.PlayForward();

        if (notFriendTween != null)
        {
            notFriendTween.from = _hideNotFriendBttn;
            notFriendTween.to = _showNotFriendBttn;
            notFriendTween.tweenFactor = 0f;
            notFriendTween.duration = 0.5f;
            notFriendTween.PlayForward();
        }
    }

    /// <summary>
    /// At an aspect of 1.7 or more, the stop button moves along x: to 65 over 0.4 s when the panel
    /// is open, or back to 0 over 2 s. At 1.5 or less, it moves along y: to -160 or to -327. At
    /// 16:9 (about 1.78) it moves along x, at 4:3 (about 1.33) along y, and at 16:10 (1.6) it does
    /// not move.
    /// </summary>
    void ChangeStopWorkButonPosition()
    {
        var stopButon = TopPanelBridge.UIPanel.GetStopButton();

        if (friendPanelOn && aspect >= 1.7f)
        {
            iTween.MoveTo(stopButon, iTween.Hash("x", 65f, "islocal", true, "time", 0.4f));
        }

        else if (!friendPanelOn && aspect >= 1.7f)
        {
            iTween.MoveTo(stopButon, iTween.Hash("x", 0, "islocal", true, "time", 2f));
        }

        if (friendPanelOn && aspect <= 1.5f)
        {
            iTween.MoveTo(stopButon, iTween.Hash("y", -160f, "islocal", true, "time", 0.4f));
        }

        else if (!friendPanelOn && aspect <= 1.5f)
        {
            iTween.MoveTo(stopButon, iTween.Hash("y", -327, "islocal", true, "time", 2f));
        }
    }

    /// <summary>
    /// isHide is cleared before the loop, so the group counts as shown even when every object is
    /// skipped for being null or lacking a TweenPosition. The branches match the names given in
    /// Awake, so renaming a group changes which branch it takes.
    /// </summary>
    void ShowGroup(Group group)
    {
        group.isHide = false;
        for (var i = 0; i < group.objects.Count; i++)
        {
            if (group.objects[i] == null)
                continue;

            var Tween = group.objects[i].GetComponent<TweenPosition>();

            if (Tween == null)
                continue;

            if (group.Name == "notFriend")
            {
                // While the friend panel is open, the notFriend panel stays out of view.
                if (friendPanelOn)
                    continue;

                notFriendTween.tweenFactor = 0f;
                notFriendTween.from = _hideNotFriendBttn;
                notFriendTween.to = _showNotFriendBttn;
                Tween.PlayForward();
            }
            else if (group.Name != "friendPanel" && group.Name != "friend")
            {
                Tween.tweenFactor = 0f;
                // An ordinary group tweens from its recorded hidden target to its recorded shown
                // position for the same index.
                Tween.from = group.Hiden[i];
                Tween.to = group.Shown[i];
                Tween.PlayForward();
            }
            else if (group.Name == "friendPanel")
            {
                if (friendPanelOn)
                {
                    Tween.from = _hidePosFriendPanel;
                    Tween.to = _showPosFriendPanel;
                }
                else
                {
                    // Setting from and to to the same point places the panel at its hidden spot
                    // without any visible motion.
                    Tween.from = _hidePosFriendPanel;
                    Tween.to = _hidePosFriendPanel;
                }
                Tween.tweenFactor = 0f;
                Tween.PlayForward();
            }
            else if (group.Name == "friend")
            {
                if (friendPanelOn)
                {
                    // The button slides in from its fully disabled position, either to its open
                    // spot or to its resting spot, depending on whether the panel is open.
                    Tween.from = _disablePosFriendBtn;
                    Tween.to = _showPosFriendBtn;
                }
                else
                {
                    Tween.from = _disablePosFriendBtn;
                    Tween.to = _hidePosFriendBtn;
                }
                Tween.tweenFactor = 0f;
                Tween.PlayForward();

            }
        }
    }

    /// <summary>
    /// This runs from the component's context menu. FindObjectsOfTypeAll also returns inactive
    /// objects, and First throws InvalidOperationException when no UIButton is named PinataButton.
    /// </summary>
    [ContextMenu("SetButtonReference")]
    public void SetButtonReference()
    {
        PinataBttn = Resources.FindObjectsOfTypeAll<UIButton>().First(s => s.name == "PinataButton").gameObject;
    }

    /// <summary>
    /// Unlike ShowGroup, these checks are independent ifs followed by one PlayForward per object.
    /// The notFriend group is hidden even while the friend panel is open.
    /// </summary>
    void HideGroup(Group group)
    {
        group.isHide = true;

        for (var i = 0; i < group.objects.Count; i++)
        {
            if (group.objects[i] == null)
                continue;

            var Tween = group.objects[i].GetComponent<TweenPosition>();

            if (Tween == null)
                continue;

            if (group.Name == "notFriend")
            {
                // For notFriend, Tween is the same component as notFriendTween. The ordinary
                // branch below then overwrites from and to with the recorded Shown and Hiden
                // entries.
                notFriendTween.tweenFactor = 0f;
                notFriendTween.from = _showNotFriendBttn;
                notFriendTween.to = _hideNotFriendBttn;
            }

            if (group.Name != "friendPanel" && group.Name != "friend")
            {
                Tween.tweenFactor = 0f;
                Tween.to = group.Hiden[i];
                Tween.from = group.Shown[i];
            }

            if (group.Name == "friendPanel")
            {
                if (friendPanelOn)
                {
                    Tween.from = _showPosFriendPanel;
                }
                else
                {

                    Tween.from = _hidePosFriendPanel;
                }
                // The panel always ends at its hidden spot. It starts from the open spot if the
                // panel was open, otherwise from the hidden spot.
                Tween.to = _hidePosFriendPanel;

                Tween.tweenFactor = 0f;
            }

            if (group.Name == "friend")
            {
                if (friendPanelOn)
                {
                    Tween.from = _showPosFriendBtn;
                }
                else
                {

                    Tween.from = _hidePosFriendBtn;
                }

                // The button always ends at its disabled position, LeftOffset left of its resting
                // spot.
                Tween.to = _disablePosFriendBtn;
                Tween.tweenFactor = 0f;
            }
            Tween.PlayForward();
        }
    }
}
