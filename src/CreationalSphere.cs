/*
 * Specializes the sphere so that clicking it in the home world queues the window given by
 * WindowUtility.createAnimalWindow, at normal priority, with the sphere's search arguments. The
 * friend-world state adds nothing to its base treasure behavior.
 */
using UnityEngine;

public class CreationalSphere : Sphere
{
	protected override void InitStates()
	{
		_friendWorldState = new CreationalSphereFriendWorldState(this, _sphereData.Treasure, gameObject);
		_ourWorldState = new CreationSphereOurWorldState(this);
	}
}

public class CreationalSphereFriendWorldState : SphereFriendWorldState
{
	public CreationalSphereFriendWorldState (Sphere sphere, string treasure, GameObject sphereGO) : base (sphere, treasure, sphereGO)
	{
	}
}

public class CreationSphereOurWorldState : SphereOurWorldState
{
	public CreationSphereOurWorldState (Sphere sphere) : base(sphere)
	{
	}
	
	public override void Click()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.createAnimalWindow, WindowPriority.Normal, _targetSphere.SearchArgs);
	}
}
