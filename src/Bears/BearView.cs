/*
 * Controls how a bear looks: the hungry icon, the feed animation trigger, and fading in or out
 * with a particle burst. Disappear and Appear mirror each other, toggling the sprite's collider
 * and setting alpha to 0 or 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bears
{
    public class BearView
    {
        private static readonly List<string> _animations = new List<string>()
        {
            "Rest1",
            "Rest2",
            "EatJam"
        };
        
        private Animator _animator;
        private SpriteRenderer _bearSprite;

        private GameObject _hungryIco;

        public BearView(Animator animator, SpriteRenderer bearSprite, GameObject hungryIco)
        {
            _animator = animator;
            _bearSprite = bearSprite;
            _hungryIco = hungryIco;
        }

        public bool IsHungry
        {
            set => _hungryIco.SetActive(value);
        }
        
        public void Feed()
        {
            _animator.SetTrigger("EatJam");
        }

        public void Disappear()
        {
            ParticleManager.instance.GenerateParticle(ParticleType.LightAir, _bearSprite.transform, Vector3.zero);
            // Disabling the collider, when one exists, stops the hidden bear from being clicked.
            var collider = _bearSprite.GetComponent<Collider>();
            if (collider != null)
            {
                collider.enabled = false;
            }
            ChangeAlpha(0);
        }

        public void Appear()
        {
            ParticleManager.instance.GenerateParticle(ParticleType.LightAir, _bearSprite.transform, Vector3.zero);
            var collider = _bearSprite.GetComponent<Collider>();
            if (collider != null)
            {
                collider.enabled = true;
            }
            ChangeAlpha(1);
        }

        /// <summary>
        /// Color is a struct, so the copy is edited and then written back; only alpha changes.
        /// </summary>
        private void ChangeAlpha(float a)
        {
            Color c = _bearSprite.color;
            c.a = a;
            _bearSprite.color = c;
        }
    }
}
