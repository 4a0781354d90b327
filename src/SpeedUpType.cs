/*
 * Speed-up modes: start from the beginning or from the current position, optionally updating the
 * value and the label.
 */
using UnityEngine;

public enum SpeedUpType
{
    FromStartWithoutUpdate,
    FromCurrentPosWithoutUpdate,
    FromCurrentPosUpdateValue,
    FromCurrentPosUpdateValueAndLabel,
}
