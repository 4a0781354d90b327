/*
 * NGUI view for the extended speed-up window. Initialize copies the VO into the labels and icons,
 * toggles the left-actions row with NeedText, and picks one of two layouts set in the inspector.
 * The controller then pushes the current time through the ProgressBar setter on each tick. SpeedUp
 * plays a short fill animation and raises SpeedUpFinished when it ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpeedWindowExtendedView : MonoBehaviour
{
   #region Serialize fields
   [SerializeField]
   private UILabel unitName;
   [SerializeField]
   private UI2DSprite unitIco;
   [SerializeField]
   private UI2DSprite dropIco;
   [SerializeField]
   private UISprite progressBar;
   [SerializeField]
   private UILabel leftTime;
   [SerializeField]
   private UILabel leftLabel;
   [SerializeField]
   private UILabel leftActionsCount;
   [SerializeField]
   private UILabel speedUpLabel;
   [SerializeField]
   private UILabel speedUpPrice;
   [SerializeField]
   private GameObject speedUpBtn;

   /// <summary>
   /// The default values are used when the left-actions row is shown, and the cutted values when it
   /// is hidden.
   /// </summary>
   [Header("Background resize")]
   [SerializeField]
   private UISprite background;
   [SerializeField]
   private float defaultBackgroundY;
   [SerializeField]
   private int defaultBackgroundHeight;
   [SerializeField]
   private float defaultSpeedUpBtnY;

   [SerializeField]
   private float cuttedBackgroundY;
   [SerializeField]
   private int cuttedBackgroundHeight;
   [SerializeField]
   private float cuttedSpeedUpBtnY;
   #endregion

   #region Runtime fields
   /// <summary>
   /// This event is raised with false when the speed-up animation ends.
   /// </summary>
   public event Action<bool> SpeedUpFinished;

   private SpeedWindowExtendedVO _data;

   private int _finishTime;
   private int _startTime;
   private int _currentTime;
   #endregion

   /// <summary>
   /// Example: with start 100 and finish 160, a value of 130 gives a fill of 30/60 = 0.5, and the
   /// label formats 30 seconds left.
   /// </summary>
   public int ProgressBar
   {
      set
      {
         _currentTime = value;
         progressBar.fillAmount = (float)(_currentTime - _startTime) / (float)(_finishTime - _startTime);
         leftTime.text = TimeConverter.timeToString(_finishTime - _currentTime);
      }
   }

   public void Initialize(SpeedWindowExtendedVO data)
   {
      // The check fails early, before any field or label changes.
      if (data == null)
      {
         throw new ArgumentNullException("data is null");
      }

      _data = data;

      // SpeedUpCoro hides the button and the time label, so Initialize turns them back on each
      // time.
      NGUITools.SetActive(speedUpBtn, true);
      NGUITools.SetActive(leftTime.gameObject, true);

      _finishTime = data.FinishTime;
      _startTime = data.StartTime;

      unitName.text = data.UnitName;
      unitIco.sprite2D = data.UnitIco;
      dropIco.sprite2D = data.DropMaterialIco;

      leftLabel.text = Lang.localeDictionary["flash:1403797940774"];
      leftActionsCount.text = data.LeftActionsCount.ToString();
      NGUITools.SetActive(leftLabel.gameObject, data.NeedText);
      NGUITools.SetActive(leftActionsCount.gameObject, data.NeedText);

      speedUpLabel.text = Lang.localeDictionary["flash:1382952380104"];
      speedUpPrice.text = data.SpeedUpPrice.ToString();

      // Both icons get click tips keyed by their own sid.
      unitIco.gameObject.GetComponent<ClickTipOnCollider>().Initialization(gameObject, data.UnitSid);
      dropIco.gameObject.GetComponent<ClickTipOnCollider>().Initialization(gameObject, data.DropMaterialSid);

      if (data.NeedText)
      {
         ResizeBack(defaultBackgroundY, defaultBackgroundHeight, defaultSpeedUpBtnY);
      }
      else
      {
         ResizeBack(cuttedBackgroundY, cuttedBackgroundHeight, cuttedSpeedUpBtnY);
      }
   }

   private void ResizeBack(float backgroundY, int backgroundHeight, float speedUpBtnY)
   {
      // Only the y positions and the height change; the x positions are kept.
      background.transform.localPosition = new Vector2(background.transform.localPosition.x, backgroundY);
      background.height = backgroundHeight;
      speedUpBtn.transform.localPosition = new Vector2(speedUpBtn.transform.localPosition.x, speedUpBtnY);
   }

   public void SpeedUp()
   {
      StartCoroutine(SpeedUpCoro());
   }

   private IEnumerator SpeedUpCoro()
   {
      NGUITools.SetActive(speedUpBtn, false);
      NGUITools.SetActive(leftTime.gameObject, false);

      // The remaining share of _finishTime, divided by 10, shortens the 0.4 s wait. Each frame
      // then fills the bar toward 1 before the event fires.
      float currentFilledAmount = ((float)_finishTime - (float)_currentTime) / (float)_finishTime / 10;
      float maxTimeToWait = 0.4f;
      float timeToWait = maxTimeToWait - maxTimeToWait * currentFilledAmount;

      while (timeToWait >= 0)
      {
         timeToWait -= Time.deltaTime;
         progressBar.fillAmount = 1 - timeToWait / (maxTimeToWait);
         yield return null;
      }

      SpeedUpFinished?.Invoke(false);
   }
}
