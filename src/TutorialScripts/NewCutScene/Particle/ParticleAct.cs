/*
 * Spawns a named particle effect on a tutorial target. Execute parses ParticleName into a
 * ParticleType and generates the effect under the target's transform. It either moves the target
 * to Position first or leaves it where it stands. It signals the sequence at once, without waiting
 * for the effect.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Particle
{
    public class ParticleAct : BaseAct
    {
        private Camera mainCamera;

        private ParticleParameters _particleParameters;

        public override void Execute(BaseParameters parameters)
        {
            mainCamera = Camera.main;
            base.Execute(parameters);
            if (this.parameters.Target == null) { Complete(); return; }

            // This is a direct cast, so parameters of another type throw InvalidCastException
            // rather than yielding null.
            _particleParameters = (ParticleParameters)this.parameters;
            checkParalelComplete();

            // Zero means no position, so a target cannot be moved to the exact origin this way.
            if (_particleParameters.Position != Vector3.zero)
            {
                SpawnParticleByPosition(_particleParameters.Position, _particleParameters.ParticleName);
            }
            else
            {
                SpawnParticleToTarget(_particleParameters.Target, _particleParameters.ParticleName);
            }
            checkSequenceComplete();
        }

        private void SpawnParticleByPosition(Vector3 position, string particleName)
        {
            GameObject target = _particleParameters.Target;
            // This moves the target itself, in world space, not only the effect.
            target.transform.position = position;

            ParticleType particleType = ParseParticleType(particleName);
            var sortLayer = 5;
            GameObject result = ParticleManager.instance.GenerateParticle(particleType, target.transform, default(Vector3), sortLayer, default(Vector3));
        }

        private void SpawnParticleToTarget(GameObject target, string particleName)
        {
            ParticleType particleType = ParseParticleType(particleName);
            var sortLayer = 5;
            GameObject result = ParticleManager.instance.GenerateParticle(particleType, target.transform, default(Vector3), sortLayer, default(Vector3));
        }

        private ParticleType ParseParticleType(string particleName)
        {
            Type typeParse = typeof(ParticleType);
            // The parse is case-insensitive; e.g. "yellowstarsselection" parses to
            // ParticleType.YellowStarsSelection. An unknown name throws ArgumentException, and a
            // null one throws ArgumentNullException.
            return (ParticleType)Enum.Parse(typeParse, particleName, ignoreCase: true);
        }

        public override void OnDestroyEvent()
        {
        }
    }
}
