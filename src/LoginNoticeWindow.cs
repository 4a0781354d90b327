/*
 * A Facebook login prompt. OpenWindow scales the window in, reads an optional needParticles flag,
 * runs Initialization and loads the character sprite. Login starts Facebook initialization if the
 * quick internet check passes, and otherwise queues the no-internet window; it closes the window
 * in both cases. CloseWindow unloads the sprite, restores the scale and sets
 * NotificationManager.showFB to the opposite of the don't-show choice.
 */
using System.Collections;
using SaveManagerNamespace;
using UnityEngine;

public class LoginNoticeWindow : Window
{
    public GameObject button;
    public UILabel messageLabel;
    public UILabel buttonLabel;
    public UILabel dontShowLabel;

    public GameObject buttonParticles;

    [SerializeField]
    public UI2DSprite characterSprite;
    private Sprite loadedSprite;

    /// <summary>
    /// The target value passed to the social/facebook quest check.
    /// </summary>
    private static int fbTarget = 1;

    /// <summary>
    /// Toggled by ChangeShowState and read only on close.
    /// </summary>
    private bool dontShowAgain;

    public void Initialization(bool needCheckBox = false, bool needParticles = false)
    {
        NGUITools.SetActive(buttonParticles, needParticles);
        // If the user is already logged in, the connection is recorded at once.
        if (FacebookManager.IsLoggedToFB)
        {
            LoginChecked();
        }
    }

    private void Start()
    {
        SetLocales();
    }    

    private void SetLocales()
    {
        messageLabel.text = Lang.localeDictionary["flash:1509699318786"];
        buttonLabel.text = Lang.localeDictionary["flash:1509699284009"];
        dontShowLabel.text = Lang.localeDictionary["flash:1477561606916"];
    }

    private void SetSprites(bool setNow)
    {
        if (setNow)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/RateAndFb/FbPic") as Sprite;
            characterSprite.sprite2D = loadedSprite;
        }
        else
        {
            characterSprite.sprite2D = null;
            Resources.UnloadAsset(loadedSprite);
        }
    }
    
    public void ChangeShowState()
    {
        SoundManager.Instance.PlaySingle("Click");
        dontShowAgain = !dontShowAgain;
    }

    #region Login
    public void Login()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (NetworkManager.checkInternetQuick())
        {
            FacebookManager.instance.FacebookInitialization();
            CloseWindow(false);
        }
        else
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.OverOtherWindows);
            CloseWindow(false);
        }
    }

    /// <summary>
    /// Stores 1 under the NeedConnectFb pref and reports the social/facebook action to
    /// QuestManager. It is static, so it runs without a window instance.
    /// </summary>
    public static void LoginChecked()
    {
        PrefsManager.SetObj(PrefsTypes.NeedConnectFb, 1);
        QuestManager.instance.CheckAction("social", "facebook", fbTarget, 1, 0.5f);
    }
    #endregion

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        bool needParticles = false;

        // The stored value must be a bool. A null Hashtable or a missing key leaves the particles
        // off.
        if (contentParams != null && contentParams["needParticles"] != null)
            needParticles = (bool)contentParams["needParticles"];

        iTween.ScaleFrom(base.gameObject, iTween.Hash("scale", Vector3.zero, "time", .3f));

        Initialization(needParticles:needParticles);
        SetSprites(true);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        SetSprites(false);
        base.CloseWindow(CascadeClose);
        // A scale below one means the open animation had not finished. Restoring it to one keeps
        // the next opening correct.
        if (transform.localScale.x < 1)
            transform.localScale = Vector3.one;
        
        if (dontShowAgain)
            NotificationManager.instance.showFB = false;
        else
            NotificationManager.instance.showFB = true;
    }
}
