/*
 * Internal kind codes for armatures, displays and bounding boxes. Each enum sets None to -1, so a
 * field left at the default 0 reads as Armature, Image or Rectangle, not as None.
 */
using UnityEngine;

namespace DragonBones
{
    /**
     * @internal
     * @private
     */
    public enum ArmatureType
    {
        None = -1,
        Armature = 0,
        MovieClip = 1,
        Stage = 2,
    }

    /**
     * @internal
     * @private
     */
    public enum DisplayType
    {
        None = -1,
        Image = 0,
        Armature = 1,
        Mesh = 2,
        BoundingBox = 3,
    }

    /**
	 * @internal
	 * @private
	 */
    public enum BoundingBoxType
    {
        None = -1,
        Rectangle = 0,
        Ellipse = 1,
        Polygon = 2,
    }
}
