/*
 * Opening this unit shows a simple window of type Update for its sid.
 */
using UnityEngine;
using GameDataModel;

public class UnavailableUnit : Unit
{
    public override void OpenWindow()
    {
        WindowManager.instance.helper.OpenSimpleWindow((sid), WindowPriority.Normal, null, SimpleWindowType.Update);
    }
}
