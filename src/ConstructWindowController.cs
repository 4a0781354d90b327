using System;
using System.Collections;
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;

/// <summary>
/// The construction window of a unit that is still being built ("ConstructWindow"): lists the
/// materials its next level needs (DevelData.Obj of the current level) with what the stock holds,
/// and starts the construction, which takes DevelData.Req[level].t seconds, once all are there.
/// </summary>
public class ConstructWindowController : Window
{
	/// <summary>
	/// The build button was pressed while materials are missing; their rows light up.
	/// </summary>
	public static event Action ClickOnUnactiveButton;

	public GameObject constructionItem;
	public UILabel constructUnitName;
	public UILabel upgradeTimeLabel;

	private Unit _target;
	private Action _onUpgrade;
	private bool _isBackPack;
	private Dictionary<int, int> _need = new Dictionary<int, int>();
	private int _upgradeTime;

	/// <summary>
	/// contentParams: "data" the unit's DevelData; optional "target" the unit (else the picked
	/// one) and "onUpgrade", run instead of Unit.StartWork when the construction starts;
	/// "isBackPack" builds the expedition hold's next level (BackPack.packLevel) instead of a unit's.
	/// </summary>
	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);
		_target = contentParams.ContainsKey("target") ? contentParams["target"] as Unit : null;
		if (_target == null && RaycastThrow.Instance.pickedUnit != null)
		{
			_target = RaycastThrow.Instance.pickedUnit.GetComponentInChildren<Unit>();
		}
		_onUpgrade = contentParams.ContainsKey("onUpgrade") ? contentParams["onUpgrade"] as Action : null;
		_isBackPack = contentParams.ContainsKey("isBackPack");

		Initialization(contentParams["data"] as DevelData);

		gameObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	private void Initialization(DevelData devel)
	{
		_need = new Dictionary<int, int>();
		_upgradeTime = 0;
		if ((_target == null && !_isBackPack) || devel == null)
		{
			Debug.LogError("ConstructWindowController: no unit or no construction data");
			return;
		}

		int level = _isBackPack ? BackPack.packLevel : _target.unitLevel;
		if (devel.Obj != null && level < devel.Obj.Count)
		{
			foreach (KeyValuePair<int, int> material in devel.Obj[level])
			{
				_need.Add(material.Key, material.Value);
			}
		}
		if (devel.Req != null && level < devel.Req.Count)
		{
			_upgradeTime = devel.Req[level].t;
		}

		constructUnitName.text = _isBackPack ? Lang.GetTitle(int.Parse(UserControllerManager.BACKPACK_CONTAINER)) : _target.Title;
		upgradeTimeLabel.text = TimeConverter.timeToCuts(_upgradeTime);

		foreach (KeyValuePair<int, int> material in _need)
		{
			GameObject row = NGUITools.AddChild(grid, constructionItem);
			row.GetComponent<ConstructionItem>().Initialization(material.Key, material.Value, Stock.instance.CheckMaterial(material.Key, material.Value));
			objectsToClear.Add(row);
		}
		grid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// The build button.
	/// </summary>
	public override void Click()
	{
		SoundManager.Instance.PlaySingle("Click");
		if (_target == null && !_isBackPack)
		{
			return;
		}

		if (!Stock.instance.CheckMaterial(_need))
		{
			if (ClickOnUnactiveButton != null)
			{
				ClickOnUnactiveButton();
			}
			return;
		}

		Stock.instance.TakeAll(_need, null);
		if (_onUpgrade != null)
		{
			_onUpgrade();
		}
		else
		{
			// The construction ends upgradeTime seconds from now.
			_target.StartWork(UnixTime.instance.GetNowTime() + _upgradeTime, 0, "0");
		}
		AppManager.instance.EnableDisableCamera(false);
		WindowManager.instance.ClearQueue();
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		ClearObjects();
	}
}
