/*
 * Subject side of an observer pattern: it registers and removes observers and notifies them of
 * unit events.
 */
namespace GlobalObserver
{
    public interface IObservable
    {
        void AddObserver(IObserver o);
        void RemoveObserver(IObserver o);
        void Notify(Unit unit, UnitEventType type);
    }
}
