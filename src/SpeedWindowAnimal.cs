/*
 * Shows a popup for the animal that RaycastThrow last picked. It displays the animal's name and
 * icon, its remaining life and reward time, a progress bar and a speed-up price. OpenWindow reads
 * the two counters and a callback from the parameters. Initialization then loads data by the
 * animal's sid and subscribes OnTimerTick to Timer.OnTick, and each tick redraws the labels and
 * advances both counters until a stop condition closes the window. SpeedUp charges material 3,
 * runs the callback and plays a short fill animation that unsubscribes the timer and then closes
 * the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpeedWindowAnimal : Window
{
   #region Form Fields
   [SerializeField]
   private UILabel animalName;
   [SerializeField]
   private UI2DSprite animalIco;
   [SerializeField]
   private UILabel animalLifetime;
   [SerializeField]
   private UILabel rewardTimeLabel;
   [SerializeField]
   private UILabel rewardTime;
   [SerializeField]
   private UISprite progressBar;
   [SerializeField]
   private UILabel speedUpLabel;
   [SerializeField]
   private UILabel speedUpPrice;
   [SerializeField]
   private GameObject speedUpBtn;
   #endregion

   #region Runtime fields
   private GameDataModel.AnimalData _currentAnimalData;
   private DreamsAnimal _currentAnimal;
   private GameDataModel.StorageData _currentStorageData;
   /// <summary>
   /// Both counters go up by one per timer tick, and the labels show crafted and upgrade minus
   /// these values.
   /// </summary>
   private int _animalProductTime;
   private int _animalLifeTime;
   private Stock _stock;
   private System.Action _onSpeedUp;
   #endregion

   #region Initialization and open and close
   public override void OpenWindow(int id, Hashtable contentParams = null)
   {
      base.OpenWindow(id);
      // contentParams must hold boxed ints under productTime and lifeTime and an Action under
      // onSpeedUp; a null table, a missing key or a wrong type throws here, before any label is
      // set.
      int prodTime = (int)contentParams["productTime"];
      int lifeTime = (int)contentParams["lifeTime"];
      System.Action onSpeedUp = (System.Action)contentParams["onSpeedUp"];
      Initialization(prodTime, lifeTime, onSpeedUp);

      NGUITools.SetActive(rewardTime.gameObject, true);
      NGUITools.SetActive(speedUpBtn, true);

      iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
   }

   private void Initialization(int productTime, int lifeTime, System.Action onSpeedUp)
   {
      _stock = Stock.instance;
      _animalLifeTime = lifeTime;
      _animalProductTime = productTime;
      _onSpeedUp = onSpeedUp;

      // Everything below depends on pickedUnit still carrying a DreamsAnimal, whose sid keys both
      // data lookups.
      _currentAnimal = RaycastThrow.Instance.pickedUnit.GetComponent<DreamsAnimal>();
   
      _currentAnimalData = GameData.GetModel<GameDataModel.AnimalDataModel>().GetAnimal(_currentAnimal.sid);
      _currentStorageData = GameData.GetModel<GameDataModel.StorageDataModel>().GetData(_currentAnimal.sid);
     
      SetVieStateValues();

      // The timer is subscribed only after the labels are filled, and UnsubscribeTimer removes it
      // on both close paths.
      Timer.OnTick += OnTimerTick;
   }

   private void SetVieStateValues()
   {
      animalName.text = Lang.localeDictionary[_currentStorageData.Title];
      rewardTimeLabel.text      = Lang.localeDictionary["flash:1512729237312"];
      speedUpLabel.text       = Lang.localeDictionary["flash:1509700719304"];
      speedUpPrice.text       = _currentAnimalData.SpeedUp.ToString();

      animalIco.sprite2D      = SpriteManager.instance.GetSprite(_currentAnimalData.ID);

      SetUpdatableValues();
   }

   private void OnTimerTick()
   {
      // The window closes when a counter hits the configured Finish or Duration, life is used up,
      // or no product time remains. Otherwise the values are drawn before the counters move, so
      // each redraw shows the state from before that tick's increment.
      if (_animalLifeTime == _currentAnimalData.Finish ||
         _animalProductTime == _currentAnimalData.Duration ||
         _animalLifeTime <= 0 ||
         _currentAnimal.upgrade - _animalProductTime <= 0)
         CloseWindow();
      else
      {
         SetUpdatableValues();
         _animalLifeTime++;
         _animalProductTime++;
      }
   }

   private void SetUpdatableValues()
   {
      animalLifetime.text     = TimeConverter.timeToString(_currentAnimal.crafted - _animalLifeTime);
      rewardTime.text       = TimeConverter.timeToString(_currentAnimal.upgrade - _animalProductTime);
      // Example: with upgrade 130, productTime 100 and Duration 60, there are 30 seconds left, so
      // the fill is 1 - 30/60 = 0.5.
      progressBar.fillAmount  = 1 - (float)(_currentAnimal.upgrade - _animalProductTime) / (float)_currentAnimalData.Duration;
   }

   public override void CloseWindow(bool CascadeClose = false)
   {
      UnsubscribeTimer();
      base.CloseWindow(CascadeClose);

      // The ScaleFrom animation starts the window from scale zero, so a close during that
      // animation would otherwise leave the object shrunken.
      if (transform.localScale.x < 1)
         transform.localScale = new Vector3(1, 1, 1);
   }

   private void UnsubscribeTimer()
   {
      // The guard removes the handler only while it is registered, so closing after the speed-up
      // coroutine has already unsubscribed does no harm.
      if (Timer.IsEventHandlerRegistered(OnTimerTick))
         Timer.OnTick -= OnTimerTick;
   }
   #endregion

   public void SpeedUp()
   {
      // Affordability is checked against SpeedUp, the same amount taken below.
      if (_stock.GetMaterialCount(3) >= _currentAnimalData.SpeedUp)
      {
         _onSpeedUp();
         StatData data = new StatData
         {
            StatType = StatisticType.objects,
            Controller = _currentStorageData.Type,
            Action = "speedUp",
            Sid = _currentAnimalData.ID.ToString()
         };
         _stock.Take(3, _currentAnimalData.SpeedUp, data);
         // StartCoroutine runs the coroutine up to its first yield right away, so the fill
         // computation reads upgrade before the next line zeroes it.
         StartCoroutine(SpeedUpEffectCoro());
         _currentAnimal.upgrade = 0;
      }
      else
         WindowManager.instance.helper.OpenPurchaseWindow(3);
   }

   private IEnumerator SpeedUpEffectCoro()
   {
      UnsubscribeTimer();

      NGUITools.SetActive(rewardTime.gameObject, false);
      NGUITools.SetActive(speedUpBtn, false);

      // This is the share of Duration already done, divided by 10. Example: Duration 60 with 30
      // seconds left gives 0.5 / 10 = 0.05, so the wait is 0.4 - 0.02 = 0.38 s.
      float currentFilledAmount = ((float)_currentAnimalData.Duration - (float)(_currentAnimal.upgrade - _animalProductTime)) / _currentAnimalData.Duration / 10f;
      float maxTimeToWait = 0.4f;
      float timeToWait = maxTimeToWait - maxTimeToWait * currentFilledAmount;
      while (timeToWait >= 0)
      {
         timeToWait -= Time.deltaTime;
         // Each frame takes deltaTime off the wait, so the bar rises from about 1 - wait/0.4
         // toward full before CloseWindow runs.
         progressBar.fillAmount = 1 - timeToWait / (maxTimeToWait);
         yield return null;
      }

      CloseWindow();
   }
}
