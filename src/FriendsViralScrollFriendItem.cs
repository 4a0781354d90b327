/*
 * Shows one friend slot. Initialization stores the data, sets name, level and the needed-item
 * sprite, wires the action button and starts the photo load. ResetToBlank makes the slot empty
 * with an add-friend button. Both end in SetUIState, where actionType -1 gives the empty layout, 0
 * adds the item sprite, and other values give the plain action layout.
 */
using System;
using UnityEngine;
using System.Collections;

public class FriendsViralScrollFriendItem : MonoBehaviour {
   [SerializeField] private UILabel friendName;
   [SerializeField] private UILabel friendLevel;
   [SerializeField] private UITexture photo;
   [SerializeField] private UIButton actionButton;
   [SerializeField] private UIButton addFriendButton;
   [SerializeField] private UILabel buttonText;
   [SerializeField] private UI2DSprite needItemSprite;
   [SerializeField] private GameObject emptySlotPhoto;
   private FriendsViralFriendData curData;
   public string UID;

   public void Initialization(FriendsViralFriendData friendData,Action<FriendsViralScrollFriendItem> actionButtonPress,int actionType) {
      curData = friendData;
      friendName.text = friendData.friendData.aka;
      friendLevel.text = friendData.friendData.level.ToString();
      UID = friendData.friendData.uid;
      // Clearing first keeps a reused slot from firing an earlier friend's handler; a new one is
      // added only when canUse is true and a callback is given.
      actionButton.onClick.Clear();
      if (curData.canUse && actionButtonPress != null) {
         actionButton.onClick.Add(new EventDelegate(delegate {
            actionButtonPress.Invoke(this);
         }));
      }
      needItemSprite.sprite2D = SpriteManager.instance.GetSprite(friendData.sid);
      // Stops an earlier photo load so it cannot overwrite this friend's photo.
      StopAllCoroutines();
      StartCoroutine(WaitLoad(friendData.friendData.photoLink));
      SetUIState(actionType);
   }

   private void SetUIState(int actionType) {
      NGUITools.SetActive(actionButton.gameObject, actionType != -1);
      NGUITools.SetActive(friendLevel.gameObject,actionType != -1);
      NGUITools.SetActive(needItemSprite.gameObject, actionType == 0);
      NGUITools.SetActive(photo.gameObject, actionType != -1);
      NGUITools.SetActive(emptySlotPhoto.gameObject, actionType == -1);
      // canUse with type 0 gives yellow and canUse with another type gives blue; no data or no
      // canUse gives gray.
      actionButton.normalSprite = curData != null && curData.canUse ? actionType == 0 ? "YellowBttn50" : "BlueBttn50" : "GrayBttn52";
      // ResetToBlank keeps curData, so a blanked slot's button state follows its last friend.
      actionButton.enabled = curData == null ? false : curData.canUse;
      buttonText.text = actionType == 0 ? "Попросить!" : "Помочь!";
      buttonText.transform.localPosition = actionType == 0 ? (Vector3.zero + Vector3.right * 20) : Vector3.zero;
   }

   private IEnumerator WaitLoad(string photoLink) {
      // Id "1" uses the offline sprite at 110x110 and skips the download.
      if (UID == "1") {
         photo.mainTexture = UniversalFriendManager.instance.offlineFriendSprite;
         photo.SetDimensions(110, 110);
         yield break;
      }
      if (string.IsNullOrEmpty(photoLink)) photoLink = "w";
      
      // The downloading icon shows while the request runs.
      UniversalFriendManager.instance.SetPhoto(photo,UniversalFriendManager.stateIcon.DOWNLOADING,UniversalFriendManager.additionalState.NONE);
      WWW www = new WWW(photoLink);
      yield return www;
      if (String.IsNullOrEmpty(www.error)) {	
         photo.mainTexture = www.texture;
      }
      else {
         // Any request error falls back to the default icon.
         UniversalFriendManager.instance.SetPhoto(photo,UniversalFriendManager.stateIcon.DEFAULTFBICON,UniversalFriendManager.additionalState.NONE);
      }
   }

   public void ResetToBlank(Action addFriendAction) {
      friendName.text = "Пусто";
      friendLevel.text = "0";
      UID = string.Empty;
      // Clears the earlier handlers, then adds the current one.
      addFriendButton.onClick.Clear();
      addFriendButton.onClick.Add(new EventDelegate(delegate {
         addFriendAction.Invoke();
      }));
      // -1 selects the empty-slot layout.
      SetUIState(-1);
   }
}
