/*
 * SharpScroll variant for the container pool. Only active grid children become pages, and each
 * release is judged by horizontal distance alone, with no press timer, before snapping to the
 * current node.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CWScrollView))]
[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(UIFastSpringPanel))]
public class UIPoolSharpScroll : SharpScroll
{
    public override void UpdatePages()
    {
        // Hidden containers, such as one the pool deactivated for an empty list, are left out.
        items = new LinkedList<Transform>();
        foreach (Transform child in grid.transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                items.AddLast(child);                
            }
        }
    }

    protected override void onPressHandler(bool pressed)
    {
        if (pressed)
        {
            tempPos = Input.mousePosition;
        }
        else
        {
            // There is no time check, so even a slow drag past 40 pixels steps a page.
            ScrollInput();
            if (curr_item != null)
                scroll.centerOnChild.CenterOn(curr_item.Value);
        }
    }
}
