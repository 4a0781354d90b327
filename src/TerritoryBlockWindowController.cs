/*
 * Window shell for the blocked-territory dialog. Opening it passes the zone SID to the view and
 * plays a scale animation. UpdateView lets the panels ask for a redraw after the stock changes.
 */
using System.Collections;

using UnityEngine;

public class TerritoryBlockWindowController : Window
{
    [SerializeField]
    private GameObject _mainWindowObject;
    [SerializeField]
    private TerritoryBlockWindowView _territoryBlockWindowView;

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, null);

        // Without a "zoneSid" entry the view is not shown, but the scale animation still plays.
        // The entry must hold a boxed int.
        if (contentParams != null && contentParams.ContainsKey("zoneSid"))
        {
            var zoneSid = (int)contentParams["zoneSid"];
            _territoryBlockWindowView.Show(this, zoneSid);
        }

        ScaleAnimation(_mainWindowObject);
        
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
    }

    /// <summary>
    /// Called by the materials panel after a purchase changes the stock.
    /// </summary>
    public void UpdateView()
    {
        _territoryBlockWindowView.UpdateView();
    }
}
