/*
 * Fills a bubble's icon, name and text labels. The icon is loaded from Resources by path and kept
 * in loadedSprite so UnloadResources can release the same asset.
 */
using UnityEngine;

public class DialogItemView : MonoBehaviour
{

    [SerializeField]
    private Sprite loadedSprite = default;
    [SerializeField]
    private UI2DSprite characterIco = default;
    [SerializeField]
    private UILabel characterNameLabel = default;
    [SerializeField]
    private UILabel dialogTextLabel = default;

    public void SetCharacterIco(string characterSpriteName)
    {
        // Resources.Load returns null when nothing exists at the path, which leaves the icon
        // empty.
        loadedSprite = Resources.Load<Sprite>(characterSpriteName);
        characterIco.sprite2D = loadedSprite;
    }

    public void SetCharacterName(string characterName)
    {
        characterNameLabel.text = characterName;
    }

    public void SetDialogText(string dialogText)
    {
        dialogTextLabel.text = dialogText;
    }

    /// <summary>
    /// Unloads the sprite from the last SetCharacterIco call and detaches it from the icon.
    /// </summary>
    public void UnloadResources()
    {
        Resources.UnloadAsset(loadedSprite);
        characterIco.sprite2D = null;
    }

}
