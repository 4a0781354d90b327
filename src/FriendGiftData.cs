/*
 * Keeps per-friend gift state: the free gift count, its refresh time and, for each action kind,
 * the time after which that action is allowed again. AddAction moves an action's time to tomorrow,
 * adding the entry if it is missing. CheckAction reports an action usable when it has no entry or
 * when its stored time has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class FriendGiftData
{
    public enum friendActions
    {
        CASTLE, FAIR, NULL
    }

    public string friendId;
    public string friendName;
    public int freeGifts;
    public int refreshTime;

    public Dictionary<friendActions, int> actionDic;

    public FriendGiftData(string friendId, string friendName, int freeGifts, int refreshTime, Dictionary<friendActions, int> _actionDic)
    {
        this.friendId = friendId;
        this.friendName = friendName;
        this.freeGifts = freeGifts;
        this.refreshTime = refreshTime;
        this.actionDic = _actionDic;
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws for any name other than CASTLE, FAIR or NULL.
    /// </summary>
    public static friendActions getEnumAction(string id)
    {
        return (friendActions)Enum.Parse(typeof(friendActions), id);
    }

    public void AddAction(friendActions action)
    {
        if (!actionDic.ContainsKey(action))
        {
            actionDic.Add(action, UnixTime.instance.GetTommorowTime());
        }
        else
        {
            RefreshAction(action);
        }
    }

    public bool CheckAction(friendActions action)
    {
        if (actionDic.ContainsKey(action))
        {
            // The comparison is strict, so a stored time equal to now still blocks the action.
            if (actionDic[action] < UnixTime.instance.GetNowTime())
            {
                return true;
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    private void RefreshAction(friendActions action)
    {
        if (actionDic.ContainsKey(action))
        {
            actionDic[action] = UnixTime.instance.GetTommorowTime();
        }
    }
}
