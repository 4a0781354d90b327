/*
 * Maps one controller ID to its events, each listing quest IDs, as QuestIndexDataParser builds
 * them.
 */
using System;
using System.Linq;
using UnityEngine;

namespace GameDataModel {
    [Serializable]
    public class QuestIndexData {
        public string controllerID;
        public QuestEventData[] eventsData;

        /// <summary>
        /// SingleOrDefault throws InvalidOperationException if more than one entry has this event
        /// name.
        /// </summary>
        public int[] GetEventQuests(string _event) {
            QuestEventData eventData = eventsData.SingleOrDefault(ev => ev._event == _event);
            return eventData.qIds;
        }
    }

    [Serializable]
    public class QuestEventData {
        public string _event;
        public int[] qIds;
    }
}
