namespace DragonBones
{
    /**
     * The ListenerDelegate for DragonBones.
     * @see DragonBones.EventObject
     */
    /// <private/>
    public delegate void ListenerDelegate<T>(string type, T eventObject);
}
