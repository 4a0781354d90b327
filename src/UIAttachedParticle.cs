/*
 * Moves a particle effect along with a target transform. ShowParticle stores the target.
 * UpdateTransformChange must be started as a coroutine by the caller; it copies the target's
 * position at the end of every frame. Each loop keeps the version number it saw at start and exits
 * once HideParticle has changed it.
 */
using UnityEngine;
using System.Collections;

public class UIAttachedParticle : MonoBehaviour
{
    public ParticleSystem ParticleSystem;
    private Transform _attachedTransform;
    private int _followVersion;

    public bool IsPlay { get { return ParticleSystem.isPlaying; } }

    public void ShowParticle(Transform attachedTransform)
    {
        _attachedTransform = attachedTransform;
        PlayParticle();
    }

    public void HideParticle()
    {
        StopParticle();
    }

    public IEnumerator UpdateTransformChange()
    {
        int version = _followVersion;
        while (version == _followVersion)
        {
            gameObject.transform.position = _attachedTransform.transform.position;
            yield return new WaitForEndOfFrame();
        }
    }     

    private void PlayParticle()
    {
    }

    private void StopParticle()
    {
        if (ParticleSystem.isPlaying)
        {
            ParticleSystem.Stop();
        }
        // Ends any running follow loop, wherever it was started.
        _followVersion++;
    }
}
