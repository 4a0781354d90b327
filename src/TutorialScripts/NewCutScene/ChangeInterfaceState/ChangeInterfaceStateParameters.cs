using System;
using UnityEngine;



namespace TutorialScripts.NewCutScene.ChangeInterfaceState
{
    /// <summary>
    /// Target interface state and the lock mode used while switching.
    /// </summary>
    [Serializable]
    public class ChangeInterfaceStateParameters : BaseParameters
    {
        public InterfaceState State;
        /// <summary>
        /// Either lock on applying the interface, or restore the lock that was there before.
        /// </summary>
        public LockSwitchingMode LockMode;
        //Блокировка при применении интерфейса, либо вернуть блокировку была до этого

    }
}
