namespace StateMachine
{
    /// <summary>
    /// Facebook start-up: Init, then the "me" and friends results in either order, then
    /// FBComplete. Disabled (the value before Init) ignores results.
    /// </summary>
    public enum FacebookState
    {
        Disabled,
        Init,
        FBMeComplete,
        FBFriendsComplete,
        FBComplete
    }
}
