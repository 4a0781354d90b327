/*
 * Serializable settings for one order material: its sid, count range, energy, experience and coin
 * coefficients, description and tier. The tier runs from the EASY to VERY_HARD constants and
 * starts at EASY.
 */
using CustomLogger;
using UnityEngine;
using LitJson;

[System.Serializable]
public class OrderParameters
{
    public const int EASY = 1;
    public const int MEDIUM = 2;
    public const int HARD = 3;
    public const int VERY_HARD = 4;

    public int materialSid;
    public int countFrom;
    public int countTo;
    public int materialEnergy;
    public float expCoof;
    public float coinsCoof;
    public string description = string.Empty;
    public int tier = EASY;
}
