using UnityEngine;

namespace CustomLogger
{
    /// <summary>
    /// The game's logging front: Log, Warning and Error go to UnityEngine.Debug's matching call, with
    /// the logging object's type, a colour and a priority (see Logger). The context may be null.
    /// </summary>
    public static class DebugLogger
    {
        public static void Log(object message)
        {
            Log(null, message);
        }

        public static void Log(object message, LogColor color)
        {
            Log(null, message, color);
        }

        public static void Log(object context, object message, LogColor color = LogColor.none, LogPriority priority = LogPriority.Low)
        {
            Debug.Log(Logger.Format(context, message, color, priority));
        }

        public static void Warning(object context, object message, LogColor color = LogColor.none, LogPriority priority = LogPriority.Low)
        {
            Debug.LogWarning(Logger.Format(context, message, color, priority));
        }

        public static void Error(object context, object message, LogColor color = LogColor.none, LogPriority priority = LogPriority.Low)
        {
            Debug.LogError(Logger.Format(context, message, color, priority));
        }
    }
}
