/*
 * Runs the extended speed-up window. OpenWindow reads the start time, finish time and callback,
 * and SpeedWindowExtendedDataParser turns the picked Unit into a SpeedWindowExtendedVO that the
 * view displays. A counter set from server time, reset on each server sync and advanced once per
 * Timer tick, drives the view's progress bar until just before the finish time. SpeedUp charges
 * material 3 and lets the view animate; the view's SpeedUpFinished event then closes the window
 * through the subscription made in OnEnable.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpeedWindowExtendedController : Window
{
   #region Runtime fields
   [SerializeField]
   private GameObject mainWindowObject;
   [SerializeField]
   private SpeedWindowExtendedView view;
   
   private SpeedWindowExtendedVO _data;
   private SpeedWindowExtendedDataParser _parser;
   private Stock _stock;
   private int _currentTime;
   #endregion

   #region Subscribe and unsubscribe
   private void OnEnable()
   {
      // SpeedUpFinished passes false, which arrives here as CascadeClose.
      view.SpeedUpFinished += CloseWindow;
   }

   private void OnDisable()
   {
      view.SpeedUpFinished -= CloseWindow;
   }
   #endregion

   #region Initialization and closing
   public override void OpenWindow(int id, Hashtable contentParams = null)
   {
      base.OpenWindow(id);

      int startTime = (int)contentParams["startTime"]; 
      int finishTime = (int)contentParams["finishTime"];
      System.Action onSpeedUp = (System.Action)contentParams["onSpeedUp"];
      Initialization(startTime, finishTime, onSpeedUp);
      ScaleAnimation(mainWindowObject);
   }

   private void Initialization(int startTime, int finishTime, System.Action onSpeedUp)
   {
      _stock = Stock.instance;
      _parser = SpeedWindowExtendedDataParser.Instance;

      var currentUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
      // The parser returns null for unit types it does not handle, and view.Initialize throws on
      // null.
      _data = _parser.ParseToWindowData(currentUnit, startTime, finishTime, onSpeedUp);

      UnixTime.OnServerTimeSync += RefreshTime;
      Timer.OnTick += Tick;

      // _currentTime is set from server time before the view is given its first bar value.
      RefreshTime();
      view.Initialize(_data);
      view.ProgressBar = _currentTime;
   }

   private void Tick()
   {
      // The window closes one step before FinishTime. Example: with FinishTime 1000 and current
      // 998, the tick draws 998 and advances to 999, and the next tick closes.
      if (_currentTime < _data.FinishTime - 1)
      {
         view.ProgressBar = _currentTime;
         ++_currentTime;
      }
      else
         CloseWindow();
   }

   private void RefreshTime()
   {
      _currentTime = UnixTime.instance.GetNowTime();
   }

   public void SpeedUp()
   {
      if (_stock.GetMaterialCount(3) >= _data.SpeedUpPrice)
      {
         _data.OnSpeedUp.Invoke();
         StatData data = new StatData
         {
            StatType = StatisticType.objects,
            Controller = _data.UnitType,
            Action = "speedUp",
            Sid = _data.UnitSid.ToString()
         };
         _stock.Take(3, _data.SpeedUpPrice, data);
         view.SpeedUp();
      }
      else
         WindowManager.instance.helper.OpenPurchaseWindow(3);
   }

   public override void CloseWindow(bool CascadeClose = false)
   {
      // Both subscriptions made in Initialization are removed before the base close.
      if (Timer.IsEventHandlerRegistered(Tick))
         Timer.OnTick -= Tick;
      UnixTime.OnServerTimeSync -= RefreshTime;
      base.CloseWindow(CascadeClose);

      if (transform.localScale.x < 1)
         transform.localScale = new Vector3(1, 1, 1);
   }
   #endregion

   #region Input
   private void OnClick()
   {
      CloseWindow();
   }
   #endregion
}
