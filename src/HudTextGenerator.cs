/*
 * Puts a detached text near the pointer, offset from a target transform, with a fixed hex color
 * and character size 0.04.
 */
using UnityEngine;

public class HudTextGenerator
{
    public static void GenerateHudText(SpriteRenderer TargetSpriteRenterer, string Message, bool MoveUp = false)
    {
        if (TargetSpriteRenterer == null)
        {
            return;
        }

        // The text's sorting order ends up 5 above this one.
        int spriteSortingOrder = TargetSpriteRenterer.sortingOrder;
        
        GenerateHudText(TargetSpriteRenterer.transform, Message, MoveUp, spriteSortingOrder);
    }

    public static void GenerateHudText(Transform TargetTransform, string Message, bool MoveUp = false, int SortingOrder = 1)
    {
        if (TargetTransform == null)
        {
            return;
        }

        Color textColor = Colors.HexToColor("e1826dff");

        Vector3 mousePos = InputController.InputPosition;
        // Depth 10 makes ScreenToWorldPoint return a point 10 units in front of the main camera.
        mousePos.z = 10;
        Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePos);
        Vector3 localOffset = mouseWorldPos - TargetTransform.position;

        Vector3 offset = localOffset;
        GameObject textGO = HUDText.CreateTextUnparent(Message, SortingOrder, offset, TargetTransform, MoveUp);
        textGO.transform.localPosition -= new Vector3(5f, 0, 0);

        HUDText.SetTextParams(textGO, textColor, 0.04f);
    }
}
