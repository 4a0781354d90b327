/*
 * A daily quest row. Pressing it shows a tooltip for its stored sid, and small helpers close the
 * quest window, ask the friends presenter for help, open a territory window or find an open
 * resource. Several hooks have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyQuestItem : MonoBehaviour {

    public UILabel itemNeedHave;
    public UILabel description;
    public UILabel rewardLabel;
    public UI2DSprite sprite;
    public GameObject complete;
    public GameObject reward;
    public GameObject rewardItem;
    public GameObject rewardGrid;

    List<int> tweenUnitSid;

    int find;
    int sid;

    string qId;

    private bool isPressed = false;//подсказка

    public void Init(int itemNum) {
    }

    public void Help() {
        SoundManager.Instance.PlaySingle("Click");
    }

    void findTerritory () {
        // Finds the open quest window by its WindowUtility key and closes it, passing false.
        DailyQuestWindow wnd = WindowManager.instance.GetWindow(WindowUtility.dailyQuestWindow) as DailyQuestWindow;
        wnd.CloseWindow(false);
    }

    void friendHelp () {
        FriendsPresenterNew friendsPresenter = TopPanelBridge.UIPanel.GetFriendsPresenter();
        // Acts only when the top panel has a friends presenter; OnHelp receives null.
        if (friendsPresenter) {
            friendsPresenter.OnHelp(null);
        }
    }
    void territoryHelp () {
    }

    void GoToObject () {

    }
    /// <summary>
    /// Walks the sids in list order and returns the first open resource, after calling UnderAll on
    /// its Resource component. It returns null when none is open or the list is empty.
    /// </summary>
    public static Unit GetResource(List<int> sids)
    {
        Unit unit = null;
        foreach (int item in sids)
        {
            unit = AppManager.instance.GetOpenResource(item);
            if (unit != null)
            {
                Resource cl = unit.GetComponent<Resource>();
                cl.UnderAll();
                break;
            }
        }
        return unit;
    }

    void CreateSimpleWindow() {
        WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.Normal, null, SimpleWindowType.Territory);
    }

    void zoneHelp () {
    }

    /// <summary>
    /// Anchors the tooltip to this object at offset (-155, 50). Sids 2, 3 and 4 pass false, the
    /// others true.
    /// </summary>
    void OnPress(bool isDown) {
        if (isDown) {
            isPressed = true;
            ToolTipManager.instance.showTime = 60;
            if (sid == 2 || sid == 3 || sid == 4) {
                ToolTipManager.instance.ShowToolTipBySidAuto(transform.gameObject, gameObject, sid + "", Vector2.one, new Vector2(-155, 50), false, -1, false);
            } else {
                ToolTipManager.instance.ShowToolTipBySidAuto(transform.gameObject, gameObject, sid + "", Vector2.one, new Vector2(-155, 50), true, -1, false);
            }
        } else {
            this.isPressed = false;
        }
    }
}
