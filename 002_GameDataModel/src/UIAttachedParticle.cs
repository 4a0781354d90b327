using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps a UI particle effect at the position of a chosen transform.
/// </summary>
public class UIAttachedParticle : MonoBehaviour
{
    public ParticleSystem ParticleSystem;
    private Transform _attachedTransform;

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

    /// <summary>
    /// Follows the target once per frame until stopped. The target must still exist.
    /// </summary>
    public IEnumerator UpdateTransformChange()
    {
        while (true)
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
        // StopCoroutine is given a new iterator instance here.
        StopCoroutine(UpdateTransformChange());
    }
}
