/*
 * Adds a fixed number of child blocks to a container and turns UIWrapContent's item callback into
 * a BlockInitialized event that carries the block object and its real index, so subscribers can
 * fill each block as wrapping reuses it.
 */
using System;
using UnityEngine;

public class WrapScroll : MonoBehaviour
{
    public event EventHandler<BlockInitEventArgs> BlockInitialized;

    public UIWrapContent scrollWrap;
    
    public int BlocksCount { get; private set; }
    
    public void Initialize(GameObject container, GameObject itemPref, byte blockCount)
    {
        // The byte parameter caps the count at 255.
        BlocksCount = blockCount;
        for (int i = 0; i < BlocksCount; i++)
        {
            NGUITools.AddChild(container, itemPref);
        }

        // The wrap index is dropped, and only the real index reaches subscribers.
        scrollWrap.onInitializeItem = (obj, wrapIndex, realIndex) => InitializeBlock(obj, realIndex);
    }

    private void InitializeBlock(GameObject obj, int index)
    {
        // With no subscribers, nothing happens.
        BlockInitialized?.Invoke(this, new BlockInitEventArgs() {Item = obj, BlockIndex = index});
    }
}

public class BlockInitEventArgs : EventArgs
{
    public GameObject Item { get; set; }
    public int BlockIndex { get; set; }
}
