/*
 * Serializable pair of a target local y and a tween duration, used by DialogItemComponent's moves.
 */
using System;

[Serializable]
public class PositionAndTime
{
    public float position = default;
    public float time = default;
}
