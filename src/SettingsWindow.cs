/*
 * Drives a settings window: on Awake it fills its localized labels and language flag and loads the
 * sound and music toggles from SoundManager. Each time it opens, it refreshes the Facebook and
 * Google Play buttons to match their current connection state. Public handlers wired to UI buttons
 * change audio flags, open other windows or external links, connect or disconnect social accounts,
 * and clear the asset-bundle cache through a coroutine that chains a wait window, a confirmation
 * and a reload prompt. The report form checks the email, posts the message, and after a successful
 * reply blocks further reports for 300 seconds through the shared _canSendMessage flag.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Caching = UnityEngine.Caching;
using FB = Facebook.Unity.FB;

[RequireComponent(typeof (SettingsScrollController))]

public class SettingsWindow : Window 
{
    [SerializeField] GameObject mainWindowObject;

    #region Social Attr
    [SerializeField] GameObject FBButton;
    [SerializeField] UISprite FBBack;
    [SerializeField] UILabel FBLabel;
    [SerializeField] GameObject GPButton;
    [SerializeField] UISprite GPBack;
    [SerializeField] UILabel GPLabel;
    [SerializeField] UILabel rateLabel;
    [SerializeField] UILabel clearCacheLabel;

    /// <summary>
    /// CheckSocialButtons stores the connection state here when the window opens, and LoginFB and
    /// LoginGP read it to decide whether a click connects or disconnects.
    /// </summary>
    bool _fbConnected;
    bool _gpConnected;
    #endregion

    #region Lang Attr
    [SerializeField] UIToggle soundToggle;
    [SerializeField] UIToggle musicToggle;
    [SerializeField] UISprite languageSprite;
    [SerializeField] UILabel languageLabel;
    #endregion

    #region Report Atrr
    [SerializeField] UIInput messageInput;
    [SerializeField] UIInput emailInput;
    [SerializeField] UILabel symbolsCountLabel;
    [SerializeField] UILabel messageTitle;
    [SerializeField] UILabel emailTitle;
    [SerializeField] UILabel sendButtonLabel;
    [SerializeField] UILabel userIdLabel;
    [SerializeField] UILabel goToButton1;
    [SerializeField] UILabel goToButton2;
    [SerializeField] UILabel goToButton3;
    [SerializeField] UILabel goToButton4;

    /// <summary>
    /// A successful report clears this flag and MessageDelay sets it again 300 seconds later;
    /// SendToServer will not send while it is false.
    /// </summary>
    bool _canSendMessage;
    bool _showFPS;
    /// <summary>
    /// Limit shown in the counter by OnTextInput; going over it only changes the counter color.
    /// </summary>
    const int MaxSymbols = 300;
    #endregion


    void Awake ()
    {
        SetBasicOptions();
    }

    /// <summary>
    /// Runs once from Awake, so these labels reflect the language active at that point; the toggles
    /// are loaded from the current SoundManager flags.
    /// </summary>
    void SetBasicOptions ()
    {
        SwitchLanguageFlag();
        rateLabel.text = Lang.localeDictionary["flash:1475570607984"];
        clearCacheLabel.text = Lang.localeDictionary["flash:1497882697389"];
        messageTitle.text = Lang.localeDictionary["flash:1483022552377"];
        emailTitle.text = Lang.localeDictionary["flash:1483023597922"];
        sendButtonLabel.text = Lang.localeDictionary["flash:1382952380137"];
        userIdLabel.text = Lang.localeDictionary["flash:1482931430513"] + " " + UserManager.instance.userID;
        goToButton1.text = Lang.localeDictionary["flash:1495621369151"];
        goToButton2.text = Lang.localeDictionary["flash:1495621369151"];
        goToButton3.text = Lang.localeDictionary["flash:1495621369151"];
        goToButton4.text = Lang.localeDictionary["flash:1495621369151"];
        _canSendMessage = true;
        _showFPS = true;
        soundToggle.Set(SoundManager.Instance.IsPlaySoundEfx, true);
        musicToggle.Set(SoundManager.Instance.IsPlaySoundMusic, true);
    }



    /// <summary>
    /// Each link handler plays the click sound; these first two also close the settings window,
    /// while the link handlers further down leave it open.
    /// </summary>
    public void OpenCommunity ()
    {
        SoundManager.Instance.PlaySingle("Click");
        Application.OpenURL("https://social.example/community/");
        CloseWindow();
    }

    public void OpenDeveloper ()
    {
        SoundManager.Instance.PlaySingle("Click");
        Application.OpenURL("https://store.example/apps/game1");
        CloseWindow();
    }

    #region Soc

    /// <summary>
    /// Called from OpenWindow. The Facebook button is enabled only in the main world, and its
    /// label, sprites and _fbConnected are refreshed only there, so outside the main world
    /// _fbConnected keeps its previous value. Google Play state is refreshed in every world.
    /// </summary>
    void CheckSocialButtons()
    {
        if ( WorldManager.instance.IsMainWorld )
        {
            FBButton.GetComponentInChildren<UIButton>().isEnabled = true;
        }
        else
        {
            FBButton.GetComponentInChildren<UIButton>().isEnabled = false;
        }

        if ( WorldManager.instance.IsMainWorld )
        {
            // Red sprite when logged out, green when logged in; both the back sprite and the
            // button's normal sprite change so the button keeps that color when it returns to its
            // normal state.
            if ( !FB.IsLoggedIn )
            {
                FBLabel.text = Lang.localeDictionary["flash:1480498278623"] ;
                FBBack.spriteName = RedButtonSpriteName;
                FBButton.GetComponentInChildren<UIButton>().normalSprite = RedButtonSpriteName;
                _fbConnected = false;
            }
            else
            {
                FBLabel.text = Lang.localeDictionary["flash:1480498379105"] ;
                FBBack.spriteName = GreenButtonSpriteName;
                FBButton.GetComponentInChildren<UIButton>().normalSprite = GreenButtonSpriteName;
                _fbConnected = true;
            }
        }

        if ( !SocialNetworkingManager.instance.CheckConectionToGooglePlay() )
        {
            GPLabel.text = Lang.localeDictionary["flash:1480499411937"];
            GPBack.spriteName = RedButtonSpriteName;
            GPButton.GetComponentInChildren<UIButton>().normalSprite = RedButtonSpriteName;
            _gpConnected = false;
        }
        else
        {
            GPLabel.text = Lang.localeDictionary["flash:1480499453610"];
            GPBack.spriteName = GreenButtonSpriteName;
            GPButton.GetComponentInChildren<UIButton>().normalSprite = GreenButtonSpriteName;
            _gpConnected = true;
        }
    }

    /// <summary>
    /// Acts as a toggle based on the state captured when the window opened. When logged out, it
    /// starts Facebook initialization and reports a quest action. When logged in, it sets the
    /// NeedConnectFb and NeedSyncSave prefs to 0 before disconnecting. The window closes either
    /// way.
    /// </summary>
    public void LoginFB ()
    {
        SoundManager.Instance.PlaySingle("Click");
        if ( !_fbConnected )
        {
            FacebookManager.instance.FacebookInitialization();
            QuestManager.instance.CheckAction("social", "facebook", 1, 1, 0.5f);
            CloseWindow();
        }
        else
        {
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NeedConnectFb, 0);
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NeedSyncSave, 0);
            FacebookManager.instance.DisconnectFB();
            CloseWindow();
        }
    }

    /// <summary>
    /// Same toggle pattern for Google Play, based on _gpConnected from the last CheckSocialButtons
    /// call.
    /// </summary>
    public void LoginGP ()
    {
        SoundManager.Instance.PlaySingle("Click");
        if ( !_gpConnected )
        {
            SocialNetworkingManager.instance.ConnectToGooglePlay();
            CloseWindow();
        }
        else
        {
            SocialNetworkingManager.instance.DisconnectFromGooglePlay();
            CloseWindow();
        }
    }


    public void OnClearCacheClick () {
        SoundManager.Instance.PlaySingle("Click");
        StartCoroutine(ClearCache());
    }

    /// <summary>
    /// Shows a wait window, then retries Caching.ClearCache every frame until it returns true,
    /// since it returns false while cached content is in use. After that, the loader's list of
    /// loaded bundles is cleared and the stored bundle version and dependency prefs are reset to
    /// empty strings.
    /// </summary>
    IEnumerator ClearCache () {
        WindowManager.instance.AddWindowToQueue(WindowUtility.waitToLoadWindow, WindowPriority.OverOtherWindows, null);
        while(!Caching.ClearCache()) {
            yield return null;
        }

        AssetBundleLoader.instance.ClearLoadedBundlesList();
        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.BundleVersionData, String.Empty);
        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.SidToBundleNameDependency, String.Empty);



        // The wait window stays up for at least two seconds and is closed only if it is still
        // active.
        yield return new WaitForSeconds(2.0f);
        if (WindowManager.instance.windowsInstances[WindowUtility.waitToLoadWindow].gameObject.activeSelf) {
            WaitToLoadWindow.instance.CloseWindow();
        }
        WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.ClearCache);
        // Polls at each end of frame until the ClearCache message window is no longer active, so
        // the Reload prompt appears only after that one is dismissed.
        while(true) {
            if (!WindowManager.instance.windowsInstances[WindowUtility.simpleWindow].gameObject.activeSelf) {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.Reload);
    }


    #endregion

    #region Lang
    /// <summary>
    /// Only queues the language window; the labels here were set in Awake and this method does not
    /// refresh them.
    /// </summary>
    public void OpenLanguageWindow ()
    {
        SoundManager.Instance.PlaySingle("Click");
        WindowManager.instance.AddWindowToQueue(WindowUtility.chooseLangWindow, WindowPriority.OverOtherWindows, null);
    }

    /// <summary>
    /// Maps the current language code to a display name and a sprite of the same name, so "de" sets
    /// both to "German"; any code not listed leaves the label and flag unchanged.
    /// </summary>
    void SwitchLanguageFlag ()
    {
        switch ( Lang.GetCurrLanguage() )
        {
            case "ru":
                languageLabel.text = "Russian";
                languageSprite.spriteName = "Russian";
                break;
            case "en":
                languageLabel.text = "English";
                languageSprite.spriteName = "English";
                break;
            case "de":
                languageLabel.text = "German";
                languageSprite.spriteName = "German";
                break;
            case "pl":
                languageLabel.text = "Polish";
                languageSprite.spriteName = "Polish";
                break;
            case "es":
                languageLabel.text = "Spanish";
                languageSprite.spriteName = "Spanish";
                break;
            case "fr":
                languageLabel.text = "French";
                languageSprite.spriteName = "French";
                break;
            case "it":
                languageLabel.text = "Italian";
                languageSprite.spriteName = "Italian";
                break;
            case "nl":
                languageLabel.text = "Dutch";
                languageSprite.spriteName = "Dutch";
                break;
            case "pt":
                languageLabel.text = "Portuguese";
                languageSprite.spriteName = "Portuguese";
                break;
        }
    }

    #endregion

    #region Options
    /// <summary>
    /// Copies the toggle's current value into SoundManager's effects flag; EnableMusic does the
    /// same for music.
    /// </summary>
    public void EnableSound ()
    {
        SoundManager.Instance.PlaySingle("Click");
        SoundManager.Instance.IsPlaySoundEfx = soundToggle.value;
    }

    public void EnableMusic ()
    {
        SoundManager.Instance.PlaySingle("Click");
        SoundManager.Instance.IsPlaySoundMusic = musicToggle.value;
    }

    public void OnPushSettingsButtonClick ()
    {
        SoundManager.Instance.PlaySingle("Click");
        WindowManager.instance.AddWindowToQueue(WindowUtility.pushSettingsWindow, WindowPriority.OverOtherWindows, null);
    }

    #endregion

    #region Report

    public void SendToServer (string message, string email)
    {
        if ( String.IsNullOrEmpty(message) || String.IsNullOrEmpty(email) )
        {
            return;
        }
        bool match = Regex.IsMatch(email,
        @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",RegexOptions.IgnoreCase);
        
        if ( match )
        {
            if ( _canSendMessage )
            {
                SendReportWebRequest(message, email);
            }
            else
            {
                WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.MessageDelay);
            }
            
        }
        else
        {
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.WrongMail);
        }
    }

    /// <summary>
    /// The counter uses the label text length, so 301 characters shows "301/300" in red, and 300 or
    /// fewer keeps the other color.
    /// </summary>
    public void OnTextInput ()
    {
        symbolsCountLabel.text = messageInput.label.text.Length + "/" + MaxSymbols;
        symbolsCountLabel.color = messageInput.label.text.Length > MaxSymbols ?
                                  new Color32(163, 27, 4, 255) : new Color32(137, 94, 37, 255);
    }

    /// <summary>
    /// Checks connectivity first and shows the no-internet window instead of sending. The message
    /// and email are lower-cased before they go into the form fields, along with the user id and
    /// the GetAka value from SocialNetworkingManager. ReportRequestCoroutine then polls the
    /// returned result.
    /// </summary>
    void SendReportWebRequest (string message, string email)
    {
        if ( !NetworkManager.checkInternetQuick() )
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.OverOtherWindows, null);
            return;
        }
        string text = message.ToLower();
        string mail = email.ToLower();
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { "ctr", "user" },
            { "act", "report" },
            { "uID", SocialNetworkingManager.instance.UserId },
            { "aka", SocialNetworkingManager.instance.GetAka() },
            { "email", mail },
            { "msg", text }
        };
        WebRequestResult result = WebRequestPost.StartSocketWebRequest(data, WebRequestPost.RouteType.Null, null);
        StartCoroutine(ReportRequestCoroutine(result));
    }

    /// <summary>
    /// Polls result.finish every WebRequestPost.WAIT seconds. An empty reply ends silently, without
    /// starting the cooldown or clearing the inputs; the literal "ERROR" shows the error window;
    /// any other reply counts as success.
    /// </summary>
    IEnumerator ReportRequestCoroutine (WebRequestResult result)
    {

        while ( !result.finish )
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        string resultString = result.resultString;
        if ( String.IsNullOrEmpty(resultString) )
        {
            yield break;
        }
        if ( resultString == "ERROR" )
        {
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.Error);
            yield break;
        }
        WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.MessageCallback);
        // Starts the 300-second cooldown and clears both inputs, the value and the visible label
        // text alike.
        _canSendMessage = false;
        StartCoroutine(MessageDelay());
        messageInput.value = String.Empty;
        messageInput.label.text = String.Empty;
        emailInput.value = String.Empty;
        emailInput.label.text = String.Empty;

    }

    IEnumerator MessageDelay ()
    {
        yield return new WaitForSeconds(300.0f);
        _canSendMessage = true;
    }

    public void ShowHideFPS ()
    {
        if ( _showFPS )
        {
            _showFPS = false;
        }
        else
        {
            _showFPS = true;
        }
    }

    #endregion

    public void GoTotem ()
    {
        SoundManager.Instance.PlaySingle("Click");
        Application.OpenURL("https://store.example/apps/game2");
    }

    public void GoDome ()
    {
        SoundManager.Instance.PlaySingle("Click");
        Application.OpenURL("https://store.example/apps/game3");
    }

    public void GoWestern ()
    {
        SoundManager.Instance.PlaySingle("Click");
        Application.OpenURL("https://store.example/apps/game4");
    }

    public void GoLumeria ()
    {
        SoundManager.Instance.PlaySingle("Click");
        Application.OpenURL("https://store.example/apps/game5");
    }

    /// <summary>
    /// Ignores contentParams and passes null to the base. The social buttons are refreshed on every
    /// open so they reflect connection changes made while the window was closed.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null) {
        base.OpenWindow(id, null);
        CheckSocialButtons();
        ScaleAnimation(mainWindowObject);
    }

    /// <summary>
    /// Restores full scale if the transform is left below 1 on x, so the next open starts from
    /// normal size.
    /// </summary>
    public override void CloseWindow (bool CascadeClose = false)
    {
        if ( transform.localScale.x < 1.0f )
        {
            transform.localScale = Vector3.one;
        }
        base.CloseWindow(CascadeClose);
    }
}
