namespace DragonBones
{
    /**
     * An interface for updating the object and it's sub-objects. An IAnimateble instance can added by WorldClock instance.
     */
    public interface IAnimatable
    {
        /**
         * Update the animation using this method typically in an ENTER_FRAME Event or with a Timer.
         */
        void AdvanceTime(float passedTime);
        
        /**
         * The instance of WorldClock that contain the animatable object.
         */
        WorldClock clock
        {
            // Has a setter, so the owning WorldClock can be assigned from outside the object.
            get;
            set;
        }
    }
}
