/*
 * Highlights an item by sid in the pool's current container, but only when that container supports
 * highlighting and holds the item.
 */
using System;

public class UIContainersPoolHighlightable : UIContainersPool
{
    public void HighlightItem(int sid)
    {
        var container = _currentContainer as UIContainerHighlightable;
        if (container == null)
        {
            // A current container of a type that cannot highlight is treated as a setup error.
            throw new InvalidCastException(
                $"Cannot downcast container from {_currentContainer.GetType()} to {nameof(UIContainerHighlightable)}");
        }

        if (container.ContainsItem(sid))
        {
            container.HightlightItem(sid);
        }
    }
}
