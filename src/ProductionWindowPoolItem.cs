/*
 * One slot in the production window pool. Initialize clears the highlight, records the sid, asks
 * the factory for the view that matches the data's state and initializes that view.
 * SetDefaultState returns the slot to the empty view with sid -1. Visible reads the NGUI widget
 * cached in Initialize, so it needs Initialize to have run.
 */
using System; 
using CustomLogger; 
using GameDataModel; 
using UnityEngine; 
using UnityEngine.Events;


public class ProductionWindowPoolItem : MonoBehaviour, ITipInfo
{
	[SerializeField]
	private ProductionItemStateFactory factory;

	[SerializeField]
	private GameObject highlight;

	/// <summary>
	/// Copy shown read-only in the Inspector; Sid returns _sid.
	/// </summary>
	[SerializeField, ReadOnlyInInspector]
	private int sid;
	private int _sid;
	private ProductionItemState _state;
	private UIWidget _uiWidget;

	/// <summary>
	/// Assignments to Sid are ignored.
	/// </summary>
	public int Sid { get { return _sid; } set { } }
	public bool Visible { get { return _uiWidget.isVisible; } }

	public void Initialize(ProductionWindowItemData data)
	{
		if (data == null)
		{
			throw new System.ArgumentNullException("ProductionWindowItem! data is null");
		}

		ChangeHighlightStatus(false);

		_sid = data.Sid;
		sid = _sid;
		_state = factory.GetState(data.State);
		_state.Initialize(data);
		_uiWidget = GetComponent<UIWidget>();
	}

	public void Highlight()
	{
		ChangeHighlightStatus(true);
	}

	private void ChangeHighlightStatus(bool isActive)
	{
		NGUITools.SetActive(highlight, isActive);
	}

	public void SetDefaultState()
	{
		ChangeHighlightStatus(false);
		factory.SetEmptyState();
		// -1 marks the slot as holding no item.
		_sid = -1;
	}
}
