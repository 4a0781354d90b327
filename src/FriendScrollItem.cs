/*
 * Drives one slot in a friend scroll list. A slot is either free or bound to a friend.
 * Initialization binds a friend and loads the photo, and ResetToBlank makes the slot free again.
 * Clicking a bound slot that is not the current friend requests that friend's data and blocks
 * clicks on all slots through the static canClick until ReadFriendServerData fires. Clicking any
 * other slot opens the invite flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendScrollItem : MonoBehaviour
{
    public UITexture photo;
    public UILabel levelLabel;
    public UILabel nameLabel;
    public GameObject freeBackSprite;

    public GameObject[] disabledObjectsIfFree;

    public bool IsHighlight;
    private string name;
    private int level;
    public string photoLink;
    public GameObject tracks;

    /// <summary>
    /// Starts true; Initialization clears it and ResetToBlank sets it again.
    /// </summary>
    private bool isFree = true;
    public string Id
    {
        get;
        private set;
    }

    /// <summary>
    /// Static, so one pending friend request blocks clicks on every slot.
    /// </summary>
    public static bool canClick = true;

    private static System.Action aph, api;

    /// <summary>
    /// Placeholder text for a slot that has no friend yet.
    /// </summary>
    void Awake()
    {
        nameLabel.text = Lang.localeDictionary["flash:1497339119637"];
        levelLabel.text = string.Empty;
    }
    
    public void Initialization(string id, InGameFriendData inData)
    {
        Id = id;
        isFree = false;
        name = inData.aka;
        level = inData.level;
        levelLabel.text = level.ToString();
        nameLabel.text = name;
        photoLink = inData.photoLink;
        if (photoLink == string.Empty)
        {
            UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON,
                UniversalFriendManager.additionalState.NONE);
        }
        else if (SocialNetworkingManager.IsBase64Encoded(photoLink))
        {
            photoLink = SocialNetworkingManager.DecodingPhotoLink(photoLink);
        }

        // Stops any earlier photo load so that an older download cannot overwrite the newly bound
        // friend's photo.
        StopAllCoroutines();
        StartCoroutine(WaitLoad());

        // These objects are hidden while the slot is free.
        foreach (var obj in disabledObjectsIfFree)
        {
            NGUITools.SetActive(obj, true);
        }
        NGUITools.SetActive(freeBackSprite, false);
    }

    public void Highlight(bool light)
    {
        // A highlighted slot tints the photo red.
        photo.color = (light) ? Color.red : Color.white;
        IsHighlight = light;
    }

    IEnumerator WaitLoad()
    {
        // The id "1" uses the offline friend image at 90x90 and skips the download.
        if (Id == "1")
        {
            photo.mainTexture = UniversalFriendManager.instance.offlineFriendSprite;
            photo.SetDimensions(90, 90);
            yield break;
        }
        UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DOWNLOADING,
                UniversalFriendManager.additionalState.NONE);
        if (string.IsNullOrEmpty(photoLink))
        {
            photoLink = "w";
        }
        WWW www = new WWW(photoLink);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            photo.mainTexture = www.texture;
        }
        else
        {
            UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON,
                UniversalFriendManager.additionalState.NONE);
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            // A press held for 0.2 s shows the tooltip; releasing sooner cancels it.
            Invoke("ShowPressTip", 0.2f);
        }
        else
        {
            CancelInvoke("ShowPressTip");
        }
    }

    void ShowPressTip()
    {
        if (!string.IsNullOrEmpty(name))
        {
            ToolTipManager.instance.ShowToolTip(gameObject, "  " + name, Vector2.one, new Vector2(-20f, 50f));
        }
    }

    void OnClick()
    {
        if (!canClick)
        {
            return;
        }
        SoundManager.Instance.PlaySingle("Click");

        // The invite flow also runs when the clicked slot is the friend already being viewed.
        if (!isFree && FriendData.instance.friendId != Id)
        {
            var data = new Hashtable
            {
                {"friendId", Id},
                {"worldId", "193"},
                {"photo",photoLink}
            };
            // When already in a friend's world, that friend's data is cleared before the new
            // request.
            if (WorldManager.instance.IsFriendWorld)
            {
                FriendData.instance.ClearFriendData();
            }
            // Clicks are blocked before the request goes out, so a second click cannot send
            // another request.
            BlockFriendButtons();
            SocialNetworkingManager.instance.LoadFriendDataWebRequest(data);
        }
        else
        {
            OpenAddFriendChecked();
        }
    }

    /// <summary>
    /// FreeFriendButtons removes itself from the event, so each block adds one handler that the
    /// next ReadFriendServerData removes.
    /// </summary>
    static void BlockFriendButtons()
    {
        canClick = false;
        FriendsManager.instance.ReadFriendServerData += FreeFriendButtons;
    }

    static void FreeFriendButtons()
    {
        canClick = true;
        FriendsManager.instance.ReadFriendServerData -= FreeFriendButtons;
    }

    static void OpenAddFriendChecked()
    {
        Debug.Log(NetworkManager.checkInternetQuick());
        // The order of checks: no connection shows the no-internet window; a connection without a
        // Facebook login clears the window queue and shows the login notice; a logged-in user gets
        // an app request filtered to friends who do not use the app.
        if (NetworkManager.checkInternetQuick())
        {
            Debug.Log(FacebookManager.IsLoggedToFB);
            if (FacebookManager.IsLoggedToFB == true)
            {
                var filters = new List<object> { "app_non_users" };
                FacebookManager.instance.FacebookAppRequest("Invited to play game", null, filters, null, 10, string.Empty,
                    Lang.localeDictionary["flash:1382952379781"]);
                //Achievements: количество друзей
                GameServicesManager.instance.ReportAchievementProgress(AchievementType.Neighbors, 1);
            }
            else
            {
                WindowManager.instance.ClearQueue();
                WindowManager.instance.AddWindowToQueue(WindowUtility.loginNoticeWindow, WindowPriority.High);
            }
        }
        else
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.Normal);
        }
    }

    /// <summary>
    /// Undoes Initialization and also hides tracks, which Initialization does not show.
    /// </summary>
    public void ResetToBlank()
    {
        Id = null;
        isFree = true;
        name = null;
        level = 0;
        levelLabel.text = null;
        photoLink = null;
        nameLabel.text = Lang.localeDictionary["flash:1497339119637"];
        levelLabel.text = string.Empty;
        foreach (var obj in disabledObjectsIfFree)
        {
            NGUITools.SetActive(obj, false);
        }
        NGUITools.SetActive(freeBackSprite, true);
        NGUITools.SetActive(tracks, false);
    }
}
