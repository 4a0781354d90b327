/*
 * Serializable pair of a material sid and its required count.
 */
using System;

[Serializable]
public class OrderRequireVO
{
    public int sid;
    public int count;

    public OrderRequireVO(int sid, int count)
    {
        this.sid = sid;
        this.count = count;
    }
}
