/*
 * Fills a material icon and count label for skip, small-reward and reward rows; only the reward
 * variant also fits the sprite to 100 by 100 through SpriteManager.
 */
using UnityEngine;

public class QuestUniversalItem : MonoBehaviour
{
#region Inspector

    [SerializeField] 
    private UI2DSprite materialSprite;
    
    [SerializeField] 
    private UILabel materialCountLabel;
    
#endregion


    public void InitializationForSkip(int sid, int count)
    {
        materialSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        materialCountLabel.text = count.ToString();
    }
    
    
    public void InitializationForRewardSmall(int sid, int count)
    {
        materialSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        materialCountLabel.text = count.ToString();
    }
    
    public void InitializationForReward(int sid, int count)
    {
        materialSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        materialCountLabel.text = count.ToString();
        SpriteManager.MakeSpritePerfectBigger(materialSprite, 100, 100);
    }
}
