/*
 * Replaces a changer unit on start when its data asks for it: a unit of the new sid is created at
 * the same grid position, the old unit is removed from the world, and this component is destroyed.
 * A zero new sid is only logged. Clicking opens a simple update window for this sid.
 */
using UnityEngine;

public class Changer : Unit
{
    public override void Start()
    {
        base.Start();
        GameDataModel.ChangerData currentChangerData =
            GameData.GetModel<ChangerDataModel>().GetChanger(sid);
        
        if (currentChangerData.needChange)
        {
            ChangeOnNew(currentChangerData.newSID);
        }
        
    }

    private void ChangeOnNew(int newSID)
    {
        if (newSID.Equals(0))
        {
            CustomLogger.DebugLogger.Log(this, "Input SID is zero! Changer can change on default SID!");
            return;
        }
        
        UnitsCreator.CreateUnit(newSID, replace.positionInGrid);
        
        WorldManager.instance.DestroyUnit(replace);
        
        DestroyImmediate(this);
    }

    public override void OpenWindow()
    {
        WindowManager.instance.helper.OpenSimpleWindow(sid, 
            WindowPriority.Normal,
            null,
            SimpleWindowType.Update);
    }
}
