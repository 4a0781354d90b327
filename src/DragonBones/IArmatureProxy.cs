namespace DragonBones
{
    /**
     * An interface for armature proxy.
     */
    public interface IArmatureProxy : IEventDispatcher<EventObject>
    {
        /** @private */
        void DBInit(Armature armature);
        
        /** @private */
        void DBClear();

        /** @private */
        void DBUpdate();
        
        /**
         * Dispose the instance and it's references.
         */
        void Dispose(bool disposeProxy);

        /**
         * The armature that wrapped by the instance.
         */
        Armature armature { get; }

        /**
         * The animation player.
         */
        Animation animation { get; }
    }
}
