/*
 * Drives the visuals of one quest entry: the title and description, the description backing's
 * size, the new mark, fade tweens, the background and collider size, and the character picture.
 * QuestItemController calls its methods and runs its two coroutines. UpdateNewMark stores the
 * quest id that UpdateSpriteAndCollider later reads, so it must be started first. Awake records
 * the prefab's description backing height and label y, which serve as the baseline for every
 * resize.
 */
using System.Collections;
using UnityEngine;

public class QuestItemView : MonoBehaviour
{
#region Inspector

    [SerializeField]
    private TweenAlpha descriptionTw;
    
    [SerializeField] 
    private TweenAlpha gridWidgetTw;
    
    [SerializeField]
    private GameObject rewardTab;

    [SerializeField]
    private GameObject newMark;

    [SerializeField] 
    private BoxCollider collider;
    
    [SerializeField]
    private UILabel titleLabel;
    
    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private UISprite descriptionBack;
    
    [SerializeField]
    private UILabel rewardLabel;
    
    [SerializeField]
    private UISprite backSprite;

    [SerializeField] 
    private UI2DSprite personageSprite;
    
#endregion

#region Private

    private Sprite loadedPersonageSprite;

    private int questId;
    
    /// <summary>
    /// Baseline values from the prefab, used as the ratio in ResizeDescriptionBack.
    /// </summary>
    private float _descBackHeight;
    private float _descLabelY;
    
    private float scrollTweenTime = 0.3f;
    private float waitAfterOpen = 0.2f;
    
    private readonly Color newBackSpriteColor = new Color32(241, 255, 191, 255);
#endregion
    
    private void Awake()
    {
        _descBackHeight = descriptionBack.height;
        _descLabelY = descriptionLabel.transform.localPosition.y;
    }
    
    public void UpdateText(string title, string description)
    {
        titleLabel.text = title;
        descriptionLabel.text = description;
        rewardLabel.text = Lang.localeDictionary["flash:1447939811359"];
        ResizeDescriptionBack();
    }


    /// <summary>
    /// The height is the printed text height times the label's y scale, plus the absolute label y,
    /// plus 30. The label y is then scaled by the height ratio, reduced by 5 and clamped to 11..36.
    /// For example, printed height 60, scale 1 and label y 20 give a height of 110. With a baseline
    /// of height 100 and y 20, the label moves to 110*20/100-5 = 17.
    /// </summary>
    private void ResizeDescriptionBack()
    {
        var textSize = descriptionLabel.printedSize;
        var transformScale = descriptionLabel.transform.localScale;
        
        textSize.y *= transformScale.y;
        textSize.y += Mathf.Abs(descriptionLabel.transform.localPosition.y);
        
        descriptionBack.height = Mathf.RoundToInt(textSize.y + 30);

        var y = Mathf.Clamp(descriptionBack.height * _descLabelY / _descBackHeight - 5, 11, 36);
        descriptionLabel.transform.localPosition =  new Vector3(descriptionLabel.transform.localPosition.x,
            Mathf.RoundToInt(y));
    }

    /// <summary>
    /// A new quest waits 0.2 seconds, then shows the mark with an elastic scale-in and tints the
    /// background; otherwise the mark is hidden and the background is white.
    /// </summary>
    public IEnumerator UpdateNewMark(int currentQuestId)
    {
        questId = currentQuestId;
        if (QuestManager.instance.IsThisQuestIsNew(currentQuestId))
        {
            yield return new WaitForSeconds(waitAfterOpen);
            NGUITools.SetActive(newMark, true);
            iTween.ScaleFrom(newMark, iTween.Hash("scale", Vector3.zero, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
            backSprite.color = newBackSpriteColor;
        }
        else
        {
            NGUITools.SetActive(newMark, false);
            backSprite.color = new Color32(255, 255, 255, 255);
            
            yield return null;
        }
        
    }

    public void EnableDisableRewardTab(bool enable)
    {
        NGUITools.SetActive(rewardTab, enable);
    }

    public IEnumerator UpdateSpriteAndCollider(int missionsCount)
    {
        // Both tweens restart from their first frame.
        descriptionTw.tweenFactor = 0f;
        gridWidgetTw.tweenFactor  = 0f;

        // One mission uses 760 by 260; any other count, zero included, uses 760 by 337.
        switch (missionsCount)
        {
            case 1:
                backSprite.SetDimensions(760, 260);
                break;
            default:
                backSprite.SetDimensions(760, 337);
                break;
        }
        
        
        // A new quest waits 0.2 plus 0.3 seconds and then fades in over 0.3 seconds; otherwise a
        // zero duration makes both tweens jump straight to their end.
        if (QuestManager.instance.IsThisQuestIsNew(questId))
        {
            yield return new WaitForSeconds(waitAfterOpen);
            descriptionTw.duration = scrollTweenTime;
            gridWidgetTw.duration = scrollTweenTime;
            yield return new WaitForSeconds(0.3f);
            
            descriptionTw.PlayForward();
            gridWidgetTw.PlayForward();
        }
        else
        {
            descriptionTw.duration = 0f;
            gridWidgetTw.duration = 0f;
            descriptionTw.PlayForward();
            gridWidgetTw.PlayForward();
        }
        
        // The collider matches the background size, with its center shifted down by 25 or 55.
        switch (missionsCount)
        {
            case 1:
                collider.center = new Vector3(0, -25, 0);
                collider.size = new Vector3(760, 260, 0);
                break;
            default:
                collider.center = new Vector3(0, -55, 0);
                collider.size = new Vector3(760, 337, 0);
                break;
        }

        yield return null;
    }

    public void UpdatePersonage(int personageID)
    {
        // For example, character 7 loads "BigSprites/Quests/QuestPic_7".
        string pathToResource = "BigSprites/Quests/QuestPic_" + personageID.ToString();
        loadedPersonageSprite = Resources.Load<Sprite>(pathToResource);
        personageSprite.sprite2D = loadedPersonageSprite;
    }

    public void ClearViewOnDisable()
    {
        ClearSprite();
    }

    /// <summary>
    /// The reference is cleared before the asset is unloaded.
    /// </summary>
    private void ClearSprite()
    {
        personageSprite.sprite2D = null;
        Resources.UnloadAsset(loadedPersonageSprite);
    }
    
    /// <summary>
    /// Resetting here makes the next enable play the fade from the start.
    /// </summary>
    private void OnDisable()
    {
        descriptionTw.ResetToBeginning();
        gridWidgetTw.ResetToBeginning();
    }
}
