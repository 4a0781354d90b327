/*
 * Highlights a target with yellow star particles that circle its sprite. Execute ends the step at
 * once when there is no target; otherwise it starts MakeShine. MakeShine parents a particle
 * instance to the target's first child SpriteRenderer, loops it around the sprite's bounds with
 * iTween and signals the sequence after HighlightParameters.Time. The particle outlives that
 * signal and is removed only by OnDestroyEvent. TweenObjectsSprite builds a pulsing outline copy
 * of a sprite and destroys it after the same Time.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScripts.NewCutScene.HighLight
{
    public class HighlightAct : BaseAct 
    {
        private GameObject particle;

        public override void Execute(BaseParameters parameters)
        {
            base.Execute(parameters);

            // this action did not complete correctly. have tobe skipped
            if (this.parameters.Target == null) { Complete(); return; }
            checkParalelComplete();

            StartCoroutine(MakeShine(parameters.Target));
        }

        private IEnumerator TweenObjectsSprite(GameObject tweenObject)
        {
            SpriteRenderer originalSprRend = tweenObject.GetComponentInChildren<SpriteRenderer>();

            //create substrate
            GameObject substrate = new GameObject("SpriteHighlight");
            // With worldPositionStays false, the substrate sits at the parent's local origin, so
            // it overlays the original sprite.
            substrate.transform.SetParent(tweenObject.transform, false);
            SpriteRenderer sprRenCopy = (SpriteRenderer)substrate.AddComponent<SpriteRenderer>();
            sprRenCopy.sprite = originalSprRend.sprite;
            Texture baseTexture = GetComponentInChildren<Renderer>().material.GetTexture("_MainTex");
            sprRenCopy.material = TutorialResourcesManager.instance.outlineMaterial;
            // Reading sprRenCopy.material after assigning it gives this renderer its own material
            // instance, so SetTexture does not change the shared outline material.
            sprRenCopy.material.SetTexture("_MainTex", baseTexture);
            sprRenCopy.sortingLayerName = originalSprRend.sortingLayerName;
            // One sorting order below the original, so the outline draws behind it.
            sprRenCopy.sortingOrder = originalSprRend.sortingOrder - 1;
            sprRenCopy.color = new Color(255, 255, 0, 154);

            //tween substrate 
            TweenPosition tweenPos = substrate.AddComponent<TweenPosition>();
            TweenScale scale = substrate.AddComponent<TweenScale>();
            // The curve rises from 0 to 1 at half time and falls back to 0, so both tweens go out
            // to their 'to' values and return; with Time 2.5 the peak (1.1 scale, 0.1 down) comes
            // at 1.25 s.
            AnimationCurve sinusoidal = new AnimationCurve();
            float sin30 = Mathf.Sin(Mathf.PI / 4);
            sinusoidal.AddKey(new Keyframe(0f, 0f, sin30, 1f));
            sinusoidal.AddKey(new Keyframe(0.5f, 1f, 0f, 0f));
            sinusoidal.AddKey(new Keyframe(1f, 0f, -sin30, 1f));
            scale.animationCurve = sinusoidal;
            tweenPos.animationCurve = sinusoidal;
            scale.to = new Vector3(1.1f, 1.1f, 1.1f);
            tweenPos.to = new Vector3(0f, -0.1f, 0f);
            scale.duration = (parameters as HighlightParameters).Time;
            tweenPos.duration = (parameters as HighlightParameters).Time;

            // ResetToBeginning puts each tween at its start before it plays forward.
            tweenPos.ResetToBeginning();
            tweenPos.PlayForward();
            scale.ResetToBeginning();
            scale.PlayForward();

            yield return new WaitForSeconds((parameters as HighlightParameters).Time);
            if (substrate != null)
                Destroy(substrate);
            checkSequenceComplete();
        }

        private IEnumerator MakeShine(GameObject shineObject)
        {
            particle = Instantiate(ParticleManager.instance.GetParticle(ParticleType.YellowStarsSelection)) as GameObject;
            ParticleSystem[] partSyst = particle.GetComponentsInChildren<ParticleSystem>();
            SpriteRenderer sprite = shineObject.transform.GetComponentInChildren<SpriteRenderer>();
            // Parenting with worldPositionStays false makes the particle's position local to the
            // sprite, which the "islocal" path below relies on.
            particle.transform.SetParent(sprite.transform, false);

            var bounds = sprite.sprite.bounds;

            float zOffset = -0.3f;
            // A closed rectangle runs from bottom-left up, across and down, then back to the
            // start. E.g. bounds from (-1,-1,0) to (1,1,0) give (-1,-1,-0.3), (-1,1,-0.3),
            // (1,1,-0.3), (1,-1,-0.3), (-1,-1,-0.3). The -0.3 z shift moves the path off the
            // sprite plane.
            Vector3[] path = new Vector3[] {
                new Vector3(bounds.min.x, bounds.min.y, bounds.min.z + zOffset),
                new Vector3(bounds.min.x, bounds.max.y, bounds.min.z + zOffset),
                new Vector3(bounds.max.x, bounds.max.y, bounds.min.z + zOffset),
                new Vector3(bounds.max.x, bounds.min.y, bounds.min.z + zOffset),
                new Vector3(bounds.min.x, bounds.min.y, bounds.min.z + zOffset)
            };

            // One lap takes 3 s and repeats; with the default Time of 2.5, the step is signalled
            // before the first lap ends.
            iTween.MoveTo(particle, iTween.Hash(
                        "islocal", true,
                        "looptype", iTween.LoopType.loop,
                        "path", path,
                        "easetype", iTween.EaseType.linear,
                        "movetopath", false,
                        "time", 3
                    ));
            yield return new WaitForSeconds((parameters as HighlightParameters).Time);
            checkSequenceComplete();
        }
        /// <summary>
        /// The particle is not removed when the step signals; this is where it is destroyed.
        /// </summary>
        public override void OnDestroyEvent()
        {
            if (particle != null)
                Destroy(particle);
        }
    }
}
