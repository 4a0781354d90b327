/*
 * Serializable settings for TweenAct: which property to tween, the target vector for Position or
 * Scale, the target alpha, and the duration in seconds.
 */
namespace TutorialScripts.NewCutScene.Tween
{
    using System;
    using UnityEngine;

    [Serializable]
    public class TweenParameters : BaseParameters
    {
        public TweenType TweenTypeName;

        public Vector3 ToVector3;

        public float ToValue;

        public float Time = 2.5f;

        public enum TweenType
        {
            /// <summary>
            /// NaN makes TweenAct complete without tweening.
            /// </summary>
            NaN, 
            Alpha, 
            Position, 
            Scale
        }
    }
}
