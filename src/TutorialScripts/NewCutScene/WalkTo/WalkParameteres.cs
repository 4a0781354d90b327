/*
 * Serializable walk settings: the destination tile and final facing, plus Teleport, which selects
 * HeroWalkTo (the default) over WalkToCustom. Also holds the animation trigger names that
 * WalkToCustom uses.
 */
namespace TutorialScripts.NewCutScene.WalkTo
{
    using System;
    using UnityEngine;

    [Serializable]
    public class WalkParameteres : BaseParameters
    {
        public FinishDirection FinishDir;

        public Vector2 MoveToTile = Vector2.zero;

        public bool Teleport = true;

        public string FaceAnimTriggerName = string.Empty;
        public string BackAnimTriggerName = string.Empty;

        public WalkParameteres() : base(){ }
    }
}
