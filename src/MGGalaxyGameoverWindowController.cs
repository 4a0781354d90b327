/*
 * The game-over window for MGGalaxy. On open it reads the reward sid, the reward count and the
 * score from MGGalaxyDataManager's instance and shows them.
 */
using System.Collections;
using Assets.Scripts.Client.Game.MGGalaxy;
using UnityEngine;

public class MGGalaxyGameoverWindowController: Window, IButtonTip
{
    /******************
     * SERIALIZE FILEDS
     *****************/
    [SerializeField]
    private UILabel ScoreLabel;
    [SerializeField]
    private UI2DSprite RevardMaterialSprite;
    [SerializeField]
    private UILabel RevardMaterialCountLabel;


    public UnityEngine.GameObject GetButtonForTip
    {
        get;
        private set;
    }

    /******************
     * OVERRIDE METHODS
     *****************/
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        
        var rewardData = MGGalaxyDataManager.instance.RewardData;
        RevardMaterialSprite.sprite2D = SpriteManager.instance.GetSprite(rewardData.rewardSid);
        RevardMaterialCountLabel.text = rewardData.rewardCount.ToString();

        // Digits are grouped in threes with spaces, so 1234567 shows as "1 234 567". A score of 0
        // prints no digits.
        ScoreLabel.text = string.Format("{0:### ### ###}", MGGalaxyDataManager.instance.score);
    }
}
