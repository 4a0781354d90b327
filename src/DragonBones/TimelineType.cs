/*
 * Timeline kinds grouped by code range: under 10 general, 10s bone, 20s slot, 30 IK, 40s
 * animation.
 */
namespace DragonBones
{
    public enum TimelineType
    {
        Action = 0,
        ZOrder = 1,
        BoneAll = 10,
        BoneTranslate = 11,
        BoneRotate = 12,
        BoneScale = 13,
        SlotDisplay = 20,
        SlotColor = 21,
        SlotFFD = 22,
        IKConstraint = 30,
        AnimationTime = 40,
        AnimationWeight = 41
    }
}
