using UnityEngine;

/// <summary>
/// Bubble above a unit (PrefabsManager.notificationSample) that asks for the player's attention:
/// a bomb for something to blow up, a hammer for a construction waiting to be built. Like the
/// other clouds, a tap on it is a tap on its unit.
/// </summary>
public class NotificationSample : Cloud
{
	[SerializeField]
	private Sprite _bombSprite;

	[SerializeField]
	private Sprite _buildSprite;

	public void MakeBombNotification()
	{
		SetSprite(_bombSprite);
	}

	public void MakeBuildNotification()
	{
		SetSprite(_buildSprite);
	}

	/// <summary>
	/// Puts the bubble on top of the parent's sprite.
	/// </summary>
	public void SetPos(GameObject parent)
	{
		transform.localPosition = getTopOfSprite(parent, gameObject, CloudPos.BOTTOMCENTER);
	}

	public override void MouseUp()
	{
		if (AppManager.instance.replaceMode)
		{
			return;
		}
		Unit unit = transform.parent.GetComponentInChildren<Unit>();
		if (unit == null)
		{
			return;
		}
		RaycastThrow.Instance.pickedUnit = unit.gameObject;
		unit.Clicked();
	}

	private void SetSprite(Sprite sprite)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null && sprite != null)
		{
			spriteRenderer.sprite = sprite;
		}
	}
}
