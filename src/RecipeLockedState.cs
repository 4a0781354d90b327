/*
 * Shows a locked recipe. It casts the data to RecipeLockedData and throws on any other type. It
 * then writes the level caption and the required level into two labels and plays a punch-scale
 * animation on the panel.
 */
using System;
using CustomLogger;
using UnityEngine;

public class RecipeLockedState : RecipeState
{
	[SerializeField] private UILabel LockedCraftLabel;
	[SerializeField] private UILabel RequiredLevelLabel;

	private RecipeLockedData _recipeData;

	public override void Initialize(RecipeData recipeData)
	{
		// The base Initialize is empty in RecipeState, so passing null has no effect.
		base.Initialize(null);

		if (LockedCraftLabel == null)
		{
			DebugLogger.Error(this, "RequiredLevelText Label field is not set! Please set it in Object Inspector!");
		}
		if (RequiredLevelLabel == null)
		{
			DebugLogger.Error(this, "RequiredLevel Label field is not set! Please set it in Object Inspector!");
		}

		_recipeData = recipeData as RecipeLockedData;
		if (_recipeData == null)
		{
			throw new ArgumentNullException("RecipeItemLockedState: _recipeData is null!");
		}

		SetProperties(_recipeData);
	}

	private void SetProperties(RecipeLockedData data)
	{
		LockedCraftLabel.text = data.requiredLevelText;
		RequiredLevelLabel.text = data.RequiredLevel.ToString();

		// The punch plays on every Initialize, moving y by -0.2 over one second with elastic
		// easing.
		iTween.PunchScale(gameObject,
			iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
	}
}
