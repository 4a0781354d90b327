/*
 * Clicking, or the help action, queues the ship window, except in a friend's world where the click
 * does nothing.
 */
using UnityEngine;

public class Tent : Unit
{
    public override bool OnHelp(object param)
    {
        base.OnHelp(param);
        Clicked();
        return true;
    }

    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld)
            return;
        WindowManager.instance.AddWindowToQueue(WindowUtility.shipWindow, WindowPriority.Normal, null);
    }
}
