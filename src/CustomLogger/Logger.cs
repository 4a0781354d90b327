/*
 * Builds each DebugLogger line from up to three parts. An upper-case priority tag comes first,
 * unless the priority is Low. Next comes the name of the logging object's type, and then the
 * message. The message is wrapped in a rich-text colour tag when ColorHex gives a hex code for the
 * colour. The spelling aliases in LogColor share their value with the first spelling, so they
 * reach the same case.
 */
using System.Text;

namespace CustomLogger
{
    /// <summary>
    /// Builds DebugLogger's lines: the priority when above Low, the type of the object that logs,
    /// and the message in the console's rich-text colour tag.
    /// </summary>
    public static class Logger
    {
        internal static string Format(object context, object message, LogColor color, LogPriority priority)
        {
            var line = new StringBuilder();
            // Aliases such as LOW equal Low and so add no tag either.
            if (priority != LogPriority.Low)
            {
                // Upper-casing gives the same tag whichever alias name ToString picks: high and
                // HIGH both print [HIGH].
                line.Append('[').Append(priority.ToString().ToUpperInvariant()).Append("] ");
            }
            if (context != null)
            {
                line.Append('[').Append(context.GetType().Name).Append("] ");
            }

            // A null message prints as the word null, so ToString is never called on null.
            string text = message == null ? "null" : message.ToString();
            string hex = ColorHex(color);
            if (hex == null)
            {
                line.Append(text);
            }
            else
            {
                // For example, red and "hi" give <color=#ff0000>hi</color>.
                line.Append("<color=#").Append(hex).Append('>').Append(text).Append("</color>");
            }
            return line.ToString();
        }

        /// <summary>
        /// Null for none: the line keeps the console's own colour.
        /// </summary>
        private static string ColorHex(LogColor color)
        {
            switch (color)
            {
                case LogColor.red: return "ff0000";
                case LogColor.blue: return "0000ff";
                case LogColor.yellow: return "ffff00";
                case LogColor.cyan: return "00ffff";
                case LogColor.magenta: return "ff00ff";
                case LogColor.orange: return "ffa500";
                case LogColor.Green: return "008000";
                case LogColor.purple: return "800080";
                case LogColor.violet: return "ee82ee";
                case LogColor.sea: return "2e8b57";
                case LogColor.gray: return "808080";
                case LogColor.BLACK: return "000000";
                case LogColor.WHITE: return "ffffff";
                case LogColor.OLIVE: return "808000";
                case LogColor.LightBlue: return "add8e6";
                case LogColor.Mystic: return "e2e8ed";
                case LogColor.Panther: return "161616";
                // Reached by none and by any value not listed above, which leaves the line
                // uncoloured.
                default: return null;
            }
        }
    }
}
