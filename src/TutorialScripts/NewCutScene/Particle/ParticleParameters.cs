/*
 * Serializable effect settings: ParticleType name and world position, with zero meaning the
 * target's own.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Particle
{
    [Serializable]
    public class ParticleParameters : BaseParameters
    {
        public string ParticleName;
        public Vector3 Position = Vector3.zero;
    }
}
