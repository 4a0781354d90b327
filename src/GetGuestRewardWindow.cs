/*
 * Shows the rewards earned from guest actions: contentParams must hold an int "madeAct" and a
 * Dictionary<int,int> "rewardSidCount" mapping reward sid to count, and one GuestActionRewardItem
 * is spawned per entry. Closing restores full scale if the opening tween was cut short, then calls
 * GuestBonusManager's RewardDrop and destroys the spawned items.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GetGuestRewardWindow : Window
{
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UILabel buttonLabel;

    [SerializeField]
    private GameObject guestRewardItem;

    public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
        Initialization((int)contentParams["madeAct"], contentParams["rewardSidCount"] as Dictionary<int, int>);
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", .5f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		if (transform.localScale.x < 1)
            transform.localScale = new Vector3(1, 1, 1);

		GuestBonusManager.instance.RewardDrop();
		ClearObjects();
    }

    private void Initialization(int actionsCount, Dictionary<int, int> rewardSidCount)
    {
        foreach (var pair in rewardSidCount)
        {
            var guestReward = NGUITools.AddChild(grid, guestRewardItem);
            objectsToClear.Add(guestReward);
            var rewardCount = pair.Value;
            var rewardSid = pair.Key;
            guestReward.GetComponent<GuestActionRewardItem>().Initialization(rewardSid, rewardCount);
        }

        grid.GetComponent<UIGrid>().Reposition();
        SetLocales(actionsCount);
    }

    private void SetLocales(int actionsCount)
    {
        buttonLabel.text = Lang.localeDictionary["flash:1382952380242"];
        descriptionLabel.text = Lang.localeDictionary["flash:1507303558732"];
    }
}

/// <summary>
/// One reward cell. The five-argument Initialization sets up an action-progress row with an action
/// count, a made mark and a highlight. The two-argument one used by the window shows only the
/// reward and hides the highlight and back sprites.
/// </summary>
public class GuestActionRewardItem : MonoBehaviour
{
    [SerializeField]
    private UILabel actionsCountLabel;
    [SerializeField]
    private UILabel rewardCountLabel;
    [SerializeField]
    private UI2DSprite rewardSprite;
    [SerializeField]
    private UISprite highlighSprite;
    [SerializeField]
    private UISprite backSprite;
    [SerializeField]
    private UISprite actionsSprite;
    [SerializeField]
    private GameObject mark; 

    private bool isPressed = false;
    private int rewardSid;

    public void Initialization(int rewardSid, int rewardCount, int actionsCount, bool wasMade = false, bool highlighted = false)
    {
        this.rewardSid = rewardSid;
        actionsCountLabel.text = actionsCount.ToString();

        // Both sprites get tap tooltips; the reward sprite's tip is keyed by the reward sid.
        actionsSprite.gameObject.GetComponent<ClickTipOnCollider>().Initialization(gameObject, 180);
        rewardSprite.gameObject.GetComponent<ClickTipOnCollider>().Initialization(gameObject, rewardSid);
        SetRewardLable(rewardCount);
        SetRewardSprite(rewardSid);
        NGUITools.SetActive(mark, wasMade);
        NGUITools.SetActive(highlighSprite.gameObject, highlighted);
    }

    public void Initialization(int rewardSid, int rewardCount)
    {
        rewardSprite.gameObject.GetComponent<ClickTipOnCollider>().Initialization(gameObject, rewardSid);
        SetRewardLable(rewardCount);
        SetRewardSprite(rewardSid);
        NGUITools.SetActive(highlighSprite.gameObject, false);
        NGUITools.SetActive(backSprite.gameObject, false);
    }

    private void SetRewardLable(int rewardCount)
    {
        // Count is shown with an "x" prefix, for example 5 becomes "x5".
        this.rewardCountLabel.text = "x" + rewardCount;
    }

    private void SetRewardSprite(int rewardSid)
    {
        // Sprite comes from SpriteManager by the same sid used for the tooltip.
        this.rewardSprite.sprite2D = SpriteManager.instance.GetSprite(rewardSid);
    }
}
