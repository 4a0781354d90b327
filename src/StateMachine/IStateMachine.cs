using System;

namespace StateMachine
{
    /// <summary>
    /// An enum state machine: setting a state runs the callback registered for it.
    /// </summary>
    public interface IStateMachine<T> where T : IConvertible
    {
        T CurState { get; set; }
        void SetState(T state);
        void InitCallbackForState(T state, StateCallback callback);
        void Reset();
    }
}
