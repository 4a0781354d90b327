/*
 * Groups observers into entries by unit event type, each entry holding a list, and looks lists up
 * by type.
 */
using System.Collections.Generic;
using System.Linq;

namespace GlobalObserver
{
    public class SubscriberModel
    {
        public UnitEventType Type;
        public List<IObserver> ObserversList;
    }

	public class ObserversModel
	{
        private List<SubscriberModel> _observersList;

        private void CheckForNull()
        {
			if (_observersList == null)
			{
				_observersList = new List<SubscriberModel>();
			}
        }

		/// <summary>
		/// Returns true only when o was appended to the first entry for this type.
		/// </summary>
		private bool AddObserverToExists(UnitEventType type, IObserver o)
        {
			foreach (var item in _observersList.Where(model => model.Type == type))
            {
				if (item.ObserversList.Contains(o))
                {
					return false;
                }
				item.ObserversList.Add(o);
				return true;
            }
			return false;
        }

		private void AddObserverNotExist(UnitEventType type, IObserver o)
        {
			var model = new SubscriberModel()
            {
				ObserversList = new List<IObserver>(),
                Type = type
            };
			model.ObserversList.Add(o);
	
			_observersList.Add(model);
        }

		/// <summary>
		/// Otherwise a new entry is made for the type, holding just o.
		/// </summary>
		public void AddObserver(UnitEventType type, IObserver o)
		{
			CheckForNull();
			if (AddObserverToExists(type, o))
			{    
				return;
			}

			AddObserverNotExist(type, o);
		}


		/// <summary>
		/// Returns the first matching entry's own list, not a copy, or null when the type has no
		/// entry; callers must check for null.
		/// </summary>
		public List<IObserver> GetObserversList(UnitEventType type)
		{
			CheckForNull();
			return _observersList
							.Where(model => model.Type == type)
							.Select(model => model.ObserversList)
                            .FirstOrDefault();
        }

	}
}
