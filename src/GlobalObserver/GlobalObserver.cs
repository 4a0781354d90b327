/*
 * Routes unit events to observers through one shared instance: AddObserver files an observer under
 * every event type it asks for, and Notify hands a unit event to each observer of that type that
 * does not ask to skip it.
 */
using System.Linq;

namespace GlobalObserver
{
	public class GlobalObserver : IObservable
    {
		private static readonly GlobalObserver instance;
		private ObserversModel _observersList;

		static GlobalObserver()
		{
			instance = new GlobalObserver();
		}

		private GlobalObserver()
        {
        }
        
        public static GlobalObserver Instance
        {
			get
			{
				return instance;
			}
        }

		/// <summary>
		/// Creates the model on first use by either AddObserver or Notify.
		/// </summary>
		private void CheckForNull()
        {
			if (_observersList == null)
            {
				_observersList = new ObserversModel();
            }
        }

        public void AddObserver(IObserver o)
        {
			CheckForNull();
            var typeList = o.GetListForSubscribe();
			foreach (var type in typeList)
            {
				_observersList.AddObserver(type, o);
            }
        }

		public void RemoveObserver(IObserver o)
        {
			throw new System.NotImplementedException();
        }

        public void Notify(Unit unit, UnitEventType type)
        {
			CheckForNull();
			var observersForSubscibtion = _observersList.GetObserversList(type);
            if (observersForSubscibtion == null)
            {
                return;
            }
            // The query is deferred, so CheckForSkip runs for each observer just before its
            // HandleEvent, not for all of them up front.
            var observers = observersForSubscibtion
                                .Select(observer => new { observer, skip = observer.CheckForSkip(unit, type) })
                                .Where(a => !a.skip)
                                .Select(a => a.observer);
            foreach (var observer in observers)
            {
                observer.HandleEvent(unit, type);
            }
        }
    }
}
