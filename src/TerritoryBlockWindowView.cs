/*
 * Shows a territory block window in one of two states chosen from parsed zone data, and can
 * rebuild itself from the window and zone it remembers. Show parses the zone and passes the
 * downcast data to the matching state's Initialize. It then hides the other state and shows the
 * matching one. UpdateView repeats Show with the stored arguments.
 */
using UnityEngine;

public class TerritoryBlockWindowView : MonoBehaviour
    {
    #region SerializeFields
    [SerializeField]
    private TerritoryBlockWindowNeedEventState NeedEventState;
    [SerializeField]
    private TerritoryBlockWindowNeedMaterialsState NeedMaterialsState;
    #endregion

    #region Fields
    private TerritoryBlockWindowController _window;
    private int _zoneSid;
    #endregion

    #region Methods
    /// <summary>
    /// The arguments are stored before parsing so UpdateView can redo this call. If Parse returns
    /// null, both states keep whatever they last showed.
    /// </summary>
    public void Show(TerritoryBlockWindowController window,int zoneSid) 
        {
        _window = window;
        _zoneSid = zoneSid;

        var dataParser = new TerritoryBlockWindowDataParser();
        var data =  dataParser.Parse(zoneSid);
        if (data == null) return;

        switch (data.StateType)
            {
            case TerritoryBlockWindowStateType.NeedEvent:
                var eventStateData = data as TerritoryBlockWindowNeedEventData;
                NeedEventState.Initialize(window, eventStateData);
                NeedMaterialsState.Hide();
                NeedEventState.Show();
                break;
            case TerritoryBlockWindowStateType.NeetMaterials:
                var materialsStateData = data as TerritoryBlockWindowNeedMaterialsData;
                NeedMaterialsState.Initialize(window, materialsStateData);
                NeedEventState.Hide();
                NeedMaterialsState.Show();
                break;
            }
        }

    public void UpdateView()
        {
        if (_window != null)
            {
            Show(_window, _zoneSid);
            }
        }
    #endregion
    }
