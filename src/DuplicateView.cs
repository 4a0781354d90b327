/*
 * Drives a purchase-style cost panel, a confirm button and a tutorial caption. Start caches the
 * confirm button's collider and sprite, plus the panel's text meshes and sprite renderer; the
 * public methods depend on those caches, so they should only be called after Start has run.
 * EnableDisableCost shows the panel and swaps its icon sprite. UpdateCostPanel writes the price
 * and, when affordability changes, recolours the text and dims and disables the button.
 * EnableDisableTutorialText shows localized text drawn just beneath the cost sprite.
 */
using System;
using UnityEngine;

public class DuplicateView : MonoBehaviour
{
	public enum TutorialTextType
	{
		FirstPlace,
		FinalPlace,
		Confirm
	}

	public GameObject CostPanel;

	public GameObject ConfirmBtn;

	public GameObject TutorialText;

	/// <summary>
	/// Alpha given to the confirm sprite while the player cannot afford the cost; static, so every
	/// instance shares it.
	/// </summary>
	private static float alphaDisabled = 0.6f;

	private SpriteRenderer confirmSprite;

	private Collider confirmCollider;

	private TextMesh costText;

	/// <summary>
	/// Every TextMesh under CostPanel, inactive ones included, so this array can also contain the
	/// mesh cached in costText.
	/// </summary>
	private TextMesh[] shadow;

	private SpriteRenderer costSprite;

	private string costPanelName = "CostSprite";

	private string ConfirmButtonName = "ConfirmButton";

	private string TutorialTextName = "TileTextTutorial";

	/// <summary>
	/// Last affordability state applied. It starts true, so colours and the button are first
	/// touched only when a false value arrives.
	/// </summary>
	private bool _enoughResourceForBuying = true;

	private void Start()
	{
		ConfirmInit();
		initTextMesh();
		initCostSprite();
	}

	private void ConfirmInit()
	{
		if (ConfirmBtn != null)
		{
			confirmCollider = ConfirmBtn.GetComponent<Collider>();
			confirmSprite = ConfirmBtn.GetComponent<SpriteRenderer>();
		}
	}

	private void SearchCostPanel(string name, ref GameObject linkGO)
	{
	}

	private void initTextMesh()
	{
		if (CostPanel != null)
		{
			costText = CostPanel.GetComponentInChildren<TextMesh>();
			// includeInactive is true so hidden copies of the text still receive the price.
			shadow = CostPanel.GetComponentsInChildren<TextMesh>(true);
		}
	}

	private void initCostSprite()
	{
		if (CostPanel != null)
		{
			costSprite = CostPanel.GetComponent<SpriteRenderer>();
		}
	}

	/// <summary>
	/// When enabled, also refreshes the icon chosen by type. Disabling only hides the panel.
	/// </summary>
	public void EnableDisableCost(bool enabled, int type = 0)
	{
		if (CostPanel != null)
		{
			CostPanel.SetActive(enabled);
			if (enabled)
			{
				UpdateCostSprite(type);
			}
		}
		else
		{
			Debug.LogWarning("DuplicateView is not Init");
		}
	}

	/// <summary>
	/// Requires costSprite, so CostPanel must carry a SpriteRenderer. Every tutorial renderer goes
	/// on the cost sprite's layer, five orders below it.
	/// </summary>
	private void SetSortingOrderForTutorialText()
	{
		Renderer[] componentsInChildren = TutorialText.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in componentsInChildren)
		{
			renderer.sortingLayerName = costSprite.sortingLayerName;
			renderer.sortingOrder = costSprite.sortingOrder - 5;
		}
	}

	/// <summary>
	/// Maps the enum to a locale key, looks it up in Lang.localeDictionary, then writes the same
	/// string to every active TextMesh under TutorialText.
	/// </summary>
	private void SetLocalesInText(TutorialTextType textType)
	{
		string empty = string.Empty;
		switch (textType)
		{
		case TutorialTextType.FirstPlace:
			empty = "flash:1474981910657";
			break;
		case TutorialTextType.FinalPlace:
			empty = "flash:1474981952987";
			break;
		case TutorialTextType.Confirm:
			empty = "flash:1474981970507";
			break;
		default:
			throw new ArgumentOutOfRangeException("textType", textType, null);
		}
		string text = Lang.localeDictionary[empty];
		TextMesh[] componentsInChildren = TutorialText.GetComponentsInChildren<TextMesh>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].text = text;
		}
	}

	public void EnableDisableTutorialText(bool enabled, TutorialTextType textType = TutorialTextType.Confirm)
	{
		// Activation comes first because GetComponentsInChildren without includeInactive returns
		// nothing beneath an inactive parent.
		TutorialText.SetActive(enabled);
		if (enabled)
		{
			SetLocalesInText(textType);
			SetSortingOrderForTutorialText();
		}
	}

	public void UpdateCostPanel(int cost, bool enoughResourceForBuying = true)
	{
		UpdateCostValue(cost, enoughResourceForBuying);
	}

	private void UpdateCostValue(int cost, bool enoughResourceForBuying)
	{
		// Recolouring runs only on a change, so repeated calls with false restyle once.
		if (_enoughResourceForBuying != enoughResourceForBuying)
		{
			_enoughResourceForBuying = enoughResourceForBuying;
			ChangeColorTextMesh(enoughResourceForBuying);
			ChangeConfirmBtn(enoughResourceForBuying);
		}
		if (costText != null)
		{
			// Concatenating with an empty string turns the int into text, so 25 becomes "25".
			costText.text = cost + string.Empty;
		}
		if (shadow != null)
		{
			for (int i = 0; i < shadow.Length; i++)
			{
				shadow[i].text = cost + string.Empty;
			}
		}
		else
		{
			Debug.LogWarning("textMeshes is missing");
		}
	}

	/// <summary>
	/// One colour pair is used when affordable and another when not. costText is set after the
	/// loop, so it keeps its own colour even if it also appears in shadow.
	/// </summary>
	private void ChangeColorTextMesh(bool enoughResourceForBuying)
	{
		if (enoughResourceForBuying)
		{
			for (int i = 0; i < shadow.Length; i++)
			{
				shadow[i].color = Colors.HexToColor("150900FF");
			}
			costText.color = Colors.HexToColor("E3E3E3FF");
		}
		else
		{
			for (int j = 0; j < shadow.Length; j++)
			{
				shadow[j].color = Colors.HexToColor("472D16FF");
			}
			costText.color = Colors.HexToColor("EE7462FF");
		}
	}

	private void ChangeConfirmBtn(bool enoughResourceForBuying)
	{
		if (ConfirmBtn != null)
		{
			Color color = confirmSprite.color;
			// For false, alpha becomes 0.6 and the collider is disabled, so the button can't be
			// clicked.
			float a = (!enoughResourceForBuying) ? alphaDisabled : 1f;
			color.a = a;
			confirmSprite.color = color;
			confirmCollider.enabled = enoughResourceForBuying;
		}
	}

	private void UpdateCostSprite(int type)
	{
		if (costSprite != null)
		{
			costSprite.sprite = SpriteManager.instance.GetSprite(type);
		}
		else
		{
			Debug.LogWarning("costSprite is missing");
		}
		// Runs even when costSprite is missing; each renderer update inside is skipped in that
		// case.
		ChangeCostSortingOrder();
	}

	/// <summary>
	/// First puts costText and its child meshes five orders below the sprite. Then the first mesh
	/// found, which is costText itself when active, is raised to the sprite's order. For example,
	/// with sprite order 10, the shadows end at 5 and the main text at 10.
	/// </summary>
	private void ChangeCostSortingOrder()
	{
		TextMesh[] componentsInChildren = costText.GetComponentsInChildren<TextMesh>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Renderer component = componentsInChildren[i].GetComponent<Renderer>();
			if (component != null && costSprite != null)
			{
				component.sortingLayerName = costSprite.sortingLayerName;
				component.sortingOrder = costSprite.sortingOrder - 5;
			}
		}
		TextMesh componentInChildren = costText.GetComponentInChildren<TextMesh>();
		if (componentInChildren != null)
		{
			Renderer component2 = componentInChildren.GetComponent<Renderer>();
			if (component2 != null && costSprite != null)
			{
				component2.sortingLayerName = costSprite.sortingLayerName;
				component2.sortingOrder = costSprite.sortingOrder;
			}
		}
	}
}
