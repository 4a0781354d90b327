/*
 * Displays the text and sprite pushed through GuestBonusManager's button view event, and sends
 * clicks to the manager's information window or to a purchase window.
 */
using UnityEngine;

public class GuestBonusButton : MonoBehaviour 
{
	private UI2DSprite buttonSprite;
	private UILabel buttonLabel;

	/// <summary>
	/// Subscribes in OnEnable and unsubscribes in OnDisable, so a re-enabled button keeps receiving
	/// view updates.
	/// </summary>
	void Awake()
	{
		buttonLabel = GetComponentInChildren<UILabel>();
		buttonSprite = GetComponentInChildren<UI2DSprite>();
	}

	void OnEnable()
	{
		GuestBonusManager.instance.OnButtonViewUpdate += UpdateView;
	}

	/// <summary>
	/// Relies on the child label and sprite that Awake cached; the sprite is fitted to 62 by 62.
	/// </summary>
	public void UpdateView(ButtonUpdateParametr param)
	{
		buttonLabel.text = param.messageText;
		buttonSprite.sprite2D = SpriteManager.instance.GetSprite(param.sidForSprite);
		SpriteManager.MakeSpritePerfect(buttonSprite, 62, 62);
	}

	public void ButtonClick() 
	{
		GuestBonusManager.instance.OpenInformationWindow();
	}
	
	public void GuestActionsButtonClick()
	{
		WindowManager.instance.helper.OpenPurchaseWindow(180, WindowPriority.Normal, null);
	}

	private void OnDisable()
	{
		// Skips unsubscribing when no manager instance exists.
		if(GuestBonusManager.instance != null)
		{
			GuestBonusManager.instance.OnButtonViewUpdate -= UpdateView;
		}
	}
}
