/*
 * Plain data passed from the mining parser to the mining view.
 */
using UnityEngine;

public class MiningWindowVO
{
    public string Name { get; set; }
    public Sprite MaterialIco { get; set; }
    public int IncreasePerTimePeriod { get; set; }
    public int MaxCapacity { get; set; }
}
