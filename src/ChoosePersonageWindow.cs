using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player picks the hero's look, boy or girl (HeroType), which is kept in
/// SceneGameDataManager.HeroView and saved with the user. Opened by tapping the hero, or by the
/// hero itself while no look is chosen; the tutorial waits for OnPersonageChoose.
/// </summary>
public class ChoosePersonageWindow : Window
{
	/// <summary>
	/// Raised after a look was chosen and applied.
	/// </summary>
	public static event Action OnPersonageChoose;

	public GameObject chooseButton;
	public GameObject maleSelection;
	public GameObject femaleSelection;

	private HeroView _personageView;
	private HeroType _selected;

	/// <summary>
	/// contentParams: "personageView", the hero to update.
	/// </summary>
	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);
		_personageView = contentParams != null && contentParams.ContainsKey("personageView") ? contentParams["personageView"] as HeroView : null;
		Select(SceneGameDataManager.instance.HeroView);
	}

	public void SelectMale()
	{
		SoundManager.Instance.PlaySingle("Click");
		Select(HeroType.Male);
	}

	public void SelectFemale()
	{
		SoundManager.Instance.PlaySingle("Click");
		Select(HeroType.Female);
	}

	/// <summary>
	/// The choose button: applies the selected look. Nothing happens before a look is selected.
	/// </summary>
	public void Choose()
	{
		if (_selected == HeroType.Default)
		{
			HighlightChooseButton();
			return;
		}

		SoundManager.Instance.PlaySingle("Click");
		SceneGameDataManager.instance.HeroView = _selected;
		if (_personageView != null)
		{
			_personageView.UpdateView();
		}
		CloseWindow();

		if (OnPersonageChoose != null)
		{
			OnPersonageChoose();
		}
	}

	/// <summary>
	/// Draws the player's eye to the choose button.
	/// </summary>
	public void HighlightChooseButton()
	{
		if (chooseButton == null)
		{
			return;
		}
		iTween.PunchScale(chooseButton, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
	}

	private void Select(HeroType heroType)
	{
		_selected = heroType;
		if (maleSelection != null)
		{
			NGUITools.SetActive(maleSelection, heroType == HeroType.Male);
		}
		if (femaleSelection != null)
		{
			NGUITools.SetActive(femaleSelection, heroType == HeroType.Female);
		}
	}
}
