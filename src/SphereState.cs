/*
 * Base for sphere states: stores the target sphere and declares Click.
 */
using UnityEngine;

public abstract class SphereState
{
	protected Sphere _targetSphere;
	
	public abstract void Click();
	
	public SphereState(Sphere unit)
	{
		_targetSphere = unit;
	}
}
