/*
 * Positions four corner arrow sprites around a grid. Awake records each arrow's half sprite size
 * in world units and collapses the arrows to the centre. SetSize then pushes each arrow out by its
 * half size plus a quarter of the grid's extent along one diagonal axis.
 */
using UnityEngine;

public class UnitCellGridArrows : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer arrowTopLeft;
    
    [SerializeField]
    private SpriteRenderer arrowTopRight;
    
    [SerializeField]
    private SpriteRenderer arrowBottomLeft;
    
    [SerializeField]
    private SpriteRenderer arrowBottomRight;

    private Vector2 _initArrowTopLeftWorldSize;
    private Vector2 _initArrowTopRighWorldSize;
    private Vector2 _initArrowBottomLeftWorldSize;
    private Vector2 _initArrowBottomRightWorldSize;

    public void Awake()
    {
        _initArrowTopLeftWorldSize = GetSpriteWorldSize(arrowTopLeft.sprite);
        _initArrowTopRighWorldSize = GetSpriteWorldSize(arrowTopRight.sprite);
        _initArrowBottomLeftWorldSize = GetSpriteWorldSize(arrowBottomLeft.sprite);
        _initArrowBottomRightWorldSize = GetSpriteWorldSize(arrowBottomRight.sprite);
        SetSize(Vector2.zero, Vector2.zero);
    }

    public void SetSortingOrder(int spriteSortOrder)
    {
        arrowTopLeft.sortingOrder = spriteSortOrder;
        arrowTopRight.sortingOrder = spriteSortOrder;
        arrowBottomLeft.sortingOrder = spriteSortOrder;
        arrowBottomRight.sortingOrder = spriteSortOrder;
    }
    
    public void SetSize(Vector2 newSize, Vector2 cellSize)
    {
        // Example: newSize (2,3) and cell (0.44,0.24) give topLeft (0.22,0.12) and topRight
        // (0.33,0.18).
        var topLeftNewSize = new Vector2(newSize.x * cellSize.x, newSize.x * cellSize.y) / 4;
        var topRightNewSize = new Vector2(newSize.y * cellSize.x, newSize.y * cellSize.y) / 4;
        
        // Axes cross: top-left and bottom-right move by the newSize.y offset, top-right and
        // bottom-left by the newSize.x offset.
        arrowTopLeft.transform.localPosition = new Vector3(-_initArrowTopLeftWorldSize.x - topRightNewSize.x,
            _initArrowTopLeftWorldSize.y + topRightNewSize.y, 0);
        
        arrowTopRight.transform.localPosition = new Vector3(_initArrowTopRighWorldSize.x + topLeftNewSize.x,
            _initArrowTopRighWorldSize.y + topLeftNewSize.y, 0);
        
        // The two-argument Vector3 leaves z at 0, matching the other arrows.
        arrowBottomLeft.transform.localPosition = new Vector3(-_initArrowBottomLeftWorldSize.x - topLeftNewSize.x,
            -_initArrowBottomLeftWorldSize.y - topLeftNewSize.y);
        
        arrowBottomRight.transform.localPosition = new Vector3(_initArrowBottomRightWorldSize.x + topRightNewSize.x,
            -_initArrowBottomRightWorldSize.y - topRightNewSize.y, 0);
    }

    public Vector2 GetSpriteWorldSize(Sprite sprite)
    {
        // Halved, so the value is the half-extent used as each arrow's offset from the centre.
        return sprite.rect.size / sprite.pixelsPerUnit / 2;
    }
}
