/*
 * An observer that handles unit events, lists the event types it subscribes to, and can report
 * that an event should be skipped.
 */
using System.Collections;
using System.Collections.Generic;

namespace GlobalObserver
{
    public interface IObserver
    {
        void HandleEvent(Unit unit, UnitEventType type);
        IList<UnitEventType> GetListForSubscribe();
        bool CheckForSkip(Unit unit, UnitEventType type);
    }
}
