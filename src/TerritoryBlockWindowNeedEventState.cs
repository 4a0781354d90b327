/*
 * Panel for a territory that needs an event. It fills four labels from the parsed data and loads a
 * background sprite from Resources. The sprite stays loaded until a close is raised through the
 * static Window.OnCloseWindow event; the panel then releases it and detaches its handler.
 */
using UnityEngine;
using CustomLogger;

public class TerritoryBlockWindowNeedEventState : TerritoryBlockWindowState
{
    [SerializeField]
    protected UILabel Title;
    [SerializeField]
    protected UILabel TerritoryIsClosedLabel;
    [SerializeField]
    protected UILabel ExpectUpdatesLabel;
    [SerializeField]
    protected UILabel OkLabel;
    [SerializeField]
    protected UI2DSprite BackSprite;

    protected Sprite loadedSprite;

    public void Initialize(TerritoryBlockWindowController window, TerritoryBlockWindowNeedEventData needEventData)
    {
        CurrentWindow = window;

        if (Title == null)
        {
            DebugLogger.Error(this, "Title field is not set! Please set it in Object Inspector!");
        }
        if (TerritoryIsClosedLabel == null)
        {
            DebugLogger.Error(this, "TerritoryIsClosedLabel field is not set! Please set it in Object Inspector!");
        }
        if (ExpectUpdatesLabel == null)
        {
            DebugLogger.Error(this, "ExpectUpdatesLabel field is not set! Please set it in Object Inspector!");
        }
        if (OkLabel == null)
        {
            DebugLogger.Error(this, "OkLabel field is not set! Please set it in Object Inspector!");
        }

        SetProperties(needEventData);
        SetSprite();
        // The event is static and the handler ignores which window closed, so the first close
        // raised after this call releases the sprite.
        Window.OnCloseWindow += CloseMainWindow;
    }

    private void SetProperties(TerritoryBlockWindowNeedEventData needEventData)
    {
        Title.text = needEventData.TerritoryName;
        TerritoryIsClosedLabel.text = needEventData.TerritoryIsClosedText;
        ExpectUpdatesLabel.text = needEventData.ExpectUpdatesText;
        OkLabel.text = needEventData.OkText;
    }

    private void SetSprite()
    {
        loadedSprite = Resources.Load<Sprite>("BigSprites/Territory/pic2");
        BackSprite.sprite2D = loadedSprite;
    }

    private void UnloadSprite()
    {
        // The widget's reference is cleared before the asset is unloaded, so the widget never
        // points at an unloaded sprite.
        BackSprite.sprite2D = null;
        Resources.UnloadAsset(loadedSprite);
    }

    private void CloseMainWindow(Window wnd, bool CascadeClose)
    {
        UnloadSprite();
        Window.OnCloseWindow -= CloseMainWindow;
    }
}
