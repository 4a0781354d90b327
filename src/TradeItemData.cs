/*
 * Plain data holder for one trade order: item sid and count, an urgency value, coin and experience
 * rewards, and a time value. The constructor copies each argument into its field.
 */
using UnityEngine;

public class TradeItemData {

    public int id;
    public int itemSid;
    public int itemCount;
    public int urgent;
    public int coinsReward;
    public int expReward;
    public int openTime;//timeend


    public TradeItemData(int id, int itemSid, int itemCount, int urgent, int coinsReward, int expReward, int openTime)
    {
        this.id = id;
        this.itemSid = itemSid;
        this.itemCount = itemCount;
        this.urgent = urgent;
        this.coinsReward = coinsReward;
        this.expReward = expReward;
        this.openTime = openTime;
    }
}
