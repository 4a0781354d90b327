/*
 * Plays pinata effects: each hit spawns a particle object at the pinata, parented here and
 * destroyed after five seconds, and the final blow shows and plays the explosion. Initialization
 * must run before any hit.
 */
using UnityEngine;

public class PinataParticleController : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem explosion;
	[SerializeField]
	private GameObject hackleParticleGO;

	private Transform pinataTransform;

	private void Start()
	{
	}

	public void Initialization(Transform pinataTransform)
	{
		this.pinataTransform = pinataTransform;
	}

	public void PinataHit()
	{
		Destroy(Instantiate(hackleParticleGO, pinataTransform.position, default(Quaternion), transform), 5);
	}

	public void FinalBlow()
	{
		explosion.gameObject.SetActive(true);
		explosion.Play();
	}
}
