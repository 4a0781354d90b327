/*
 * Turns short drags on an NGUI scroll view into one-page steps. The children of a grid are kept in
 * a linked list. A press released within half a second, after the pointer moved at least 40 pixels
 * horizontally, moves the current node forward or back, and the scroll view's center-on-child then
 * snaps to it. Index follows the current node and is resynced whenever center-on-child reports a
 * new centered object. UpdatePages must fill the list before SetToDefault or the center handler
 * runs, since both read items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SharpScroll : MonoBehaviour
{
    /// <summary>
    /// ScrollInput picks Previous for rightward drags and Next for leftward ones.
    /// </summary>
    public enum ScrollDirection
    {
        Previous = 0, // Direciton +
        Next = 1 // Direciton -
    };

    public UIGrid grid;
    /// <summary>
    /// Raised only when the current node actually moves; a step past either end raises nothing.
    /// </summary>
    public Action<ScrollDirection> OnScrollAction;
    /// <summary>
    /// Zero-based position of curr_item within items.
    /// </summary>
    public int Index { get; protected set; }

    protected UIScrollView scroll;
    /// <summary>
    /// Seconds the current press has lasted, accumulated by sampletime.
    /// </summary>
    protected float time;
    /// <summary>
    /// Pointer position at press time, compared with the position at release.
    /// </summary>
    protected Vector3 tempPos;
    protected bool is_initialized;

    protected LinkedList<Transform> items;
    protected LinkedListNode<Transform> curr_item;
    private int count;

    public bool IsInitialized
    {
        get { return is_initialized; }
        private set { is_initialized = value; }
    }

    public LinkedListNode<Transform> ActiveNode
    {
        get { return curr_item; }
    }

    public virtual void InitializeScroll()
    {
        Index = 0;
        scroll = GetComponent<UIScrollView>();
        if (scroll == null)
            throw new Exception("SharpScroll: couldn't find \"UIScrollView\" component!");

        // DragEffect.None turns off NGUI's momentum and spring, so motion after release comes from
        // centering.
        scroll.dragEffect = UIScrollView.DragEffect.None;
        // The centered transform is looked up in items. An object that is not in the list sets
        // curr_item to null and leaves Index unchanged.
        scroll.centerOnChild.onCenter += (centeredObject) =>
        {
            if (items.Count > 0 && scroll.centerOnChild.centeredObject)
            {
                curr_item = items.Find(scroll.centerOnChild.centeredObject.transform);
                if (curr_item != null)
                    Index = IndexOfNode(curr_item);
            }
        };
        scroll.onPress += onPressHandler;

        IsInitialized = true;
    }

    /// <summary>
    /// Page -1 selects the first node, and so does a page past the end, with Index 0. Example with
    /// three items: page 2 gives the third node and Index 2, while page 5 gives the first node and
    /// Index 0. An empty list leaves curr_item null and centers nothing.
    /// </summary>
    public void SetToDefault(int page = -1)
    {
        Index = 0;
        if (page == -1)
            curr_item = items.First;
        else
        {
            var index = 0;
            curr_item = items.First;
            for (var node = items.First; node != null; node = node.Next)
            {
                if (index == page)
                {
                    curr_item = node;
                    Index = index;
                    break;
                }

                index++;
            }
        }

        if (scroll.centerOnChild != null && curr_item != null)
            scroll.centerOnChild.CenterOn(curr_item.Value);
    }
    
    /// <summary>
    /// Rebuilds the list from the grid's children in sibling order and activates each one.
    /// curr_item still refers to a node of the previous list until SetToDefault or a center event
    /// replaces it.
    /// </summary>
    public virtual void UpdatePages()
    {
        items = new LinkedList<Transform>();
        foreach (Transform child in grid.transform)
        {
            items.AddLast(child);
            child.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same as UpdatePages, but each child's active state is left unchanged.
    /// </summary>
    public virtual void UpdatePagesForRecipe()
    {
        items = new LinkedList<Transform>();
        foreach (Transform child in grid.transform)
        {
            items.AddLast(child);
        }
    }

    protected virtual void ScrollInput()
    {
        // Only horizontal movement counts. Example: a press at x 300 and a release at 250 give
        // -50, which passes the threshold, so the step is Next. A release at 270 gives -30 and
        // does nothing.
        var distance = Input.mousePosition.x - tempPos.x;
        if (Mathf.Abs(distance) < 40f)
            return;

        var direction = distance < 0 ? ScrollDirection.Next : ScrollDirection.Previous;

        TryScrollPage(direction);
    }

    public void ScrollManual(ScrollDirection direction)
    {
        TryScrollPage(direction);
    }

    /// <summary>
    /// A null curr_item, or a step past either end of the list, changes nothing.
    /// </summary>
    protected virtual void TryScrollPage(ScrollDirection direction)
    {
        if (curr_item != null)
        {
            if (direction.Equals(ScrollDirection.Next) && curr_item.Next != null)
            {
                curr_item = curr_item.Next;
                Index++;
                OnScrollAction?.Invoke(direction);
            }
            else if (direction.Equals(ScrollDirection.Previous) && curr_item.Previous != null)
            {
                curr_item = curr_item.Previous;
                Index--;
                OnScrollAction?.Invoke(direction);
            }
        }
    }

    /// <summary>
    /// A press starts timing. A release under half a second counts as a swipe and snaps to the
    /// chosen node. A longer hold recenters on the nearest child instead.
    /// </summary>
    protected virtual void onPressHandler(bool pressed)
    {
        if (pressed)
        {
            time = 0;
            tempPos = Input.mousePosition;
            // Started by name so that StopCoroutine with the same string can stop it.
            StartCoroutine("sampletime");
        }
        else
        {
            StopCoroutine("sampletime");
            // The coroutine adds one frame of time as soon as it starts. time therefore stays 0
            // only before any press, or when Time.deltaTime is 0, as with a time scale of 0. Such
            // releases are ignored.
            if (time == 0f)
                return;
            if (time < .5f)
            {
                ScrollInput();
                if (curr_item != null)
                    scroll.centerOnChild.CenterOn(curr_item.Value);
            }
            else
            {
                scroll.centerOnChild.Recenter();
            }
        }
    }

    /// <summary>
    /// Runs until stopped, adding scaled frame time once per frame.
    /// </summary>
    IEnumerator sampletime()
    {
        while (true)
        {
            time += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Returns the zero-based position of the node; a node that is not in the list yields
    /// items.Count.
    /// </summary>
    private int IndexOfNode(LinkedListNode<Transform> target)
    {
        var index = 0;
        for (var node = items.First; node != null && node != target; node = node.Next)
            index++;
        return index;
    }
}
