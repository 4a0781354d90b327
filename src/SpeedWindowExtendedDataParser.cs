/*
 * Converts a Unit into a SpeedWindowExtendedVO. ParseToWindowData first fills the fields shared by
 * every type, then branches on unit.type to fill in the drop material, finish time, counter text,
 * speed-up action and price from the data model for that type. Unknown types return null. The
 * unit, callback and sprite manager are stored in fields that the branch helpers read, so each
 * call overwrites the state of the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpeedWindowExtendedDataParser
{
   #region Constructor
   private SpeedWindowExtendedDataParser()
   {
   }
   #endregion

   #region Class methods
   private static SpeedWindowExtendedDataParser _instance;

   /// <summary>
   /// The instance is created lazily on first access, and the private constructor makes every
   /// caller share it.
   /// </summary>
   public static SpeedWindowExtendedDataParser Instance
   {
      get
      {
         if (_instance == null)
         {
            _instance = new SpeedWindowExtendedDataParser();
         }
         return _instance;
      }
   }
   #endregion

   #region Fields
   /// <summary>
   /// These are set at the start of each ParseToWindowData call and read by the Parse helpers
   /// below.
   /// </summary>
   private SpriteManager _spriteManager;
   private Unit _unit;
   private int _startTime;
   private int _finishTime;
   private Action _onSpeedUp;
   #endregion


   #region Public methods
   public SpeedWindowExtendedVO ParseToWindowData(Unit unit, int startTime, int finishTime, Action onSpeedUp)
   {
      _unit = unit;
      _onSpeedUp = onSpeedUp;

      _spriteManager = SpriteManager.instance;
      var unitSprite = _spriteManager.GetSprite(unit.sid);

      var vo = new SpeedWindowExtendedVO
      {
         UnitSid = unit.sid,
         UnitIco = unitSprite,
         UnitType = unit.type,
         UnitName = Lang.GetTitle(unit.sid),
         StartTime = startTime
      };

      switch (unit.type)
      {
         case "tree":
            ParseFoodPlant(vo);
            break;

         case "tribute":
            ParseTribute(vo);
            break;
         case "golden":
            ParseGolden(vo);
            break;
         case "walkgolden":
            ParseWalkGolden(vo);
            break;
         default:
            // Any type besides the four cases yields null, which the caller has to handle.
            vo = null;
            break;
      }

      return vo;
   }
   #endregion


   #region Private methods
   /// <summary>
   /// For trees the OnSpeedUp delegate calls the plant's own speed-up and FinishWork instead of the
   /// onSpeedUp that was passed in, and capacity is shown as the left-actions count.
   /// </summary>
   private void ParseFoodPlant(SpeedWindowExtendedVO vo)
   {
      var foodPlant = (FoodPlant)_unit;

      vo.DropMaterialSid = foodPlant.GetOutSid();
      vo.DropMaterialIco = _spriteManager.GetSprite(vo.DropMaterialSid);
      vo.FinishTime = _unit.crafted;
      vo.NeedText = true;
      vo.LeftActionsCount = foodPlant.capacity;
      vo.OnSpeedUp = () => 
      {
         foodPlant.ConfirmedSpeedUpByPercent(_unit.crafted);
         foodPlant.FinishWork();
      };
      vo.SpeedUpPrice = foodPlant.UnitInfo.SpeedUp;
   }
   private void ParseTribute(SpeedWindowExtendedVO vo)
   {
      GameDataModel.TributeData tributeSO = GameData.GetModel<GameDataModel.TributeDataModel>().GetTribute(_unit.sid);

      Dictionary<int, int> resourcesLib = new Dictionary<int, int>();
      // Generate fills resourcesLib from the treasure, and the key of the first entry becomes the
      // drop icon; First() throws if the treasure yields nothing.
      TreasuresManager.instance.Generate(tributeSO.Treasure, false, ref resourcesLib, TreasuresManager.TreasureType.SIMPLE);
      vo.DropMaterialSid = resourcesLib.First().Key;
      vo.DropMaterialIco = _spriteManager.GetSprite(vo.DropMaterialSid);

      vo.FinishTime = _unit.crafted;
      vo.NeedText = false;
      vo.OnSpeedUp = _onSpeedUp;
      vo.SpeedUpPrice = tributeSO.SpeedUpPrice;
   }
   private void ParseGolden(SpeedWindowExtendedVO vo)
   {
      GameDataModel.GoldenData goldenSO = GameData.GetModel<GameDataModel.GoldenDataModel>().GetGolden(_unit.sid);

      Dictionary<int, int> resourcesLib = new Dictionary<int, int>();
      TreasuresManager.instance.Generate(goldenSO.Treasure, false, ref resourcesLib, TreasuresManager.TreasureType.SIMPLE);
      vo.DropMaterialSid = resourcesLib.First().Key;
      vo.DropMaterialIco = _spriteManager.GetSprite(vo.DropMaterialSid);

      vo.FinishTime = _unit.crafted;
      // The counter text is hidden when the configured Capacity is 0. The left count is configured
      // minus unit capacity, e.g. 5 - 2 = 3.
      vo.NeedText = (goldenSO.Capacity == 0) ? false : true;
      vo.LeftActionsCount = goldenSO.Capacity - _unit.capacity;
      vo.OnSpeedUp = _onSpeedUp;
      vo.SpeedUpPrice = goldenSO.SpeedUp;
   }
   /// <summary>
   /// This mirrors ParseGolden, using the walk-golden model.
   /// </summary>
   private void ParseWalkGolden(SpeedWindowExtendedVO vo)
   {
      GameDataModel.WalkGoldenData walkGoldenSO = GameData.GetModel<GameDataModel.WalkGoldenDataModel>().GetWalkGolden(_unit.sid);

      Dictionary<int, int> resourcesLib = new Dictionary<int, int>();
      TreasuresManager.instance.Generate(walkGoldenSO.Treasure, false, ref resourcesLib, TreasuresManager.TreasureType.SIMPLE);
      vo.DropMaterialSid = resourcesLib.First().Key;
      vo.DropMaterialIco = _spriteManager.GetSprite(vo.DropMaterialSid);

      vo.FinishTime = _unit.crafted;
      vo.NeedText = (walkGoldenSO.Capacity == 0) ? false : true;
      vo.LeftActionsCount = walkGoldenSO.Capacity - _unit.capacity;
      vo.OnSpeedUp = _onSpeedUp;
      vo.SpeedUpPrice = walkGoldenSO.SpeedUp;
   }
   #endregion
}
