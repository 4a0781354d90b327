/*
 * Base for recipe panel views, with an empty default Initialize.
 */
using System;
using CustomLogger;
using UnityEngine;

public abstract class RecipeState : MonoBehaviour
{
	protected RecipeState()
	{ }

	public event Action UpdateRequired;
	/// <summary>
	/// The event is raised only when at least one handler is attached.
	/// </summary>
	protected void FireUpdateRequired()
	{
		if (UpdateRequired != null)
		{
			UpdateRequired();
		}
	}

	public virtual void Initialize(RecipeData recipeData)
	{

	}
}
