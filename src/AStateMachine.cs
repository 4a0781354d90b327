/*
 * Keeps a current state and runs the callback registered for it each time a state is assigned
 * through CurState. Subclasses create the callback dictionary in Init, choose transitions in
 * SetState and use CheckDefault to name a state in which dispatch is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StateMachine;
using UnityEngine;

public abstract class AStateMachine<T> : IStateMachine<T> where T : IConvertible
{
    protected T _state;
    /// <summary>
    /// Null until Init runs and set to null again by Reset, so registering or dispatching needs
    /// Init first.
    /// </summary>
    protected Dictionary<T, StateCallback> _callbacks;

    protected AStateMachine() { }

    #region Methods

    public void InitCallbackForState(T state, StateCallback callback)
    {
        // Registering the same state twice replaces its callback instead of failing on a duplicate
        // key.
        if (_callbacks.ContainsKey(state))
        {
            _callbacks.Remove(state);
        }
        _callbacks.Add(state, callback);
    }

    #region Methods

    /// <summary>
    /// Switch value and call callback
    /// </summary>
    /// <param name="state"></param>
    public virtual void SetState(T state)
    {
    }

    /// <summary>
    /// Set value state
    /// </summary>
    /// <param name="value">State to set</param>
    private void SetNewLocalState(T value)
    {
        CurState = value;
    }

    # endregion

    #endregion

    public T CurState
    {
        get { return _state; }
        set
        {
            _state = value;
            EventHandler();
        }
    }

    #region States

    protected virtual void Init()
    {
        _callbacks = new Dictionary<T, StateCallback>();
    }

    public virtual void Reset()
    {
        _callbacks = null;
    }

    private void OnAction(T state)
    {
        StateCallback action = _callbacks[state];
        if (action != null)
            action();
    }

    /// <summary>
    ///     All variants that are to be checked  must be here
    /// </summary>
    protected virtual bool CheckDefault()
    {
        return false;
    }

    #endregion

    private void EventHandler()
    {
        // This check runs before _callbacks is read, so Reset can null the dictionary and then
        // assign the skipped state without error.
        if (CheckDefault()) return;
        var result = _callbacks.Keys.Where(state => CurState.Equals(state));
        foreach (var action in result)
        {
            OnAction(action);
        }
    }

    bool apd(T state)
    {
        return CurState.Equals(state);
    }
}
