/*
 * Shows one cinema reward icon and, while it is pressed, a tooltip for its sid. Presses and
 * releases also raise static events, so subscribers hear from every item alike and get no sender.
 */
using UnityEngine;

public class CinemaRewardItem :  MonoBehaviour {

	public delegate void onMouseDownDelegate();
	public static event onMouseDownDelegate OnMouseDownDelegate;
	public delegate void onMouseUpDelegate();
	public static event onMouseUpDelegate OnMouseUpDelegate;
	
	[SerializeField] private UI2DSprite _RewardIcon;
	[SerializeField] private UISprite _RewardBack;
	private CinemaRewardItemVO _rewardVO;

	public CinemaRewardItemVO RewardVO
	{
		get { return _rewardVO; }
		set { _rewardVO = value; }
	}

	public void Initialization(CinemaRewardItemVO rewardVO)
	{
		RewardVO = rewardVO;
		SpriteManager.MakeSpritePerfect(_RewardIcon, 78, 78);
		_RewardIcon.sprite2D = SpriteManager.instance.GetSprite(RewardVO.sid);
		// Gems get their own back color; any other sid gets FFFFFFFF.
		if (RewardVO.sid == ResourceType.Gems)
		{
			_RewardBack.color = Colors.HexToColor("F9E014FF");
		}
		else
		{
			_RewardBack.color = Colors.HexToColor("FFFFFFFF");
		}
	}

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			if (OnMouseDownDelegate != null)
			{
				OnMouseDownDelegate();
			}
			// The tooltip is sized from the back sprite, uses a showTime of 60, and is attached to
			// the object three parents up.
			UIWidget backSprite = _RewardBack.gameObject.GetComponent<UIWidget>();
            Vector2 spriteSize = new Vector2(backSprite.width, backSprite.height);                

            ToolTipManager.instance.showTime = 60.0f;
            ToolTipManager.instance.ShowToolTipBySid(transform.parent.parent.parent.gameObject, RewardVO.sid.ToString(), spriteSize, new Vector2(0.0f, 1.0f));
		}
		else
		{
			if (OnMouseUpDelegate != null)
			{
				OnMouseUpDelegate();
			}
		}
	}
}
