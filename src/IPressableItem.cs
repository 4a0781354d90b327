/*
 * An item that exposes a press event and a readable and writable active flag.
 */
using System;

public interface IPressableItem
{
    event EventHandler OnPressEvent;
    bool IsActive { get; set; }
}
