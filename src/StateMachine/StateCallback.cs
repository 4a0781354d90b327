namespace StateMachine
{
    /// <summary>
    /// Run when a state machine enters the state it is registered for.
    /// </summary>
    public delegate void StateCallback();
}
