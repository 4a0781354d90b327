/*
 * Serializable record pairing a retention item with a start time, both set by the constructor.
 */
using System;

[Serializable]
public class RetentionSave {
    [UnityEngine.SerializeField]
    public int RetentionItem;
    [UnityEngine.SerializeField]
    public int StartTime;
    public RetentionSave(int retentionItem, int startTime)
    {
        RetentionItem = retentionItem;
        StartTime = startTime;
    }

}
