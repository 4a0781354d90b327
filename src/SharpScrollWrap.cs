/*
 * Extends SharpScroll with wrapping navigation: the current item cycles through the linked list,
 * while MinIndex and MaxIndex bound Index.
 */
using UnityEngine;

public class SharpScrollWrap : SharpScroll {

	public UIWrapContent wrapContent;
    public float MaxIndex = 0;
    public float MinIndex;

    public override void InitializeScroll () {
        base.InitializeScroll();
    }

    /// <summary>
    /// Dragging left (dx &lt; 0) moves forward, dragging right moves back, and no movement does
    /// nothing. The node wraps end to end but Index does not: with items A, B, C, the current item
    /// C, Index 2 and MaxIndex 5, dragging left selects A and sets Index to 3. Input is ignored
    /// when Index is exactly MaxIndex or MinIndex.
    /// </summary>
    protected override void ScrollInput () 
    {
        float dx = Input.mousePosition.x - tempPos.x;
        if(dx < 0) 
        {
            if(Index != MaxIndex)
            {
                if(curr_item.Next != null) {
                    curr_item = curr_item.Next;
                    Index++;
                }
                else {
                    curr_item = items.First;
                    Index++;
                }
            }
        }
        else if(dx > 0) 
        {
            if(Index != MinIndex)
            {
                if(curr_item.Previous != null) {
                    curr_item = curr_item.Previous;
                    Index--;
                }
                else {
                    curr_item = items.Last;
                    Index--;
                }
            }
        }

        Debug.Log("Scroll Index = " + Index);
    }
}
