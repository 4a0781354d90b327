/*
 * Pop-up window that scales in when opened and closes on a click or on a drag past a
 * screen-relative threshold. OpenWindow reads its content from the params table. CloseWindow
 * restores full scale if the window is closed while still scaled down.
 */
using UnityEngine;
using System.Collections;

using LitJson;

public class StorehouseWindow : Window
{
    public UI2DSprite unitSprite;
    public UILabel levelLabel;
    public GameObject buttonUpgrade;
    public UILabel productUnitName;
    public UISprite progressBar;
    public UILabel progressLabel;

    public Vector2 delta;

    public UILabel upgradeLabel;
    public GameObject upgradeButtonParticles;

    void Start()
    {
        // The inspector values are fractions of the screen size and are turned into pixels here.
        // Example: 0.1 on a 1920-pixel width gives 192.
        delta.x *= Screen.width;
        delta.y *= Screen.height;
    }

    public void Initialization(LitJson.JsonData data, bool needButonShine = false)
    {
    }

    public void CancelClick()
    {
        // Hides the object directly rather than going through CloseWindow.
        NGUITools.SetActive(gameObject, false);
    }

    #region Window Methods

    void OnDrag(Vector2 delta)
    {
        // The parameter shadows the field, so this.delta is the pixel threshold. Each axis
        // compares the absolute total drag of the current touch against it.
        Vector2 deltaTouch = new Vector2(System.Math.Abs(UICamera.currentTouch.totalDelta.x) - this.delta.x, System.Math.Abs(UICamera.currentTouch.totalDelta.y) - this.delta.y);
        // Reaching the threshold on either axis is enough to close.
        if (deltaTouch.x >= 0f || deltaTouch.y >= 0f)
        {
            CloseWindow();
        }
    }
    void OnClick() { CloseWindow(); }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id, null);
        // contentParams must be non-null here. "needButtonShine", when present, must hold a boxed
        // bool, or the cast throws.
        if (contentParams.ContainsKey("needButtonShine"))
            Initialization(contentParams["data"] as LitJson.JsonData, (bool)contentParams["needButtonShine"]);

        else
            Initialization(contentParams["data"] as LitJson.JsonData);

        {
            // Animates from zero up to the current scale over half a second.
            iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
        }
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);

        {
            // Closing mid-animation can leave the scale below one, and a later ScaleFrom would
            // then grow only to that smaller size. Resetting it avoids this.
            if (transform.localScale.x < 1f)
            {
                transform.localScale = Vector3.one;
            }
        }
    }




    #endregion
}
