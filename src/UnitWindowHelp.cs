/*
 * Guides the player in the production field window by highlighting items that match a hint target
 * and scrolling to the first one. A lazily created singleton receives hint JsonData in one of two
 * ways. WindowHelp acts at once, while WindowHelpSub stores the data in tempData and waits for the
 * window's load event before acting and unsubscribing. Construction-window requests only log a
 * warning. prodFieldHelp picks the items and FocusOnScrollItem moves the scroll view's
 * SpringPanel.
 */
using LitJson;
using System;
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;

public class UnitWindowHelp
{
    /// <summary>
    /// The shared instance is created on first Instance access, and the private constructor keeps
    /// it the only one.
    /// </summary>
    static UnitWindowHelp _inst = null;

    JsonData tempData;

    public enum WindowType
    {
        ProductionFieldWindow,
        ConstructionWindow,
        InstantaneousWindow,
    }

    UnitWindowHelp() { }

    public static UnitWindowHelp Instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new UnitWindowHelp();
            }
            return _inst;
        }
    }

    public void WindowHelp(JsonData data, WindowType type)
    {
        if (type == WindowType.ProductionFieldWindow)
        {
            prodFieldHelp(data);
        }
        else if (type == WindowType.ConstructionWindow)
        {
            prodConstHelp(data);
        }
    }

    /// <summary>
    /// The data is held until Window.windowLoadFully fires, because items can only be highlighted
    /// once the window has built them. A second call before then replaces the stored data.
    /// </summary>
    public void WindowHelpSub(JsonData data, WindowType type)
    {
        tempData = data;
        if (type == WindowType.ProductionFieldWindow)
        {
            Window.windowLoadFully += Window_windowLoadFully;
        }
        else if (type == WindowType.ConstructionWindow)
        {
            Debug.LogWarning("ConstWindow is missing");
        }
    }

    private void Window_windowLoadFully(object sender, EventArgs e)
    {
        // Unsubscribing first makes the handler one-shot even if the event fires again; clearing
        // tempData afterwards prevents the data from being reused.
        unsubscribe();
        if (tempData != null)
        {
            prodFieldHelp(tempData);
            tempData = null;
        }
    }
    private void unsubscribe()
    {
        Window.windowLoadFully -= Window_windowLoadFully;
    }

    private void prodConstHandle()
    {
        unsubscribe();
        prodConstHelp(tempData);
        tempData = null;
    }

    private void prodConstHelp(JsonData data)
    {
        Debug.LogWarning("ConstWindow is missing");
    }
    /// <summary>
    /// WindowHelp() for ProductionFieldWindow.
    /// prod click -> iterate through all production element -> find element 
    /// that needs to be highlighted -> scroll to highlighted element.
    /// </summary>
    /// <param name="data"></param>
    private void prodFieldHelp(JsonData data)
    {
        if (data == null)
            return;
        // The window is looked up before the target check; hint data without a "target" key does
        // nothing.
        ProductFieldWindow window = (WindowManager.instance.GetWindow(WindowUtility.productFieldWindow) as ProductFieldWindow);
        //for hints
        if (!data.Keys.Contains("target"))
            return;
        // Only the first entry of the target array is used. If it is a plant sid, that plant's out
        // sids become the match set; otherwise the id alone is used.
        int id = int.Parse(data["target"][0].ToString());
        List<int> targets = new List<int>();
        if (GameData.GetModel<PlantDataModel>().Contains(id))
        {
            DictInt_Int outs = GameData.GetModel<PlantDataModel>().GetPlant(id).Outs;
            foreach (KeyValuePair<int, int> pair in outs)
            {
                targets.Add(pair.Key);
            }
        }
        else
        {
            targets.Add(id);
        }
        int target = id;
        bool outMod = false;
        // For id 4, items are matched on their sid rather than their sidOut.
        if (id == 4)
        {
            id = target;
            outMod = true;
        }

        PlantItem needItem = null;
        int needItemId = 0;

        for (int j = 0; j < window.plantItems.Count; j++)
        {
            PlantItem item = window.plantItems[j];
            int targetField = outMod ? item.sid : item.sidOut;
            foreach (int t in targets)
            {
                // Every matching item is highlighted, but only the first match is recorded for
                // scrolling. The break leaves only the inner loop, so later items are still
                // checked and highlighted.
                if (targetField == id || targetField == t)
                {
                    item.Highlight(true);
                    if (needItem == null)
                    {
                        needItem = item;
                        int ind = window.plantItems.IndexOf(item);
                        needItemId = ind;
                        break;
                    }
                }
            }
        }
        //scroll to highlighted prod
        if (needItem != null)
        {
            FocusOnScrollItem(window.scrollView, needItem.transform, needItemId, window.plantItems.Count);
        }
    }

    private void FocusOnScrollItem(UIScrollView scroll, Transform item, float index, int items_count)
    {
        //just get component with size
        UIWidget needW = item.GetComponentInChildren<UIWidget>();
        if (needW == null)
        {
            return;
        }
        // Items at index 0 to 2 keep offset 0, which leaves the panel at its start. With 10 items,
        // indices 3 to 7 centre on their own widget, while 8 and 9 use the offset found in the
        // branch below.
        float offsetX = 0f;

        // Items past index 2, other than the last items, are centred on directly. For the last items, the offset of the third
        // child from the end is used, so the scroll does not run past the content.
        if (index > 2 && index <= items_count - 3)
        {
            offsetX = needW.CalculateBounds(scroll.transform).center.x;
        }
        else if (index > items_count - 3)
        {
            // Any exception while walking the children is logged, and the offset stays 0.
            try
            {
                var e = scroll.transform.GetEnumerator();
                if (e.MoveNext())
                {
                    Transform _tr = (Transform)e.Current;
                    //get 3rd from end element.
                    for (int i = 0; i < _tr.childCount - 3; i++)
                    {
                        e.MoveNext();
                    }
                    Transform currI = (Transform)e.Current;
                    UIWidget currW = currI.GetComponent<UIWidget>();
                    if (currW != null)
                    {
                        offsetX = currW.CalculateBounds(scroll.transform).center.x;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Focus On Scroll Item: " + e.Message);
            }
        }

        SpringPanel panel = scroll.GetComponent<SpringPanel>();
        if (panel == null)
        {
            Debug.LogError("UnitWindowHelp: prod window scroll doesn't contain SpringPanel");
        }
        else
        {
            // Targets the negated centre x, so the content shifts left by the item's offset;
            // enabling the panel starts the spring motion.
            panel.target.x = -offsetX;
            panel.enabled = true;
        }
    }

    /// <summary>
    /// Returns the first key of the item's "outs" map when that map has entries, otherwise its
    /// "out" value, otherwise target itself.
    /// </summary>
    private int getOut(int target)
    {
        StorageData data = GameData.GetModel<StorageDataModel>().GetData(target);
        JsonData jData = GameData.instance.jsonData["storage"][target.ToString()];
        int id = int.Parse(target.ToString());
        if (jData.Keys.Contains("outs") && jData["outs"].Keys.Count > 0)
        {
            var e = jData["outs"].Keys.GetEnumerator();
            e.MoveNext();
            id = int.Parse(e.Current);
        }
        else if (jData.Keys.Contains("out"))
        {
            id = int.Parse(jData["out"].ToString());
        }
        return id;
    }

    public void loadWindows()
    {
    }
}
