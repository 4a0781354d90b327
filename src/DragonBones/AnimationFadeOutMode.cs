using System;

namespace DragonBones
{
    /**
     * The mode to fade out the animation state.
     */
    public enum AnimationFadeOutMode
    {
        /**
         * Do not fade out any animation states.
         */
        None               = 0,
        /**
         * Fade out the animation states of the same layer.
         */

        SameLayer          = 1,
        /**
         * Fade out the animation states of the same group.
         */

        SameGroup          = 2,
        /**
         * Fade out the animation states of the same layer and group.
         */

        SameLayerAndGroup  = 3,
        /**
         * Fade out of all animation states.
         */
        All                = 4,
        /**
         * Does not replace the animation state with the same name.
         */
        Single             = 5
    }
}
