/*
 * Serializable pair of an item sid and its count, set by the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class TreasuresItemVO
{
    public int sid;
    public int count;

    public TreasuresItemVO(int sid, int count)
    {
        this.sid = sid;
        this.count = count;
    }
}
