/*
 * Looks up sprites by name for UI and world objects, and fits sprites into size limits.
 * InitializeSpriteManager must run before any lookup. It indexes three serialized sprite lists
 * into name-keyed dictionaries and loads the storage data that GetSprite uses to turn a sid into a
 * preview name. The static helpers resize NGUI sprites through their aspect-ratio modes, or
 * compute a uniform scale for SpriteRenderer objects.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SpriteManager : MonoBehaviour
{
    private static SpriteManager _instance;

    /// <summary>
    /// Found in the scene on first access and cached afterwards.
    /// </summary>
    public static SpriteManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<SpriteManager>();

            return _instance;
        }
    }

    [SerializeField] private List<Sprite> materialsSprites;
    [SerializeField] private List<Sprite> shopSprites;
    [SerializeField] private List<Sprite> otherPreviewsSprites;
    [SerializeField] private List<Sprite> territoriesSprites;
    
    public Dictionary<string, Sprite> materials = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> shop = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> otherPreviews = new Dictionary<string, Sprite>();
    
    public Sprite arrowSprite;
    
    private GameDataModel.StorageDataModel storageData;

    /// <summary>
    /// Dictionary.Add throws on a repeated name, so the first sprite with a name is kept and later
    /// ones only log a warning; a second call logs every sprite again.
    /// </summary>
    public void InitializeSpriteManager()
    {
        storageData = GameData.GetModel<GameDataModel.StorageDataModel>();
        
        foreach (var sprite in materialsSprites)
        {
            try
            {
                materials.Add(sprite.name, sprite);
            }
            catch
            {
                Debug.LogWarning(sprite.name + " is already exist");
            }
        }
        
        foreach (var sprite in shopSprites)
        {
            try
            {
                shop.Add(sprite.name, sprite);
            }
            catch
            {
                Debug.LogWarning(sprite.name + " is already exist");
            }
        }
        
        foreach (var sprite in otherPreviewsSprites)
        {
            try
            {
                otherPreviews.Add(sprite.name, sprite);
            }
            catch
            {
                Debug.LogWarning(sprite.name + " is already exist");
            }
        }
    }

    public Sprite GetMaterialSpriteByName(string preview)
    {
        if (materials.ContainsKey(preview))
        {
            return materials[preview];
        }

        return null;
    }
    
    public Sprite GetShopSpriteByName(string preview)
    {
        if (shop.ContainsKey(preview))
        {
            return shop[preview];
        }

        return null;
    }
    
    public Sprite GetOtherPreviewSpriteByName(string preview)
    {
        if (otherPreviews.ContainsKey(preview))
        {
            return otherPreviews[preview];
        }

        return null;
    }

    /// <summary>
    /// If the storage lookup throws, a warning is logged and the search goes on with the initial
    /// empty name. Dictionaries are checked shop, then materials, then other previews, so a name
    /// present in several returns the shop sprite.
    /// </summary>
    public Sprite GetSprite(int sid)
    {
        var preview = string.Empty;

        try
        {
            preview = storageData.GetPreview(sid);
        }
        catch
        {
            Debug.LogWarning("NO PREVIEW");
        }

        if (preview == null)
        {
            return null;
        }

        if (shop.ContainsKey(preview))
        {
            return shop[preview];
        }

        if (materials.ContainsKey(preview))
        {
            return materials[preview];
        }

        if (otherPreviews.ContainsKey(preview))
        {
            return otherPreviews[preview];
        }

        return null;
    }
    
    /// <summary>
    /// Always resizes, up or down. After snapping to native pixel size, a taller sprite gets height
    /// maxHeight and a wider or square one gets width maxWidth. The aspect source is set to that
    /// side, so the other dimension follows the sprite's proportions.
    /// </summary>
    public static void MakeSpritePerfectBigger(UIBasicSprite spriteToRemake, int maxWidth = 10, int maxHeight = 10)
    {
        spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        spriteToRemake.MakePixelPerfect();
        
        if (spriteToRemake.height > spriteToRemake.width)
        {
            spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            spriteToRemake.SetDimensions(10, maxHeight);
        }
        else
        {
            spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            spriteToRemake.SetDimensions(maxWidth, 10);
        }
    }

    public static void MakeSpritePerfect(UIBasicSprite spriteToRemake, int maxWidth = 10, int maxHeight = 10)
    {
        spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        spriteToRemake.MakePixelPerfect();
        // Only oversize sprites are shrunk. The cross-multiplied test compares height/maxHeight
        // with width/maxWidth without dividing; for 200 by 100 with limits 100 by 100 it gives
        // 10000 against 20000, so width decides.
        if (spriteToRemake.height > maxHeight || spriteToRemake.width > maxWidth)
        {
            if (spriteToRemake.height * maxWidth > spriteToRemake.width * maxHeight)
            {
                spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                spriteToRemake.SetDimensions(10, maxHeight);
            }
            else
            {
                spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                spriteToRemake.SetDimensions(maxWidth, 10);
            }
        }
    }
    
    public static void MakeSpritePerfect(SpriteRenderer spriteRenderToRemake, int maxWidth = 100, int maxHeight = 100)
    {
        Vector2 spriteScale = GetScaleSpriteObjectPerfect(spriteRenderToRemake, maxWidth, maxHeight);

        spriteRenderToRemake.transform.localScale = spriteScale;
    }
    
    /// <summary>
    /// Returns a per-axis scale that fits the sprite's pixel size inside the limits while keeping
    /// its proportions, or 1,1 if it already fits. For 400 by 200 with limits 100, div is 2, the
    /// size becomes 100 by 50 and the scale is 0.25 on both axes. For 50 by 300 the width branch is
    /// skipped, the height becomes 100 and the width about 16.7, giving a scale of one third.
    /// </summary>
    public static Vector2 GetScaleSpriteObjectPerfect(SpriteRenderer spriteRender, int maxWidth = 100, int maxHeight = 100)
    {
        Vector2 curentSize = GetSpriteSize(spriteRender);
        float width = curentSize.x;
        float height = curentSize.y;

        Vector2 correctSize = curentSize;
        
        float div = width / height;

        if (width > maxWidth)
        {
            correctSize.x = maxWidth;
            
            correctSize.y = maxWidth / div;

            // Fitting the width can still leave the height over its limit, so the height is refit
            // and the width follows.
            if (correctSize.y > maxHeight)
            {
                correctSize.y = maxHeight;
                correctSize.x = maxHeight * div;
            }
        }
        else if (height > maxHeight)
        {
            correctSize.y = maxHeight;
            correctSize.x = maxHeight * div;
        }

        return new Vector2(correctSize.x / curentSize.x, correctSize.y / curentSize.y);
    }

    /// <summary>
    /// Sizes come from the sprite's rect in pixels; with worldScaling they are multiplied by
    /// pixelsPerUnit.
    /// </summary>
    public static Vector2 GetSpriteSize(SpriteRenderer sprite, bool worldScaling = false)
    {
        if (worldScaling == true)
        {
            return sprite.sprite.rect.size * sprite.sprite.pixelsPerUnit;
        }
        else
        {
            return sprite.sprite.rect.size;
        }
    }
}
