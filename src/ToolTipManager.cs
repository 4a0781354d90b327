/*
 * Shows and hides one NGUI tooltip at a time, built either from raw text or from item sid lookups
 * in the localization and data models. Every public Show method ends in ShowToolTip, which
 * replaces the current tooltip, spawns the ToolTipWindow prefab under the parent, sets depth, flip
 * and text, positions it from offset times parSize, and then detaches it. The Auto variants show
 * the tip first, measure its background against the globalParent UIRect corners, and rebuild it
 * with other flip flags when it crosses an edge. The tip field is cleared by destroyHandler when
 * the window raises DestroyEvent, which also fires OnHide.
 */
using System;
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;
using Random = System.Random;


public class ToolTipManager : MonoBehaviour
{
    public static ToolTipManager instance;

    public GameObject ToolTipWindow;
    public Action OnHide;

    private ToolTipWindow tip;
    /// <summary>
    /// The lifetime set here applies to the next tooltip only, because ShowToolTip resets it to 15
    /// after use.
    /// </summary>
    private float _showTime;

    public float showTime
    {
        get { return _showTime; }
        set { _showTime = value; }
    }

    void Awake()
    {
        instance = this;
    }

    // inst - item sid
    public void ShowToolTipBySid(GameObject parent, string sid, Vector2 parSize, Vector2 offset, bool flip = false,
        bool flipTop = false, int maxCharInLine = -1)
    {
        StorageData itemData = GameData.GetModel<StorageDataModel>().GetData(int.Parse(sid));
        MaterialsData materialData = GameData.GetModel<MaterialsDataModel>().GetMaterial(int.Parse(sid));
        string name = Lang.GetTitle(int.Parse(sid)) + "\n";
        // Material type 4 gets a fixed localized line instead of the item description, and either
        // line follows the title and a newline. This method has no try block, so a non-numeric sid
        // throws to the caller.
        if (materialData.Mtype == 4)
        {
            name += Lang.localeDictionary["flash:1531148706801"];
        }
        else
        {
            name += Lang.GetDescription(int.Parse(sid));
        }

        ShowToolTip(parent, name, parSize, offset, flip, flipTop, maxCharInLine);
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: each pass swaps position n with a random index in 0..n, so
    /// every order is equally likely.
    /// </summary>
    void Shuffle(List<string> list)
    {
        Random rng = new Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            string value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public void ShowToolTipBySidAuto(GameObject globalParent, GameObject parent, string sid, Vector2 parSize,
        Vector2 offset, bool needDescription = true, int maxCharInLine = -1, bool needFliptop = false)
    {
        try
        {
            string _name = Lang.GetTitle(int.Parse(sid));

            bool flip = true;
            bool flipTop = false;

            if (needDescription)
            {
                _name += "\n";
                _name += Lang.GetDescription(int.Parse(sid));
            }

            ShowToolTip(parent, _name, parSize, offset, flip, flipTop, maxCharInLine);
            // Bounds are measured in globalParent's local space so they can be compared with its
            // UIRect corners, where localCorners[0] is bottom-left and [2] is top-right.
            UIRect parClipPanel = globalParent.GetComponent<UIRect>();
            if (parClipPanel != null)
            {
                var bounds = tip.background.CalculateBounds(globalParent.transform);
                // The tip is first drawn flipped to the left side, and if its left edge passes the
                // panel's left edge it is rebuilt unflipped.
                if (bounds.min.x < parClipPanel.localCorners[0].x)
                {
                    flip = false;
                }

                if (needFliptop)
                {
                    if (bounds.max.y > parClipPanel.localCorners[2].y)
                    {
                        flipTop = true;
                    }
                }

                if (flipTop || !flip)
                {
                    // DestroyImmediate removes the first tip within this frame instead of at frame
                    // end, and clearing tip makes ShowToolTip skip its own hide step.
                    DestroyImmediate(tip.gameObject);
                    tip = null;
                    ShowToolTip(parent, _name, parSize, offset, flip, flipTop, maxCharInLine);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("ToolTipManager.ShowToolTipBySid: sid = " + sid + ". " + ex.Message);
        }
    }

    public void ShowToolTipMessage(GameObject globalParent, GameObject parent, string message, Vector2 parSize,
        Vector2 offset, bool flipSide = false, bool flipTop = false)
    {
        string _name = message;
        // The first show is always side-flipped with bottom placement, and the caller's flipSide
        // and flipTop are used only when that attempt crosses the left edge.
        ShowToolTip(parent, _name, parSize, offset, true, false);
        UIRect parClipPanel = globalParent.GetComponent<UIRect>();
        if (parClipPanel != null)
        {
            var bounds = tip.background.CalculateBounds(globalParent.transform);
            if (bounds.min.x < parClipPanel.localCorners[0].x)
            {
                DestroyImmediate(tip.gameObject);
                tip = null;
                ShowToolTip(parent, _name, parSize, offset, flipSide, flipTop);
            }
        }
    }

    // инст - локализация по формату (с заэкранированным "\n")
    public void ShowToolTipBySidAutoTitle(GameObject globalParent, GameObject parent, string sid, Vector2 parSize,
        Vector2 offset)
    {
        try
        {
            StorageData itemData = GameData.GetModel<StorageDataModel>().GetData(int.Parse(sid));
            // The title is padded with spaces on both sides, and only the left edge is checked
            // before retrying unflipped.
            string name = "  " + Lang.GetTitle(int.Parse(sid)) + " ";

            ShowToolTip(parent, name, parSize, offset, true, false);
            UIRect parClipPanel = globalParent.GetComponent<UIRect>();
            if (parClipPanel != null)
            {
                var bounds = tip.background.CalculateBounds(globalParent.transform);
                if (bounds.min.x < parClipPanel.localCorners[0].x)
                {
                    DestroyImmediate(tip.gameObject);
                    tip = null;
                    ShowToolTip(parent, name, parSize, offset, false, false);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("ToolTipManager.ShowToolTipBySid: sid = " + sid + ". " + ex.Message);
        }
    }

    // инст - локализация по формату (с заэкранированным "\n")
    public void ShowToolTipBySidAutoDescription(GameObject globalParent, GameObject parent, string sid, Vector2 parSize,
        Vector2 offset, Vector2 mousPos = new Vector2())
    {
        try
        {
            string _name = Lang.GetDescription(int.Parse(sid));

            bool flip = true;
            bool flipTop = false;
            int maxCharInLine = 18;
            // A null or empty description shows nothing and leaves any current tooltip in place.
            if (String.IsNullOrEmpty(_name))
                return;

            ShowToolTip(parent, _name, parSize, offset, flip, flipTop, maxCharInLine, mousPos);

            UIRect parClipPanel = globalParent.GetComponent<UIRect>();

            if (parClipPanel != null)
            {
                var bounds = tip.background.CalculateBounds(globalParent.transform);
                if (bounds.min.x < parClipPanel.localCorners[0].x)
                {
                    flip = false;
                }

                if (bounds.max.y > parClipPanel.localCorners[2].y)
                {
                    // Crossing the top edge requests a top flip only when no mouse position was
                    // given, because ShowToolTip forces bottom placement for mouse-placed tips
                    // anyway.
                    if (mousPos != new Vector2())
                    {
                        flipTop = false;
                    }
                    else
                    {
                        flipTop = true;
                    }
                }

                if (flipTop || !flip)
                {
                    DestroyImmediate(tip.gameObject);
                    tip = null;
                    ShowToolTip(parent, _name, parSize, offset, flip, flipTop, maxCharInLine, mousPos);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("ToolTipManager.ShowToolTipBySid: sid = " + sid + ". " + ex.Message);
        }
    }

    // инст - локализация по формату (с заэкранированным "\n")
    public void ShowToolTip(GameObject parent, string text, Vector2 parSize, Vector2 offset, bool flipSide = false,
        bool flipTop = false, int maxCharInLine = -1, Vector2 mousPos = new Vector2())
    {
        try
        {
            // A repeat call for a tip that is still parented under the same parent is ignored.
            if (tip != null && tip.transform.parent == parent.transform)
            {
                return;
            }

            HideToolTip();

            tip = NGUITools.AddChild(parent, ToolTipWindow).GetComponent<ToolTipWindow>();
            // The current showTime becomes this tip's lifeTime and is then reset to 15, so a value
            // set by a caller lasts for exactly one tooltip.
            tip.lifeTime = showTime;
            showTime = 15;
            tip.DestroyEvent += destroyHandler;
            // A value of -1 keeps the prefab's own maxCharInLine.
            if (maxCharInLine != -1)
            {
                tip.maxCharInLine = maxCharInLine;
            }

            // Depths are placed 50 above the next free depth, first under the parent and then
            // under the background, so the text draws over its background and both draw over the
            // parent's widgets.
            tip.background.depth = NGUITools.CalculateNextDepth(parent) + 50;
            tip.labelText.depth = NGUITools.CalculateNextDepth(tip.background.gameObject) + 50;

            // The zero vector means no mouse position was given, so a real pointer at screen (0,0)
            // is also treated as absent.
            if (mousPos != new Vector2())
            {
                flipTop = false;
            }


            if (flipSide)
            {
                if (flipTop)
                {
                }
                else
                {
                    // A side flip without a top flip mirrors the background sprite horizontally.
                    tip.background.flip = UIBasicSprite.Flip.Horizontally;
                }
            }
            else
            {
                if (flipTop)
                {
                }
            }

            tip.SetText(text);

            Vector3 tpos = tip.transform.localPosition;
            if (flipSide)
            {
                // A side-flipped tip ends near the anchor instead of starting there: offset.x 0.5,
                // parSize.x 200 and width 300 give x += 100 - 300 + 80 = -120.
                tpos.x += offset.x * parSize.x - tip.background.width + 80;
            }
            else
            {
                tpos.x += offset.x * parSize.x;
            }

            tip.labelText.gameObject.transform.localPosition += new Vector3(15, 0, 0);
            if (flipTop)
            {
                // A top flip lowers the tip by the background height, and the label's local y
                // becomes 1.5 times its current value.
                tpos.y += offset.y * parSize.y - tip.background.height;
                tip.labelText.gameObject.transform.localPosition +=
                    new Vector3(0, tip.labelText.gameObject.transform.localPosition.y / 2f, 0);
            }
            else
            {
                tpos.y += offset.y * parSize.y;
            }


            if (mousPos != new Vector2())
            {
                // The screen point goes through the NGUI camera into the tip's local space, and
                // only its y is added, so the tip follows the pointer vertically while x still
                // comes from the offset.
                var mousWorld = UICamera.mainCamera.ScreenToWorldPoint(mousPos);
                var mousLocal = tip.transform.InverseTransformPoint(mousWorld);

                tip.transform.localPosition = tpos + new Vector3(0, mousLocal.y, 0);
            }
            else
            {
                tip.transform.localPosition = tpos;
            }

            var parScale = parent.transform.lossyScale;
            // Detaching with worldPositionStays true keeps the tip where it was placed, and from
            // then on it no longer follows the parent's transform.
            tip.transform.SetParent(null, true);
        }
        catch (Exception ex)
        {
            // On any failure the partly built tip is destroyed and the error is logged, and the
            // exception does not reach the caller.
            if (tip != null)
            {
                Destroy(tip.gameObject);
            }

            Debug.LogError("ToolTipManager.ShowToolTip: " + ex.Message);
        }
    }

    public void HideToolTip()
    {
        // tip is not cleared here; it becomes null through destroyHandler when the window raises
        // DestroyEvent.
        if (tip != null)
        {
            Destroy(tip.gameObject);
        }
    }


    void destroyHandler(object sender, EventArgs e)
    {
        if (OnHide != null)
            OnHide();
        tip = null;
    }
}
