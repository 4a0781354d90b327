/*
 * One shop slot. Initialize picks the state object through the factory, wires that state's update
 * request to an update command and records the sid. SetDefaultState blanks the slot and sets Sid
 * to -1, which other scripts treat as an empty slot.
 */
using System;
using UnityEngine;

public class ShopWindowItem : MonoBehaviour
{
    [SerializeField] private ShopItemStateFactory factory;
    [SerializeField] private GameObject highlight;
    /// <summary>
    /// Read-only inspector mirror of Sid, written together with Sid in Initialize.
    /// </summary>
    [SerializeField] [ReadOnlyInInspector] private int sid;

    private ShopItemState _state;
    public int Sid { get; private set; }
    private UpdateShopItemCommand _updateCommand; 
    private UIWidget _uiWidget; 

    public bool Visible
    {
        // Relies on _uiWidget, which is only assigned at the end of Initialize.
        get { return _uiWidget.isVisible; }
    }

    void Start()
    {
        _updateCommand = new UpdateShopItemCommand();
    }

    public void Initialize(ShopWindowItemData data)
    {
        if (ReferenceEquals(data, null))
        {
            throw new ArgumentNullException("ShopWindowItem! data is null");
        }
        ChangeHighlightStatus(false);
        Sid = data.Sid;
        sid = Sid;
        _state = factory.GetState(data.State);
        _state.UpdateRequired += OnUpdateRequired;
        _state.Initialize(data);
        _uiWidget = GetComponent<UIWidget>();
    }

    public void Highlight()
    {
        ChangeHighlightStatus(true);
    }

    private void ChangeHighlightStatus(bool isActive)
    {
        NGUITools.SetActive(highlight, isActive);
    }

    private void OnUpdateRequired()
    {
        // Unsubscribes first, so each state object triggers the command at most once per
        // Initialize.
        _state.UpdateRequired -= OnUpdateRequired;
        _updateCommand.Execute(this, Sid);
    }

    public void SetDefaultState()
    {
        ChangeHighlightStatus(false);
        factory.SetEmptyState();
        Sid = -1;
    }
}
