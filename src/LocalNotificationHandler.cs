/*
 * Turns a NotificationData into a call on the native LocalNotification API through a lazily
 * created shared instance: it unpacks the fields, converts each NotificationAction into a
 * LocalNotification.Action, and sends either a one-off or a repeating notification by id.
 * Cancelling goes straight to LocalNotification, for one id or for all.
 */
using DrabeBex.Local;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationHandler : ILocalNotificationHandler
{
    static LocalNotificationHandler _instance = null;

    private LocalNotificationHandler()
    {
    }

    public static LocalNotificationHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocalNotificationHandler();
            }
            return _instance;
        }
    }

    public void SendNotification(int id, NotificationData notificationData)
    {
        // Delays stay in milliseconds, as NotificationData stores them.
        long delay = notificationData.Delay_ms;
        long timeout = notificationData.RepeatTimeout_ms;
        string title = notificationData.Title;
        string message = notificationData.Message;
        Color32 bgColor = notificationData.BgColor;
        bool sound = notificationData.Sound;
        bool vibrate = notificationData.Vibrate;
        bool lights = notificationData.Lights;
        // The large icon name is what is passed as the icon.
        string icon = notificationData.IconLargeName;
        string soundName = notificationData.SoundName;
        // Every notification goes to the channel named "default".
        string channel = "default";

        var actions = notificationData.Actions;
        List<LocalNotification.Action> nativeActions = new List<LocalNotification.Action>();
        // Null Actions yield an empty array, not null, for the native call.
        if (actions != null)
        {
            foreach (var action in actions)
            {
                // Icon, Foreground and HandlerMethod are copied after construction through an
                // initializer.
                nativeActions.Add(new LocalNotification.Action(action.Identifier, action.Title, action.GameObject)
                {
                    Icon = action.Icon, Foreground = action.Foreground, HandlerMethod = action.HandlerMethod
                });
            }
        }

        // RepeatTimeout_ms is used only on the repeating path; a one-off send ignores it.
        if (notificationData.NeedRepeat)
        {
            LocalNotification.SendRepeatingNotification(id, delay, timeout, title, message, bgColor, sound, vibrate, lights, icon, soundName, channel, nativeActions.ToArray());
        }
        else
        {
            LocalNotification.SendNotification(id, delay, title, message, bgColor, sound, vibrate, lights, icon, soundName, channel, nativeActions.ToArray());
        }
    }

    public void SendNotification(int id, Hashtable notificationHashtableData)
    {
        throw new NotImplementedException("SendNotification method using Hashtable");
    }

    public void CancelNotification(int id)
    {
        LocalNotification.CancelNotification(id);
    }

    public void CancelAllNotifications()
    {
        LocalNotification.ClearNotifications();
    }
}
