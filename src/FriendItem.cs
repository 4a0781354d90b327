/*
 * One friend cell: it shows a name, an avatar, an energy amount and a reload countdown, and lets
 * the player take that energy or return it. TakeEnergy and ReturnEnergy raise events carrying this
 * item and the DTO's EnergyCount, and they swap which button is visible. The countdown hooks
 * Timer.OnTick and lowers RealoadTime on the DTO itself on every tick until it reaches zero, which
 * brings the take button back. The avatar loads in a coroutine, and CallFacebookFriend sends an
 * app invite or opens a notice window.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class FriendItem : MonoBehaviour
{
  public event Action<FriendItem, int> EnergyTaken;
  public event Action<FriendItem, int> EnergyReturnRequired;

  [SerializeField]
  private UILabel name;
  [SerializeField]
  private UITexture avatar;
  [SerializeField]
  private UIButton takeEnergyBtn;
  [SerializeField]
  private UILabel takeEnergyCount;
  [SerializeField]
  private UIButton returnEnergyBtn;
  [SerializeField]
  private UILabel returnEnergyLabel;
  [SerializeField]
  private UILabel timelabel;


  [SerializeField]
  private GameObject enableState;
  [SerializeField]
  private GameObject disableState;

  [HideInInspector]
  [SerializeField]
  private string facebookId;
  public string FacebookId
  {
    // Returns an empty string for a cell that never held data.
    get { return _data == null ? string.Empty : _data.FacebookId; }
  }

  private FriendDTO _data;

  private void OnEnable()
  {
    // Hooks the timer again on re-enable only while a countdown is left; removing the handler
    // first keeps it from being added twice.
    if (_data != null && _data.RealoadTime > 0)
    {
      Timer.OnTick -= TickReloadTime;
      Timer.OnTick += TickReloadTime;
    }
  }

  private void OnDisable()
  {
    SafeTimerUnsubscrube();
  }

  public void Initialize(FriendDTO data)
  {
    if (data == null)
      throw new ArgumentNullException("FriendItem! data is null");

    // A DTO without a Facebook id is shown as an empty slot, and _data keeps whatever it held
    // before.
    if (string.IsNullOrEmpty(data.FacebookId))
    {
      SetEmptyState();
      return;
    }

    _data = data;
    facebookId = _data.FacebookId;
    InitView();
  }

  public void SetEmptyState()
  {
    ChangeState(false);
  }

  public void EnableTakeBtn(bool isActive)
  {
    // Only enables or disables the button; whether it is shown is set separately by
    // ChangeBtnStatus.
    takeEnergyBtn.isEnabled = isActive;
  }

  /// <summary>
  /// Puts the buttons back to the state shown after initialization: the take button if the reload
  /// has finished, otherwise the timer label with both buttons hidden. The timer subscription is
  /// left as it is.
  /// </summary>
  public void ResetStatus()
  {
    if (_data == null)
    {
      SetEmptyState();
    }
    else
    {
      if (_data.RealoadTime == 0)
      {
        ChangeBtnStatus(true, false);
      }
      else
      {
        NGUITools.SetActive(timelabel.gameObject, true);
        ChangeBtnStatus(false, false);
      }
    }
  }

  private void InitView()
  {
    ChangeState(true);
    name.text = _data.Name;

    LoadAvatar();

    // Example: an EnergyCount of 3 is shown as "+3".
    takeEnergyCount.text = string.Format("+{0}", _data.EnergyCount);
    returnEnergyLabel.text = Lang.localeDictionary["flash:1515677536261"];
    timelabel.text = TimeConverter.timeToString(_data.RealoadTime);

    if (_data.RealoadTime == 0)
    {
      ChangeBtnStatus(true, false);
    }
    else
    {
      // Removing the handler before adding it prevents a double subscription when the same cell is
      // initialized again.
      Timer.OnTick -= TickReloadTime;
      Timer.OnTick += TickReloadTime;

      NGUITools.SetActive(timelabel.gameObject, true);
      ChangeBtnStatus(false, false);
    }
  }

  private void LoadAvatar()
  {
    // Stopping earlier loads keeps a slower download for a previous friend from overwriting this
    // avatar.
    StopAllCoroutines();
    StartCoroutine(LoadAvatarWWW());
  }

  private IEnumerator LoadAvatarWWW()
  {
    // An id of "1" uses the offline-friend texture at 107 by 98 and skips the download.
    if (_data.FacebookId == "1")
    {
      avatar.mainTexture = UniversalFriendManager.instance.offlineFriendSprite;
      avatar.SetDimensions(107, 98);
      yield break;
    }

    // The downloading placeholder stays until the request finishes.
    UniversalFriendManager.instance.SetPhoto(avatar, UniversalFriendManager.stateIcon.DOWNLOADING, UniversalFriendManager.additionalState.NONE);

    WWW www = new WWW(_data.AvatarLink);
    yield return www;

    // A failed download shows the default icon in place of the image.
    if (string.IsNullOrEmpty(www.error))
    {
      avatar.mainTexture = www.texture;
    }
    else
    {
      UniversalFriendManager.instance.SetPhoto(avatar, UniversalFriendManager.stateIcon.DEFAULTFBICON, UniversalFriendManager.additionalState.NONE);
    }
  }

  private void ChangeState(bool isEnable)
  {
    NGUITools.SetActive(enableState, isEnable);
    NGUITools.SetActive(disableState, !isEnable);
  }

  private void ChangeBtnStatus(bool takeActive, bool returnActive)
  {
    NGUITools.SetActive(takeEnergyBtn.gameObject, takeActive);
    NGUITools.SetActive(returnEnergyBtn.gameObject, returnActive);
  }

  private void TickReloadTime()
  {
    // Lowers the countdown by one per tick and writes the new value back into the shared DTO.
    // Example: from 3 the ticks show 2, 1 and 0, and at 0 the handler unhooks, the label hides and
    // the take button appears.
    _data.RealoadTime--;
    timelabel.text = TimeConverter.timeToString(_data.RealoadTime);
    if (_data.RealoadTime <= 0)
    {
      SafeTimerUnsubscrube();
      NGUITools.SetActive(timelabel.gameObject, false);
      ChangeBtnStatus(true, false);
    }
  }

  private void SafeTimerUnsubscrube()
  {
    if (Timer.IsEventHandlerRegistered(TickReloadTime))
    {
      Timer.OnTick -= TickReloadTime;
    }
  }

  //EVENTS
  public void TakeEnergy()
  {
    // Nothing happens when there is no listener. Otherwise the take button is swapped for the
    // return button after the event is raised.
    if (EnergyTaken != null)
    {
      EnergyTaken(this, _data.EnergyCount);
      ChangeBtnStatus(false, true);
    }
  }

  public void ReturnEnergy()
  {
    if (EnergyReturnRequired != null)
    {
      EnergyReturnRequired(this, _data.EnergyCount);
      ChangeBtnStatus(true, false);
    }
  }

  public void CallFacebookFriend()
   {
       // Without a connection the no-internet window is queued. If the user is logged in, an app
       // request filtered to "app_non_users" is sent; if not, the window queue is cleared and the
       // login notice is queued.
       if (NetworkManager.checkInternetQuick())
       {
           Debug.Log(FacebookManager.IsLoggedToFB);
           if (FacebookManager.IsLoggedToFB)
           {
               List<object> filters = new List<object> { "app_non_users" };

               FacebookManager.instance.FacebookAppRequest("Invited to play game",
                                                           null,
                                                           filters,
                                                           null,
                                                           10,
                                                           string.Empty,
                                                           Lang.localeDictionary["flash:1382952379781"]);
           }
           else
           {

               WindowManager.instance.ClearQueue();
               WindowManager.instance.AddWindowToQueue(WindowUtility.loginNoticeWindow, WindowPriority.OverOtherWindows, null);
           }
       }
       else
       {
           WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.OverOtherWindows, null);
       }

   }
}
