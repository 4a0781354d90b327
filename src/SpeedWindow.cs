/*
 * Speed-up window for the picked unit's timed work. It shows a progress bar and remaining time
 * that count down every second, and closes when the time runs out, on a click, or on a drag past a
 * screen-relative threshold. Paying the price in material 3 finishes the work at once; with too
 * little stock the purchase window opens instead. Server time syncs recompute the remaining time
 * while the window is open.
 */
using UnityEngine;
using System.Collections;
using UnityAds;
using System;

public class SpeedWindow : Window
{

		private Unit pickedUnit;
		private int pickedUnitSid;
		public UILabel speedUnitName;
		public UILabel leftTimeLabel;
		public UILabel speedPrice;
		public UILabel speedLabel;
		public UILabel adSpeedLabel;

		public UILabel descriptionLabel;

		private int startTime;
		private int finishTime;
		private int leftTime;
		private const int BoostTimePercent = 30;
		private int speedPriceCount;
		public UI2DSprite objectSprite;
		public UISprite progressBar;
		private float allTime;


		/// <summary>
		/// Drag threshold as fractions of screen width and height, converted to pixels in Start.
		/// </summary>
		public Vector2 delta;

        [SerializeField]
        private UILabel leftTimeDescriptionLabel;


		void Initialization (int startTime, int finishTime, string description)
		{
			pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
			this.startTime = startTime;
			this.finishTime = finishTime;
			pickedUnitSid = pickedUnit.sid;
			// The price is 1 when the whole work span is at most 3600, else 2; for example, start
			// 1000 and finish 5000 span 4000 and cost 2.
			speedPriceCount = finishTime - startTime <= 3600 ? 1 : 2;

			int sid = pickedUnitSid;
			objectSprite.sprite2D = SpriteManager.instance.GetSprite (sid);
			SpriteManager.MakeSpritePerfect (objectSprite, 72, 72);
			objectSprite.GetComponent<ClickTipOnCollider>().Initialization(gameObject,sid,true);


			allTime = finishTime - startTime;
			var now = UnixTime.instance.GetNowTime();
			leftTime = finishTime - now;
			// allTime is a float, so the division is not truncated: 300 left of 1200 gives a fill
			// of 0.75.
			progressBar.fillAmount = 1 - leftTime/allTime;
			
			descriptionLabel.text = description;

			StartCoroutine("Tick");

			SetLocales();
		}

		void SetLocales()
		{
			speedLabel.text = Lang.localeDictionary["flash:1382952380104"];
			adSpeedLabel.text =  Lang.localeDictionary["flash:1382952380104"];
            leftTimeDescriptionLabel.text = Lang.localeDictionary["flash:1480445283203"];

			speedPrice.text = speedPriceCount.ToString ();
			speedUnitName.text = Lang.GetTitle (pickedUnitSid);
			leftTimeLabel.text = TimeConverter.timeToString (leftTime);
		}	


		IEnumerator Tick ()
		{
			// A leftTime below 1 becomes 1, so the loop runs once and the window closes after
			// about one second.
			if (leftTime<1) leftTime = 1;
			while (leftTime > 0) 
			{
				yield return new WaitForSeconds (1f);
				leftTime--;
				// Clamped at 0, which ends the loop, after which the window closes itself.
				if (leftTime<0) leftTime = 0;
				progressBar.fillAmount = 1 - leftTime/allTime;
				leftTimeLabel.text = TimeConverter.timeToString (leftTime);
			}
			CloseWindow ();
		}

		void Start ()
		{
				delta.x *= Screen.width;
				delta.y *= Screen.height;
		}

		void OnDrag (Vector2 delta)
		{
				// Closes when the total drag on either axis reaches the threshold; for example, a
				// threshold of x 100 and a drag of x -120 give 20, which closes.
				Vector2 e = new Vector2(Math.Abs(UICamera.currentTouch.totalDelta.x) - this.delta.x, Math.Abs(UICamera.currentTouch.totalDelta.y) - this.delta.y);
				if (e.x >= 0 || e.y >= 0)
						CloseWindow();
		}

		void OnClick ()
		{
				CloseWindow ();
		}

		/// <summary>
		/// Click on speedUp by Add button
		/// </summary>
		/// 
		public void ClickOnWatchAddButton ()
		{
			SoundManager.Instance.PlaySingle("Click");
			AdvertisingManager.Instance.ShowAds("rewardedVideo", SpeedUpByPercent);
		}

		void SpeedUpByPercent (bool success)
		{
            if (!success)
                return;
            Debug.LogError("Picked unit is not a zoner");
        }
	

    #region Override Methods

	public override void Click ()
	{
		SoundManager.Instance.PlaySingle("Click");
		SpeedUp ();
	}

	private void SpeedUp ()
	{
			// With too little of material 3, this window closes and the purchase window opens;
			// prices above 1000 ask for confirmation before paying.
			if (Stock.instance.GetMaterialCount(3) < speedPriceCount){
					CloseWindow();	
					WindowManager.instance.helper.OpenPurchaseWindow(3);
					} else {
						if (speedPriceCount > 1000) WindowManager.instance.helper.OpenConfirmWindow(3, speedPriceCount, ConfirmedSpeedUp); 
						else ConfirmedSpeedUp ();
				}
	}

	public void ConfirmedSpeedUp ()
	{
		// Takes the price from stock with a statistics record, shows a negative price hint,
		// finishes the work, then closes after half a second through DelayedClose.
		StatData statitstic = new StatData { StatType = StatisticType.objects,Controller = pickedUnit.type, Action = "speedUp", Sid = pickedUnit.sid.ToString() };
		PurchaseTip.InitHint (speedPrice.transform.parent, speedPriceCount * -1, false);
		Stock.instance.Take (3, speedPriceCount, statitstic);
		pickedUnit.FinishWork ();
		StartCoroutine (DelayedClose ());
	}

	public void ConfirmedSpeedUpByAds ()
	{
		PurchaseTip.InitHint (speedPrice.transform.parent, speedPriceCount * -1, false);
		pickedUnit.FinishWork ();
		StartCoroutine (DelayedClose ());
	}

	IEnumerator DelayedClose ()
	{
		yield return new WaitForSeconds (0.5f);
		speedPrice.transform.parent.GetComponent<BoxCollider> ().enabled = true;
		CloseWindow ();
	}

	/// <summary>
	/// Recomputes from the current time; leftTime is kept at least 1 here, so the Tick loop still
	/// does the final close.
	/// </summary>
	public override void RefreshTime ()
	{
		allTime = finishTime - startTime;

		leftTime = finishTime - UnixTime.instance.GetNowTime ();
		if (leftTime <= 0)
			leftTime = 1;
		leftTimeLabel.text = TimeConverter.timeToString (leftTime);
		progressBar.fillAmount = 1 - leftTime / allTime;
	}


	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
		Initialization (
			(int)contentParams ["startTime"],
			(int)contentParams ["finishTime"],
			(string)contentParams ["unitDescription"]);
		iTween.ScaleFrom (gameObject, iTween.Hash ("scale", Vector3.zero, "time", .5f));
		// Unsubscribed in CloseWindow.
		UnixTime.OnServerTimeSync += RefreshTime;
	}
	public override void CloseWindow(bool CascadeClose = false)
	{
        base.CloseWindow(CascadeClose);
        // Restores full scale if the opening ScaleFrom tween was cut short by the close.
        if (transform.localScale.x<1) transform.localScale = new Vector3(1, 1, 1);
        UnixTime.OnServerTimeSync -= RefreshTime;
	}
    #endregion
}
