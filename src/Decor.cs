/*
 * Decoration unit that duplicates itself at most once beside its own position. Start marks decor
 * already placed in the world as duplicated, so only pieces from the shop or stock can trigger
 * CheckForDuplicate. A run of that method either asks DuplicateManager for a copy and records the
 * achievement, or restores the full interface.
 */
using UnityEngine;

public class Decor : Unit, IDuplicated
{
    protected SpriteRenderer sr;

    public static short curLayerTile = short.MinValue;

    public override void Start()
    {
        base.Start();
        if (replace != null)
        {
            if (!replace.fromShopOrStock)
            {
                replace.duplicatedDecor = true;
            }
        }
    }

    public override bool OnHelp(object param)
    {
        base.OnHelp(param);

        HighlightUtil.MarkWithArrow(gameObject);

        return true;
    }

    public override void Clicked() { }

    public override void CheckForDuplicate()
    {
        Replace replace = GetComponent<Replace>();

        if (Replace.isDecor(sid) && !replace.isTile && !replace.duplicatedDecor)
        {
            // The offset depends on rotation: 1 shifts x by the length, -1 shifts y back by the
            // width, other values add nothing. Position (3,4) with size (2,1) and rotation 1 gives
            // (5,4).
            Vector2 gridPos = replace.positionInGrid + new Vector2(rotation == 1 ? lengthXwidth.x : 0, rotation == -1 ? -lengthXwidth.y : 0);
            Vector2Int duplicatePos = new Vector2Int((int)gridPos.x, (int)gridPos.y);

            // The two calls differ only in their fourth argument, chosen by whether the stock
            // holds this sid.
            if (Stock.instance.CheckMaterial(sid))
            {
                DuplicateManager.instance.DuplicateUnit(duplicatePos, true, sid, sid, replace.priceCount, rotation);
            }
            else
            {
                DuplicateManager.instance.DuplicateUnit(duplicatePos, true, sid, 2, replace.priceCount, rotation);
            }

            // These flags make later calls take the else branch.
            replace.isStart = true;
            replace.duplicatedDecor = true;

            GameServicesManager.instance.ReportAchievementProgress(AchievementType.Decor, 1);
        }
        else
        {
            InterfaceManager.instance.SwitchInterface(InterfaceState.Full, true);
        }
    }
}
