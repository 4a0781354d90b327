/*
 * Plain carrier filled by SpeedWindowExtendedDataParser and read by the extended controller and
 * view: unit display data, drop material, time range, counter flag, and speed-up action and price.
 */
using System;
using UnityEngine;

public class SpeedWindowExtendedVO
{
   #region Data properties
   public int UnitSid { get; set; }
   public Sprite UnitIco { get; set; }
   public string UnitName { get; set; }
   public string UnitType { get; set; }

   public int DropMaterialSid { get; set; }
   public Sprite DropMaterialIco { get; set; }

   public int StartTime { get; set; }
   public int FinishTime { get; set; }

   public bool NeedText { get; set; }
   public int LeftActionsCount { get; set; }

   public Action OnSpeedUp { get; set; }
   public int SpeedUpPrice { get; set; }
   #endregion
}
