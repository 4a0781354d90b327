namespace DragonBones
{
    /**
     * The IEventDispatcher interface is the core interface of all event-related APIs.
     * It dispatch event to all registered listeners.
     * @see DragonBones.IArmatureProxy
     */
    public interface IEventDispatcher <T>
    {
        /**
         * Checks whether the object has any listeners registered for a specific type of event.
         */
        bool HasDBEventListener(string type);
        
        /**
         * Dispatches an event into the event flow.
         */
        void DispatchDBEvent(string type, T eventObject);
        
        /**
         * Registers an event listener object with an EventDispatcher object so that the listener receives notification of an event.
         */
        void AddDBEventListener(string type, ListenerDelegate<T> listener);

        /**
         * Removes a listener from the EventDispatcher object.
         */
        void RemoveDBEventListener(string type, ListenerDelegate<T> listener);
    }
}
