/*
 * Fourteen blend modes with explicit codes 0 to 13; Normal is 0 and is therefore the default value
 * of a BlendMode field.
 */
using UnityEngine;

namespace DragonBones
{
    public enum BlendMode
    {
        Normal = 0,
        Add = 1,
        Alpha = 2,
        Darken = 3,
        Difference = 4,
        Erase = 5,
        HardLight = 6,
        Invert = 7,
        Layer = 8,
        Lighten = 9,
        Multiply = 10,
        Overlay = 11,
        Screen = 12,
        Subtract = 13
    }
}
