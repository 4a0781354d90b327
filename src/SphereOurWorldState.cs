/*
 * Gives the home-world sphere state an empty click that subclasses can override.
 */
using UnityEngine;

public class SphereOurWorldState : SphereState
{
	public SphereOurWorldState (Sphere sphere) : base(sphere)
	{
	}
	
	public override void Click()
	{
		
	}
}
