/*
 * Shows a message window with an optional button; clicking it runs a TimeTraveler action picked by
 * the stored banKey, then closes the window.
 */
using UnityEngine;
using System.Collections;

public class CheaterWindow : Window
{
    public UILabel buttonLabel;
    public UILabel titleLabel;
    public UILabel messageLabel;
    public UI2DSprite character;
    public GameObject button;
    private string banKey;
    private Sprite loadSprite;
    public bool needBreak;

    void Start ()
    {
        titleLabel.text = Lang.localeDictionary["flash:1478015738627"];
        buttonLabel.text = Lang.localeDictionary["flash:1382952380242"];
    }

    /// <summary>
    /// banKey is kept for ButtonClick; needButton controls whether the button shows.
    /// </summary>
    public void Init(string message, bool needButton, string banKey)
    {
        this.messageLabel.text = message;
        this.banKey = banKey;
        NGUITools.SetActive(button, needButton);
    }

    public void ButtonClick()
    {
        SoundManager.Instance.PlaySingle("Click");

        // banKey "1" calls Punish, and "4" sets needBreak and calls RepairSave. Any other key, or
        // a missing TimeTraveler, only closes the window.
        if (TimeTraveler.instance != null)
        {
            if (banKey == "1")
                TimeTraveler.instance.Punish();
            else if (banKey == "4")
            {
                needBreak = true;
                TimeTraveler.instance.RepairSave();
            }
        }

        CloseWindow();
    }

	public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        // contentParams must hold "message", "needButton" and "banKey"; the unboxing cast throws
        // if "needButton" is missing or not a bool.
        Init(contentParams["message"] as string, (bool)contentParams["needButton"], contentParams["banKey"] as string);
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        Resources.UnloadAsset(loadSprite);

        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }
    }
}
