/*
 * Holds a sprite id and message text sent with button view update events.
 */
using UnityEngine;

    public class ButtonUpdateParametr
    {
        public int sidForSprite { get; set; }
        public string messageText { get; set; }
    }
