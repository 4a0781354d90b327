using UnityEngine;

/// <summary>
/// Keeps a unit's particle effects drawn with the unit: Replace calls SortOrder whenever it
/// re-sorts the unit's sprites, and the particles take the unit sprite's layer and its order plus
/// their offset.
/// </summary>
public class ParticleSortOrder : MonoBehaviour
{
	[SerializeField]
	private int _orderOffset = 1;

	public void SortOrder()
	{
		Unit unit = GetComponentInParent<Unit>();
		SpriteRenderer unitSprite = unit != null ? unit.GetComponent<SpriteRenderer>() : null;
		if (unitSprite == null)
		{
			return;
		}

		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			Renderer particleRenderer = particle.GetComponent<Renderer>();
			if (particleRenderer == null)
			{
				continue;
			}
			particleRenderer.sortingLayerName = unitSprite.sortingLayerName;
			particleRenderer.sortingOrder = unitSprite.sortingOrder + _orderOffset;
		}
	}
}
