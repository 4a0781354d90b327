namespace StateMachine
{
    /// <summary>
    /// Moving an object: Default once enabled, FromShop while placing a bought item, Translate
    /// while moving a placed one. Disabled (the value before Default) runs no callbacks.
    /// </summary>
    public enum TranslateState
    {
        Disabled,
        Default,
        FromShop,
        Translate
    }
}
