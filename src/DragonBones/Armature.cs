/*
 * Tween easing kinds coded 0 to 5, and two sorting modes: by Z or by order.
 */
using UnityEngine;

namespace DragonBones
{
    public enum TweenType
    {
        None = 0,
        Line = 1,
        Curve = 2,
        QuadIn = 3,
        QuadOut = 4,
        QuadInOut = 5
    }

    public enum SortingMode
    {
        SortByZ,

        SortByOrder
    }
}
