/*
 * Asks the player to rate the game. Opening loads a character picture from Resources, optionally
 * shows button particles and scales the window in from zero. Closing unloads the picture and tells
 * NotificationManager whether the prompt may show again. RateNow first runs a quick internet
 * check. Online, it opens the store page, reports a social "rate" action to QuestManager and saves
 * the rate-button flag a second later. Offline, it closes and queues the no-internet window.
 */
using System.Collections;
using UnityEngine;
using SaveManagerNamespace;

public class RateWindow : Window
{
    public UILabel titleLabel;
    public UILabel dontShowLabel;
    public UILabel rateButtonLabel;
    public UILabel doYouLikeGameLabel;
    public UILabel setMarkLabel;

    public GameObject buttonParticles;
    public GameObject checkBox;

    [SerializeField]
    public UI2DSprite characterSprite;
    private Sprite loadedSprite;

    private static int rateTarget = 1;

    private bool dontShowAgain;

    public void ChangeShowState()
    {
        SoundManager.Instance.PlaySingle("Click");
        // Each click flips the flag that CloseWindow reads; two clicks bring the prompt back.
        dontShowAgain = !dontShowAgain;
    }

    public void Initialization(bool needParticles = false, bool needCheckBox = true)
    {
        NGUITools.SetActive(buttonParticles, needParticles);
    }

    void Start()
    {
        SetLocales();
    }

    private void SetLocales()
    {
        titleLabel.text = Lang.localeDictionary["flash:1509700137768"];
        doYouLikeGameLabel.text = Lang.localeDictionary["flash:1509700092225"];
        setMarkLabel.text = Lang.localeDictionary["flash:1509700107856"];
        dontShowLabel.text = Lang.localeDictionary["flash:1477561606916"];
        rateButtonLabel.text = Lang.localeDictionary["flash:1477491389271"];
    }

    void SetSprites(bool setNow)
    {
        if(setNow)
        {
            // The picture is loaded on open and unloaded on close, so it stays in memory only
            // while the window is in use.
            loadedSprite = Resources.Load<Sprite>("BigSprites/RateAndFb/RatePic");
            characterSprite.sprite2D = loadedSprite;
        }
        else
        {
            characterSprite.sprite2D = null;
            Resources.UnloadAsset(loadedSprite);
        }
    }

    public void RateNow()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (NetworkManager.checkInternetQuick())
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.drasarex.FantasyGarden");
            QuestManager.instance.CheckAction("social", "rate", rateTarget, 1, 0.5f);

            // The clicked flag is saved by InvokeSetInt one second later.
            Invoke("InvokeSetInt", 1f);
            CloseWindow();
        }
        else
        {
            CloseWindow();
            WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.Normal,
                null);
        }
    }

    void InvokeSetInt()
    {
        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.ClickRateButton, 1);
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        bool needParticles = false;
        // contentParams is read directly, and needParticles stays false when the key is absent.
        if (contentParams.ContainsKey("needParticles"))
            needParticles = (bool) contentParams["needParticles"];
        Initialization(needParticles);
        SetSprites(true);

        iTween.ScaleFrom(this.gameObject,
            iTween.Hash("scale", Vector3.zero, "time", 0.3f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        // Unloads the picture before the base close, then sets showRate to the opposite of
        // dontShowAgain.
        SetSprites(false);
        base.CloseWindow(CascadeClose);
        if (dontShowAgain)
        {
            NotificationManager.instance.showRate = false;
        }
        else
        {
            NotificationManager.instance.showRate = true;
        }
		// Restores full scale in case the window closes while the scale-in from zero is still
		// running.
		if (transform.localScale.x<1)
			transform.localScale = Vector3.one;
    }
}
