using Personages;
using UnityEngine;

namespace WorkerFeed
{
    /// <summary>
    /// A row of the worker feed window, showing one worker (or an empty slot).
    /// </summary>
    public interface IWorkerFeedItem
    {
        string PharseLocaleKey { set; }
        Vector3 FoodFlyFromPosition { set; }
        void Initialization(PersonageController personage);
        void Tick();
        void Highlight();
        void PlayAppearAnimation();
    }
}
